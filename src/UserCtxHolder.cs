/*
 * Shares one UserCtx, created on first access and bound to UserModel.i, across every holder.
 */
using Slash.Unity.DataBind.Core.Presentation;

public class UserCtxHolder : ContextHolder
{
	private static UserCtx ctx;

	public static UserCtx Ctx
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
			ctx = new UserCtx();
			ctx.Bind(UserModel.i);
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

	/// <summary>
	/// Merges m into UserModel.i and then rebinds, so the context shows UserModel.i, not m itself.
	/// </summary>
	public static void Bind(UserModel m)
	{
		UserModel.LoadApiData(m);
		Ctx.Rebind();
	}
}
