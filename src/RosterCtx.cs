/*
 * Turns a player list into a bindable collection of roster entry contexts.
 */
using System;
using System.Collections.Generic;
using Slash.Unity.DataBind.Core.Data;
using UnityEngine;

public class RosterCtx : Context
{
	private readonly Collection<RosterPlayerCtx> items = new Collection<RosterPlayerCtx>();

	public Collection<RosterPlayerCtx> Items
	{
		get
		{
			return items;
		}
	}

	public void Bind(List<PlayerModel> players)
	{
		// Each Bind clears the list first. Every player is initialised before it is wrapped, and a
		// failed add is logged and skipped.
		Items.Clear();
		foreach (PlayerModel player in players)
		{
			player.Init();
			RosterPlayerCtx item = new RosterPlayerCtx(player);
			try
			{
				Items.Add(item);
			}
			catch (Exception ex)
			{
				Debug.LogError(ex);
			}
		}
	}

	public void Rebind()
	{
		Bind(RosterList.i.players);
	}
}
