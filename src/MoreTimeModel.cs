/*
 * One offer of extra time at a cost; timeIncent is two thirds of time rounded up, e.g. 10 gives 7.
 */
using UnityEngine;
using System;

[System.Serializable]
public class MoreTimeModel {
	public float time;
	public float cost;

	public MoreTimeModel()
	{
	}

	public int timeIncent {
		get {
			return Mathf.CeilToInt( time * (2f/3f) );
		}
	}

}
