/*
 * Plain data holder for two flags and two integer counts.
 */
using UnityEngine;

public class PlayerTraining {

	public bool active;
	public bool completionToken;
	public int trainingTimeLeftInSec;
	public int completeNowChipsCost;

	/// <summary>
	/// Leaves both flags false and both counts zero.
	/// </summary>
	public PlayerTraining (){
	}

}
