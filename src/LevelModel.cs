/*
 * Describes one level as loaded from JSON, plus display state derived from the user's progress.
 * Init compares the level number with the completed-level count to set completed, current and
 * unlocked flags. It also gives completed levels at least one star, picks marker sprites and
 * number colour, localizes the mission text and copies the goal target. Bought extra moves and
 * time are walked by index: BoughtMoves and BoughtTime advance, the next getters and cost
 * properties read the current offer, and Reset rewinds. LoadInteraction copies a server outcome in
 * and reruns Init.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

[System.Serializable]
public class LevelModel {
	[HideInInspector]
	public string id;
	public int number;
	public string mapType;
	public int season;
	public int xpReward;
	[HideInInspector]
	public int timesPlayed;
	public bool isTurnBased;
	public List<MoreMovesModel> moreMoves;
	public bool allowInfiniteMoreMoves;
	public List<MoreTimeModel> moreTime;
	public bool allowInfiniteMoreTime;
	public WinReqModel winReq;
	public LoseCondModel loseCond;
	public LevelRulesModel rules;
	public string pitch;
	public string pitchOverlay;
	
	/// <summary>
	/// Copied from winReq.goals by Init.
	/// </summary>
	[JsonIgnore]
	[HideInInspector]
	public int goalsRequired;
	/// <summary>
	/// Index of the next more-moves offer; -1 means no offer is left.
	/// </summary>
	[JsonIgnore]
	[HideInInspector]
	public int nextMoreMovesIdx;
	[HideInInspector]
	public bool isComplete;
	[JsonIgnore]
	[HideInInspector]
	public PositionModel position;
	[HideInInspector]
	public LevelOutcomeModel levelOutcome;
	[HideInInspector]
	public LevelStructureModel structure;
	/// <summary>
	/// Index of the next more-time offer; -1 means no offer is left.
	/// </summary>
	[JsonIgnore]
	[HideInInspector]
	public int nextMoreTimeIdx;

	// synthetic attributes
	[JsonIgnore]
	[HideInInspector]
	public string info;
	[JsonIgnore]
	[HideInInspector]
	public string missionDesc;
	[JsonIgnore]
	[HideInInspector]
	public string mapSprite;
	[HideInInspector]
	public bool isCurrent;
	[HideInInspector]
	public bool isUnlocked;
	[JsonIgnore]
	[HideInInspector]
	public bool isUnplayed;
	[JsonIgnore]
	[HideInInspector]
	public bool isWin1;
	[JsonIgnore]
	[HideInInspector]
	public bool isWin2;
	[JsonIgnore]
	[HideInInspector]
	public bool isWin3;
	[JsonIgnore]
	[HideInInspector]
	public Color shirtNumberColor;
	[JsonIgnore]
	[HideInInspector]
	public Sprite unplayedBgSprite;
	[JsonIgnore]
	[HideInInspector]
	public Sprite currentBgSprite;
	[HideInInspector]
	public string pwd;

	public LevelModel(){}
	public void Init()
	{
		// With levelCompleted 5, levels up to 5 are complete, level 6 is current (5 == 6 - 1) and
		// level 7 and up are locked. Completion is only ever set true here, never cleared.
		if ( UserModel.i.gameState.levelCompleted >= number )
			isComplete = true;
		isCurrent = UserModel.i.gameState.levelCompleted == number - 1;
		if ( isComplete ) {
			if ( levelOutcome == null ) {
				levelOutcome = new LevelOutcomeModel();
			}
			// A completed level with 0 stars is shown with 1.
			if ( levelOutcome.stars == 0 ) {
				levelOutcome.stars = 1;
			}
		}
		isUnlocked = isComplete || isCurrent;
		isUnplayed = !isComplete;
		// The win flags are set only for complete levels; a star count outside 1 to 3 leaves all
		// three false.
		if ( levelOutcome != null && ! isUnplayed) {
			isWin1 = levelOutcome.stars == 1;
			isWin2 = levelOutcome.stars == 2;
			isWin3 = levelOutcome.stars == 3;
		}
		// A pitch of "Grass" loads "Images/GrassMarker" and "Images/GrassMarkerGlow"; a null pitch
		// concatenates as empty.
		unplayedBgSprite = Resources.Load<Sprite>("Images/"+pitch+"Marker");
		currentBgSprite = Resources.Load<Sprite>("Images/"+pitch+"MarkerGlow");
		if ( isUnplayed ) {
			shirtNumberColor = GlobalConfig.teamProps.unplayedNumberColor.color();
		} else {
			shirtNumberColor = GlobalConfig.teamProps.shirtNumberColor.color();
		}

		// BuildMissionDesc reads winReq and loseCond without null checks, so both must be present
		// before Init.
		missionDesc = BuildMissionDesc();
		

		if ( winReq != null ) {
			goalsRequired = winReq.goals;
		}
	}

	/// <summary>
	/// Chooses a localization key by goal count (one or several), then by limit: moves if moves
	/// &gt; 0, else seconds up to 60, else minutes via Utils.MMSS. For example, 3 goals with moves
	/// 0 and time 90 gives "missionXGoalsXMins" with args "3" and MMSS(90); time 60 still counts as
	/// seconds.
	/// </summary>
	public string BuildMissionDesc()
	{
		string missionDescKey = string.Empty;
		string[] missionDescArgs = new string[]{};
		if ( winReq.goals == 1 ) {
			if ( loseCond.moves > 0 ) {
				missionDescKey = "mission1GoalXMoves";
				missionDescArgs = new string[]{loseCond.moves.ToString()};
			}
			else if ( loseCond.time <= 60 ) {
				missionDescKey = "mission1GoalXSecs";
				missionDescArgs = new string[]{loseCond.time.ToString()};
			}
			else {
				missionDescKey = "mission1GoalXMins";
				missionDescArgs = new string[]{ Utils.MMSS(loseCond.time) };
			}
		} else {
			if ( loseCond.moves > 0 ) {
				missionDescKey = "missionXGoalsXMoves";
				missionDescArgs = new string[]{winReq.goals.ToString(), loseCond.moves.ToString() };
			}
			else if ( loseCond.time <= 60 ) {
				missionDescKey = "missionXGoalsXSecs";
				missionDescArgs = new string[]{winReq.goals.ToString(), loseCond.time.ToString()};
			} else {
				missionDescKey = "missionXGoalsXMins";
				missionDescArgs = new string[]{winReq.goals.ToString(), Utils.MMSS(loseCond.time) };
			}
		}

		return Mgl.I18n.Instance.__(missionDescKey, missionDescArgs);

	}

	/// <summary>
	/// Same branching as BuildMissionDesc, with Fail-suffixed keys.
	/// </summary>
	public string BuildMissionFailDesc()
	{
		string missionDescKey = string.Empty;
		string[] missionDescArgs = new string[]{};
		if ( winReq.goals == 1 ) {
			if ( loseCond.moves > 0 ) {
				missionDescKey = "mission1GoalXMovesFail";
				missionDescArgs = new string[]{loseCond.moves.ToString()};
			}
			else if ( loseCond.time <= 60 ) {
				missionDescKey = "mission1GoalXSecsFail";
				missionDescArgs = new string[]{loseCond.time.ToString()};
			}
			else {
				missionDescKey = "mission1GoalXMinsFail";
				missionDescArgs = new string[]{ Utils.MMSS(loseCond.time) };
			}
		} else {
			if ( loseCond.moves > 0 ) {
				missionDescKey = "missionXGoalsXMovesFail";
				missionDescArgs = new string[]{winReq.goals.ToString(), loseCond.moves.ToString() };
			}
			else if ( loseCond.time <= 60 ) {
				missionDescKey = "missionXGoalsXSecsFail";
				missionDescArgs = new string[]{winReq.goals.ToString(), loseCond.time.ToString()};
			} else {
				missionDescKey = "missionXGoalsXMinsFail";
				missionDescArgs = new string[]{winReq.goals.ToString(), Utils.MMSS(loseCond.time) };
			}
		}

		return Mgl.I18n.Instance.__(missionDescKey, missionDescArgs);
	}
	
	/// <summary>
	/// Also revives offers that were exhausted (-1).
	/// </summary>
	public void Reset()
	{
		nextMoreMovesIdx = 0;
		nextMoreTimeIdx = 0;
	}
	
	
	/// <summary>
	/// Returns null once offers are exhausted or when the list is empty or missing.
	/// </summary>
	public MoreMovesModel nextMoreMoves {
		get { 
			if ( nextMoreMovesIdx > -1 && moreMoves != null && moreMoves.Count > 0 )
				return moreMoves[nextMoreMovesIdx];
			return null;
		}
	}
	
	public MoreTimeModel nextMoreTime {
		get {
			if ( nextMoreTimeIdx > -1 && moreTime != null && moreTime.Count > 0 )
				return moreTime[nextMoreTimeIdx];
			return null;
		}
	}
	
	/// <summary>
	/// With 3 offers and no infinite option the index runs 0, 1, 2, then -1. With
	/// allowInfiniteMoreMoves it stays at 2, repeating the last offer. A call while at -1
	/// increments it to 0, so the first offer becomes available again.
	/// </summary>
	public void BoughtMoves()
	{
		if ( moreMoves != null && moreMoves.Count > 0 ) {
			// increment
			nextMoreMovesIdx++;
			// roll over to infinite or none
			if ( nextMoreMovesIdx >= moreMoves.Count ) {
				if ( allowInfiniteMoreMoves )
					nextMoreMovesIdx = moreMoves.Count - 1;
				else
					nextMoreMovesIdx = -1;
			}
		}
		
	}
	
	/// <summary>
	/// Same rollover rules as BoughtMoves, applied to moreTime and allowInfiniteMoreTime.
	/// </summary>
	public void BoughtTime()
	{
		if ( moreTime != null && moreTime.Count > 0 ) {
			// increment
			nextMoreTimeIdx++;
			// roll over to infinite or none
			if ( nextMoreTimeIdx >= moreTime.Count ) {
				if ( allowInfiniteMoreTime )
					nextMoreTimeIdx = moreTime.Count - 1;
				else
					nextMoreTimeIdx = -1;
			}
		}
		
	}
	
	/// <summary>
	/// Reads nextMoreMoves without a null check, so it is only valid while an offer remains.
	/// </summary>
	[JsonIgnore]
	public float moreMovesCost {
		get {
			return nextMoreMoves.cost;
		}
	}
	/// <summary>
	/// Reads nextMoreTime without a null check, so it is only valid while an offer remains.
	/// </summary>
	[JsonIgnore]
	public float moreTimeCost {
		get {
			return nextMoreTime.cost;
		}
	}

	/// <summary>
	/// Copies the four outcome values from the interaction's level and recomputes the star-lit
	/// flags. It then marks the level complete if it has stars and reruns Init, which refreshes the
	/// other derived flags and sprites.
	/// </summary>
	public void LoadInteraction( LevelInteractionModel interaction )
	{
		if ( levelOutcome == null )
			levelOutcome = new LevelOutcomeModel();
		levelOutcome.stars = interaction.level.levelOutcome.stars;
		levelOutcome.points = interaction.level.levelOutcome.points;
		levelOutcome.xpAwarded = interaction.level.levelOutcome.xpAwarded;
		levelOutcome.chipsAwarded = interaction.level.levelOutcome.chipsAwarded;
		levelOutcome.Init();

		if ( levelOutcome.stars > 0 ) {
			isComplete = true;
		}
		Init();
	}


}
