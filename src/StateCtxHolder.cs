/*
 * Shares one StateCtx, created on first access and bound to StateModel.i, across every holder.
 * Rebind and Bind act on that shared context.
 */
using Slash.Unity.DataBind.Core.Presentation;

public class StateCtxHolder : ContextHolder
{
	private static StateCtx ctx;

	public static StateCtx Ctx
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
			ctx = new StateCtx();
			ctx.Bind(StateModel.i);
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

	public static void Bind(StateModel m)
	{
		Ctx.Bind(m);
	}
}
