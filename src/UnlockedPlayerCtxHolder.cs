/*
 * Shares one UnlockedPlayerCtx, created on first access with no player, across every holder; Bind
 * passes the player to it.
 */
using Slash.Unity.DataBind.Core.Presentation;

public class UnlockedPlayerCtxHolder : ContextHolder
{
	private static UnlockedPlayerCtx ctx;

	public static UnlockedPlayerCtx Ctx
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
			ctx = new UnlockedPlayerCtx();
		}
	}

	protected override void Awake()
	{
		base.Awake();
		Init();
		base.Context = Ctx;
	}

	public static void Bind(PlayerModel m)
	{
		Ctx.Bind(m);
	}
}
