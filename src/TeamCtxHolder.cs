/*
 * Shares one TeamCtx, created on first access and bound to TeamModel.i, across every holder;
 * Rebind reloads TeamModel.i.
 */
using Slash.Unity.DataBind.Core.Presentation;

public class TeamCtxHolder : ContextHolder
{
	private static TeamCtx ctx;

	public static TeamCtx Ctx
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
			ctx = new TeamCtx();
			ctx.Bind(TeamModel.i);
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

	public static void Bind(TeamModel m)
	{
		Ctx.Bind(m);
	}
}
