/*
 * Describes a player and the view state for its training and upgrades. Upgrade stats live in
 * PlayerUpgrades under the key "lvl" plus the level. Most derived properties read the current
 * level's entry, or level + 1's for the coming upgrade, and isFinishedUpgrading is true when no
 * next entry exists. Init picks the image, builds a one-entry table when none was loaded, fills
 * zero stats from the table and sizes the cell arrays. Training properties read the optional
 * training object and treat null as no training.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerUpgrade
{
	public int power;
	public int accuracy;
	public int trainingTimeInSec;
	public int trainingChipsCost;

	public PlayerUpgrade()
	{
	}

}

/// <summary>
/// Upgrade table keyed "lvl1", "lvl2" and so on; GetUpgrade returns null for a missing level
/// instead of throwing.
/// </summary>
public class PlayerUpgrades : Dictionary<string,PlayerUpgrade>
{
	public PlayerUpgrades()
	{
	}

	public PlayerUpgrade GetUpgrade(int lvl)
	{
		if (ContainsKey("lvl"+lvl)) {
			return this["lvl"+lvl];
		} else {
			return null;
		}
	}

	/// <summary>
	/// Only checks the very next key: with lvl1 and lvl3 present, IsLast(1) is already true.
	/// </summary>
	public bool IsLast(int lvl) 
	{
		return ! ContainsKey("lvl"+(lvl+1));
	}

}

public class PlayerModel {
	public string name;
	public int number;
	public int playerId;
	public string image;
	public float speed;
	public float maxPower;
	public float maxAccuracy;
	public int power;
	public int accuracy;
	public int level;
	public PlayerUpgrades upgrades;
	public PlayerTraining training;
	public bool locked;
	public bool isPreviewView;
	public int availableFromLevel;

	public EnergyCellCtx[] powerCells;
	public EnergyCellCtx[] accuracyCells;
	public EnergyCellCtx[] powerUpgradeCells;
	public EnergyCellCtx[] accuracyUpgradeCells;

	

	public PlayerModel(){}
	public PlayerModel(string name, int number, int playerId, int power, int accuracy, float speed)
	{
		this.name = name;
		this.number = number;
		this.playerId = playerId;
		this.power = power;
		this.speed = speed;
		this.accuracy = accuracy;
		Init();
	}

	public string nameAndLevel {
		get {
			return name;
		}
	}
	public float maxPowerCells {
		get {
			return maxPower;
		}
	}
	public float maxAccuracyCells {
		get {
			return maxAccuracy;
		}
	}

	/// <summary>
	/// Tutorial step 1 shows for a new level-1 player before the train button is clicked; step 2
	/// shows after the click and pause but before training starts. Both steps require that no
	/// training is active.
	/// </summary>
	public bool showTrainingTutorial1 {
		get {
			return this.isNew && ! UserModel.clickedTrainButton && this.level == 1 && ! this.trainingActive;
		}
	}

	public bool showTrainingTutorial2 {
		get {
			return this.isNew && UserModel.clickedTrainButton && 
						UserModel.pausedAfterTrainButton && ! UserModel.clickedStartTrainingButton && this.level == 1
						&& ! this.trainingActive;
		}
	}

	/// <summary>
	/// playerId 0 is the user's own player; Init gives it the user's image.
	/// </summary>
	public bool isYou {
		get {
			return playerId == 0;
		}
	}

	public bool notYou {
		get {
			return ! isYou;
		}
	}

	/// <summary>
	/// Also needs upgrades to be non-null, because isFinishedUpgrading dereferences it.
	/// </summary>
	public bool isDefaultView {
		get {
			return (training == null || (! training.active && ! training.completionToken)) && ! isFinishedUpgrading && ! locked && ! isPreviewView;
		}
	}

	public bool notDefaultView {
		get {
			return ! isDefaultView;
		}
	}

	public bool isLightView {
		get {
			return ! isTrainingView;
		}
	}

	public bool notLightView {
		get {
			return ! isLightView;
		}
	}

	public bool isTrainingView {
		get {
			return training != null && training.active;
		}
	}
	
	public bool isFinishedUpgrading {
		get {
			return upgrades.IsLast(level);
		}
	}

	public bool isTrainingFinishedView {
		get {
			return training != null && training.completionToken;			
		}
	}

	/// <summary>
	/// 3725 seconds gives hours 1, minutes 2, seconds 5 with key "timeHM"; 125 gives 0, 2, 5 with
	/// "timeMS". All three values are passed whichever key is chosen.
	/// </summary>
	private string TimeHMS (int time) {
		int hours = time / 3600;
		int minutes = ( time - ( hours * 3600 ) ) / 60; 
		int seconds = time % 60;

		string textKey;
		if ( hours != 0 ) {
			textKey = "timeHM";
		} else {
			textKey = "timeMS";
		}
		return Mgl.I18n.Instance.__(textKey, hours, minutes, seconds);
	}

	public string trainingTimeText {
		get {
			// A missing upgrade entry makes GetUpgrade return null; the exception is logged and
			// the text falls back to zero time.
			try {
				var seconds = upgrades.GetUpgrade(level).trainingTimeInSec;
				
				return TimeHMS(seconds);
			}
			catch ( System.Exception ex )
			{
				Debug.Log(ex);
				return TimeHMS(0);
			}
		}
	}

	public string timeLeftText {
		get {
			try {
				
				if ( training != null ) {
					var seconds = training.trainingTimeLeftInSec;
					return TimeHMS(seconds);
				} else {
					return TimeHMS(0);
				}
				
			}
			catch ( System.Exception ex )
			{
				Debug.Log(ex);
				return TimeHMS(0);
			}
		}
	}

	/// <summary>
	/// A 3600-second training with 900 seconds left gives 0.75.
	/// </summary>
	public float trainingCompletionPct {
		get {
			if ( training != null && isFinishedUpgrading == false ) {
				return ( (float) trainingTimeInSec - (float) trainingTimeLeftInSec ) / ( (float) trainingTimeInSec );
			}
			return 0f;
		}
	}


	/// <summary>
	/// With a full cost of 40 and completion 0.75 this is ceil(10) = 10. Without training the full
	/// cost applies, and a finished player pays 0. The cost is clamped at 0 when more time has
	/// passed than the training takes.
	/// </summary>
	public int currentFinishNowCost {
		get {
			if ( training != null && ! isFinishedUpgrading ) {
				var cost = Mathf.CeilToInt(upgrades.GetUpgrade(level).trainingChipsCost * (1-trainingCompletionPct) );
				if ( cost < 0 ) {
					cost = 0;
				}
				return cost;
			} else if ( !isFinishedUpgrading ) {
				return upgrades.GetUpgrade(level).trainingChipsCost;
			} else {
				return 0;
			}
		}
	}

	// upgrade stats

	public float powerUpgrade {
		// Reads the level + 1 entry, so this and accuracyUpgrade throw once upgrading is finished.
		get {
			return upgrades.GetUpgrade(level + 1).power;
		}
	}

	public float accuracyUpgrade {
		get {
			return upgrades.GetUpgrade(level + 1).accuracy;
		}
	}

	public bool trainingActive {
		get {
			return training != null && training.active;
		}
	}

	public bool trainingCompleted {
		get {
			return training != null && training.completionToken;
		}
	}

	public int trainingTimeLeftInSec {
		get {
			if ( training == null ) return 0;
			return training.trainingTimeLeftInSec;
		}
	}

	public int completeNowChipsCost {
		get {
			if ( training == null ) return 0;
			return training.completeNowChipsCost;
		}
	}

	public int trainingTimeInSec {
		get {
			return upgrades.GetUpgrade(level).trainingTimeInSec;
		}
	}

	public int trainingChipsCost {
		get {
			return upgrades.GetUpgrade(level).trainingChipsCost;
		}
	}

	public bool unlocked {
		get {
			return ! locked;
		}
	}

	/// <summary>
	/// With levelCompleted 4, a player available from level 5 counts as new.
	/// </summary>
	public bool isNew {
		get {
			return UserModel.i.gameState.levelCompleted + 1 == availableFromLevel;
		}
	}

	/// <summary>
	/// Each array's length equals the stat value, e.g. power 3 gives 3 cells. The upgrade arrays
	/// are only replaced while a next level exists; otherwise they keep their previous contents.
	/// </summary>
	public void UpdateCells() {
		powerCells = new EnergyCellCtx[upgrades.GetUpgrade(level).power];
		accuracyCells = new EnergyCellCtx[upgrades.GetUpgrade(level).accuracy];
		if ( ! isFinishedUpgrading ) {
			powerUpgradeCells = new EnergyCellCtx[upgrades.GetUpgrade(level+1).power];
			accuracyUpgradeCells = new EnergyCellCtx[upgrades.GetUpgrade(level+1).accuracy];

		}
	}


	public void Init() {
		// Any exception is logged and the remaining steps are skipped, leaving the player partly
		// initialized.
		try {

			if ( isYou ) {
				this.image = UserModel.i.imageUrl;  
			} else {
				this.image = StateModel.TeamResourcePath("Player"+playerId);
			}

			// The fallback table has only the current level's entry, so IsLast is true and the
			// player counts as finished upgrading.
			if ( upgrades == null ) {
				upgrades = new PlayerUpgrades();
				PlayerUpgrade upgrade = new PlayerUpgrade();
				upgrade.power = this.power;
				upgrade.accuracy = this.accuracy;

				upgrades.Add("lvl"+level, upgrade);

			}
			// Zero stats are filled from the table, which matters when the table was loaded rather
			// than built from these same values.
			if ( power == 0 ) {
				power = upgrades.GetUpgrade(level).power;
			}
			if ( accuracy == 0 ) {
				accuracy = upgrades.GetUpgrade(level).accuracy;
			}

			UpdateCells();

		}
		catch ( Exception ex )
		{
			Debug.Log (ex);
		}
	}


}
