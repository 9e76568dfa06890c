/*
 * One offer of extra moves at a cost; movesIncent is two thirds of moves rounded up, e.g. 5 moves
 * gives 4.
 */
using System;
using UnityEngine;

[System.Serializable]
public class MoreMovesModel {
	public int moves;
	public float cost;

	public MoreMovesModel()
	{
	}

	public int movesIncent {
		get {
			return Mathf.CeilToInt( moves * (2f/3f) );
		}
	}
}
