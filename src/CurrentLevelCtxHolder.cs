/*
 * Keeps one static CurrentLevelCtx, created on first access and bound to CurrentLevelModel.i, and
 * attaches it to every holder in Awake.
 */
using Slash.Unity.DataBind.Core.Presentation;

public class CurrentLevelCtxHolder : ContextHolder
{
	private static CurrentLevelCtx ctx;

	public static CurrentLevelCtx Ctx
	{
		get
		{
			Init();
			return ctx;
		}
		set
		{
			ctx = value;
		}
	}

	private static void Init()
	{
		if (ctx == null)
		{
			ctx = new CurrentLevelCtx();
			ctx.Bind(CurrentLevelModel.i);
		}
	}

	protected override void Awake()
	{
		base.Awake();
		Init();
		base.Context = Ctx;
	}

	public static void Rebind()
	{
		Ctx.Rebind();
	}

	public static void Bind(CurrentLevelModel m)
	{
		// Models with levelNumber 0 or below are ignored.
		if (m.levelNumber > 0)
		{
			Ctx.Bind(m);
		}
	}
}
