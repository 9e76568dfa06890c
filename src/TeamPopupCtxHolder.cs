/*
 * Shares one TeamPopupCtx across every holder, created on first access with no player set.
 */
using Slash.Unity.DataBind.Core.Presentation;

public class TeamPopupCtxHolder : ContextHolder
{
	private static TeamPopupCtx ctx;

	public static TeamPopupCtx Ctx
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
			ctx = new TeamPopupCtx();
		}
	}

	protected override void Awake()
	{
		base.Awake();
		Init();
		base.Context = Ctx;
	}

	/// <summary>
	/// Clears Player before setting m so bindings refresh even for the same player.
	/// </summary>
	public static void Bind(PlayerModel m)
	{
		Ctx.Player = null;
		Ctx.Player = m;
	}
}
