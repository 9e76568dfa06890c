/*
 * One leaderboard row; isMe and notMe mirror playingUser.
 */
using UnityEngine;

public class LeaderBoardItemModel
{
	
	public string id;
	public string name;
	public string imageUrl;
	public bool playingUser;
	public LeaderInfoModel leaderInfo;
	
	public LeaderBoardItemModel(){}
	public void Init()
	{
		// Only null gets the anonymous image path; an empty string is kept as it is.
		if ( imageUrl == null )
			imageUrl = "Images/AnonPlayer";
	}
	
	public bool isMe {
		get {
			return playingUser;
		}
	}
	public bool notMe {
		get {
			return !playingUser;
		}
	}
	
	
}

public class LeaderInfoModel
{
	public int rank;
	public int points;
	public int stars;
	public LeaderInfoModel(){}
}
