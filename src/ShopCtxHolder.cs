/*
 * Shares one ShopCtx across every holder. The static constructor creates it, so Bind works before
 * any holder's Awake.
 */
using System.Collections.Generic;
using Slash.Unity.DataBind.Core.Presentation;

public class ShopCtxHolder : ContextHolder
{
	private static ShopCtx ctx;

	public static ShopCtx Ctx
	{
		get
		{
			return ctx;
		}
		set
		{
			ctx = value;
		}
	}

	static ShopCtxHolder()
	{
		Init();
	}

	private static void Init()
	{
		if (ctx == null)
		{
			ctx = new ShopCtx();
		}
	}

	protected override void Awake()
	{
		base.Awake();
		Init();
		base.Context = ctx;
	}

	/// <summary>
	/// Replaces the items and the map of the shared shop.
	/// </summary>
	public static void Bind(List<ShopItemModel> m)
	{
		ctx.Bind(m);
	}
}
