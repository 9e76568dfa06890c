/*
 * Tracks one attempt at a level: counters, timers and result fields, plus a CurrentPlayModel for
 * the current play. The LevelModel constructor copies the lose condition into the move and time
 * fields, decides how the level is limited and builds the pitch sprite paths. UseMove and
 * CollectChips update both the level totals and currentPlay. StartPlay swaps in a fresh
 * CurrentPlayModel, so per-play counts restart while level totals keep adding up. The static
 * constructor creates the shared instance i; the empty Create only makes sure that constructor has
 * run.
 */
using UnityEngine;

public class CurrentLevelModel
{
	public static CurrentLevelModel i;

	public int yellowCards;
	public int redCards;
	public int movesUsed;
	public int goalsScored;
	public int movesLeft;
	public float timeLeft;
	public float timeGiven;
	public string timeLeftFmt;
	public bool isMovesBased;
	public bool isTimeBased;
	public bool useMoveTime;
	public int faults;
	public int ownGoals;
	public int moreMovesOffered;
	public LevelResult result;
	public LevelResultReason resultReason;
	public float shotForce;
	public RSG.Promise playEnabledPromise = new RSG.Promise();

	bool playEnabled; // this should always be set via CurrentLevelModel.i.PlayEnabled
	public bool PlayEnabled
	{
		get { return playEnabled; }
		set { playEnabled = value; }
	}
	public int levelNumber;
	public bool justWon;
	public string pitchSprite;
	public string pitchOverlaySprite;
	public float startTime;
	public float timerStartTime;
	public float endTime;
	public string failDesc;
	public LevelModel level;
	public LevelOutcomeModel outcome;
	public int chipsCollected;
	public bool isFirstTime;
	public int extendersUsed;

	public CurrentPlayModel currentPlay;

	public CurrentLevelModel(){}
	public CurrentLevelModel(LevelModel model)
	{
		chipsCollected = 0;
		extendersUsed = 0;
		currentPlay = new CurrentPlayModel();
		level = model;
		startTime = Time.time;
		timerStartTime = Time.time;
		movesLeft = model.loseCond.moves;
		timeLeft = model.loseCond.time;
		timeGiven = model.loseCond.time;
		levelNumber = model.number;
		// Moves take priority over time: with moves 20 and time 90 the level is moves-based and
		// isTimeBased stays false.
		isMovesBased = model.loseCond.moves > 0;
		// Move timing needs a rules object with a positive idleTime; null rules leave it off.
		useMoveTime = model.rules != null && model.rules.idleTime > 0;
		isTimeBased = ! isMovesBased && model.loseCond.time > 0;
		isFirstTime = model.timesPlayed == 0;
		SetPitchSprites();
	}

	static CurrentLevelModel() {
		if ( i == null ) {
			i = new CurrentLevelModel();
		}
	}
	public static void Create(){}

	public void SetPitchSprites()
	{
		try
		{
			if ( level != null )  {
				pitchSprite = level.pitch;
				pitchOverlaySprite = level.pitchOverlay;
				// A null or empty pitch falls back to Grass, giving
				// "Images/PlayingField/GrassPitch"; the overlay gets no fallback, so a null
				// overlay yields just "Images/PlayingField/".
				if ( pitchSprite == null || pitchSprite == string.Empty ) {
					pitchSprite = "Grass";
				}
				pitchSprite = "Images/PlayingField/"+pitchSprite+"Pitch";
				pitchOverlaySprite = "Images/PlayingField/"+pitchOverlaySprite;
			}
		} catch ( System.Exception ) {
		}
	}

	public void ScoreGoal()
	{
		goalsScored++;
	}

	public void UseMove()
	{
		// Once movesLeft reaches 0, movesUsed stops counting, but the play's stepsUsed below still
		// goes up. On time-based levels movesLeft starts at 0, so movesUsed stays 0.
		if ( movesLeft > 0 ) {
			movesUsed++;
			movesLeft--;
		}
		currentPlay.UseMove();
	}

	public void Fault()
	{
		faults++;
	}

	public void OwnGoal()
	{
		ownGoals++;
	}

	/// <summary>
	/// endTime is only assigned from outside this class, so call this after it has been set.
	/// </summary>
	public float TimeUsed()
	{
		return endTime - startTime;
	}

	public void CollectChips(int chips)
	{
		chipsCollected += chips;
		currentPlay.chipsCollected += chips;
	}



	/// <summary>
	/// Replaces the previous play record, so counts from the previous play are no longer reachable
	/// from here.
	/// </summary>
	public void StartPlay(float time)
	{
		currentPlay = new CurrentPlayModel();
		currentPlay.Start(time);
	}

	public void EndPlay(float time)
	{
		currentPlay.End(time);
	}
	
}

/// <summary>
/// Counters for one play within a level attempt, created by CurrentLevelModel.StartPlay.
/// </summary>
public class CurrentPlayModel
{
	public int stepsUsed;
	public int goalsScored;
	public int movesLeft;
	public float timeLeft;
	public float timeGiven;
	public int faults;
	public int ownGoals;
	public float startTime;
	public float endTime;
	public int chipsCollected;

	public CurrentPlayModel(){}


	public void Start(float startTime)
	{
		this.startTime = startTime;
	}

	public void End(float endTime)
	{
		this.endTime = endTime;
	}

	public void ScoreGoal()
	{
		goalsScored++;
	}

	/// <summary>
	/// Counts every step without a limit, unlike the parent's guarded movesLeft.
	/// </summary>
	public void UseMove()
	{
		stepsUsed++;
	}

	public void Fault()
	{
		faults++;
	}

	public void OwnGoal()
	{
		ownGoals++;
	}

	public float TimeUsed()
	{
		return endTime - startTime;
	}



}
