/*
 * Holds leaderboard entries as a bindable collection of item contexts, rebuilt from a model list
 * on each Bind.
 */
using System;
using System.Collections.Generic;
using Slash.Unity.DataBind.Core.Data;
using UnityEngine;

public class LeaderBoardCtx : Context
{
	private readonly Collection<LeaderBoardItemCtx> items = new Collection<LeaderBoardItemCtx>();

	public Dictionary<string, LeaderBoardItemModel> map = new Dictionary<string, LeaderBoardItemModel>();

	public Collection<LeaderBoardItemCtx> Items
	{
		get
		{
			return items;
		}
	}

	private void Remap()
	{
		map.Clear();
		foreach (LeaderBoardItemCtx item in items)
		{
		}
	}

	/// <summary>
	/// Replaces all items; if adding one entry throws, that entry is skipped silently and the rest
	/// are still added.
	/// </summary>
	public void Bind(List<LeaderBoardItemModel> Leaders)
	{
		items.Clear();
		foreach (LeaderBoardItemModel Leader in Leaders)
		{
			LeaderBoardItemCtx item = new LeaderBoardItemCtx(Leader);
			try
			{
				items.Add(item);
			}
			catch (Exception)
			{
			}
		}
		Remap();
	}
}
