using Newtonsoft.Json;
using System;
using System.Collections.Generic;

/// <summary>
/// Global player list. Init appends the list's own players to it once more; Add walks a copy of
/// the list it is given, so appending a list to itself does not throw.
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
		foreach( PlayerModel p in list.ToArray() ) {
			players.Add(p);
		}
	}
	

}
