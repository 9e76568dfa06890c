/*
 * Shares one LeaderBoardCtx between every holder. The static constructor creates it, so Bind works
 * before any holder's Awake.
 */
using System.Collections.Generic;
using Slash.Unity.DataBind.Core.Presentation;

public class LeaderBoardCtxHolder : ContextHolder
{
	private static LeaderBoardCtx ctx;

	public static LeaderBoardCtx Ctx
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

	static LeaderBoardCtxHolder()
	{
		Init();
	}

	private static void Init()
	{
		if (ctx == null)
		{
			ctx = new LeaderBoardCtx();
		}
	}

	protected override void Awake()
	{
		base.Awake();
		Init();
		base.Context = ctx;
	}

	/// <summary>
	/// Replaces the shared entries, which updates every holder bound to them.
	/// </summary>
	public static void Bind(List<LeaderBoardItemModel> m)
	{
		ctx.Bind(m);
	}
}
