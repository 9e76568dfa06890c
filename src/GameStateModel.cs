/*
 * Holds account-wide player state: lives and refill timers, chips, completed level count, tutorial
 * flags and monetization settings. maxLives defaults to 6, and maxLives6 and maxLives11 test for
 * exact equality, so any other cap makes both false.
 */
using UnityEngine;

public class GameStateModel
{
	public int currentLives;
	public int levelCompleted;
	public int refillLivesCost;
	public float secondsToNextLife;
	public float secondsToFirstLife;
	public float secondsToFullLife;
	public string timeToFirstLife;
	public string timeToNextLife;
	public int maxLives = 6;
	public int chips;
	public string mapType;
	public string tutorialType;
	public string retentionPushType;
	public int[] retentionPushIntervals;
	public MonetizationModel monetization;
	public int teamNotifications;
	public bool seenYellowCardTut;
	public bool seenRedCardTut;
	/// <summary>
	/// Read from GlobalConfig when the object is constructed, not when it is used.
	/// </summary>
	public string locale = GlobalConfig.teamLocale;

	public bool hasTeamNotifications {
		get {
			return teamNotifications > 0;
		}
	}

	public bool maxLives6 {
		get {
			return maxLives == 6;
		}
	}

	public bool maxLives11 {
		get {
			return maxLives == 11;
		}
	}

}
