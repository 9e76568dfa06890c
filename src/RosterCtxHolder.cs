/*
 * Shares one RosterCtx across every holder. The static constructor creates it, so the static Bind
 * and Clear work before any Awake.
 */
using System.Collections.Generic;
using Slash.Unity.DataBind.Core.Presentation;

public class RosterCtxHolder : ContextHolder
{
	private static RosterCtx ctx;

	public static RosterCtx Ctx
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

	static RosterCtxHolder()
	{
		Init();
	}

	private static void Init()
	{
		if (ctx == null)
		{
			ctx = new RosterCtx();
		}
	}

	protected override void Awake()
	{
		base.Awake();
		Init();
		base.Context = ctx;
	}

	public static void Bind(List<PlayerModel> m)
	{
		ctx.Bind(m);
	}

	/// <summary>
	/// Empties the roster but keeps the same context.
	/// </summary>
	public static void Clear()
	{
		ctx.Items.Clear();
	}
}
