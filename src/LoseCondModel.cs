/*
 * Lose conditions for a level: moves above 0 make it moves-based, otherwise time above 0 makes it
 * time-based; redCards defaults to 1.
 */
using System;

[System.Serializable]
public class LoseCondModel {
	public int moves;
	public int redCards = 1;
	public int ownGoals;
	public int time;
}
