using Newtonsoft.Json;
using System;
using System.Collections.Generic;

/// <summary>
/// Global player list. Init appends players to the same list it iterates, which throws a
/// collection-modified exception when the list is not empty.
/// </summary>
public class RosterList : Object
{
	public static RosterList i;
	public List<PlayerModel> players = new List<PlayerModel>();

	public RosterList()
	{
		
	}
	static RosterList() {
		if ( i == null ) {
			i = new RosterList();
		}
	}
	public static void Create(){}
	
	public void Init() {
		if ( players != null ) {
			Add(players);
		}
	}

	public void Reset() {
		players = new List<PlayerModel>();
	}
	
	public void Add(List<PlayerModel> list)
	{
		foreach( PlayerModel p in list ) {
			players.Add(p);
		}
	}
	

}
