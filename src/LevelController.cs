/*
 * Runs one football-style level: it picks the level definition (the inspector definition in dev
 * mode, otherwise the current level number), builds its objects under the units container, then
 * drives play through the shot cycle and the win and fail endings. Shots are tracked through
 * static promises shared with other code: Shoot resolves the pending shotInProgress and replaces
 * shotDone and unitsStopped, and Update resolves those two once every unit has stopped. Win
 * returns early after FailFinal has run, and Fail and FailFinal return early after Win. Init must
 * run first because it clears static callbacks and wires goal and popup actions to this instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RSG;
using System;
using Mgl;
using UnityEngine.UI;

public class LevelController : MonoBehaviour {
	public List<UnitController> unitObjs = new List<UnitController> ();
	public List<BallController> ballObjs = new List<BallController> ();
	public List<DragAndShoot> players = new List<DragAndShoot> ();
	/// <summary>
	/// Minimum seconds between Win and the win popup; WinPopup subtracts time already spent waiting
	/// for EndLevel, so with 1 here and a 0.4 s reply it waits 0.6 s more.
	/// </summary>
	public float waitOnGoal = 1;
	public Button testButton;
	public GameObject units;
	public GameObject chipDock;
	public GameObject movesDock;
	public GameObject livesDock;
	public GameObject goalsDock;
	public GameObject timeDock;
	public Text movesTitle;
	public Text movesLeft;
	/// <summary>
	/// Time of the last glow pulse or stop check; Update resolves allowGlow once more than 15
	/// seconds have passed since it.
	/// </summary>
	float lastGlow;
	bool timerRunning;
	public AudioClip crowdSound;
	public GameObject goalAnim;
	public AudioClip whistleSound;
	public static bool isRetry;
	public static List<PlayEventModel> playEvents = new List<PlayEventModel> ();
	/// <summary>
	/// Replaced on every Shoot and resolved by Update once all units stop; its callback turns input
	/// back on.
	/// </summary>
	public static Promise<string> shotDone = new Promise<string>();
	/// <summary>
	/// Update's stop check runs only after this resolves; it is replaced once units stop, which
	/// pauses the check until the next shot.
	/// </summary>
	public static Promise<string> shotInProgress = new Promise<string> ();
	public static Promise<string> unitsStopped = new Promise<string>();
	public static Promise allowGlow = new Promise ();
	public static float lastShot = 0;
	public static bool devMode = false;
	public System.Action onLevelStart;
	public System.Action onReferreHit;
	public static bool IsRunning{
		get{
			return isRunning;
		}
		set{
			isRunning = value;
		}
	}
	static bool isRunning;
	public static void Reset(){
		IsRunning = false;
	}
	void Start(){
		Coola.UiAction ("scene-start-level");
		// Set before Init so the static instance exists when callbacks wired there run.
		i = this;
		Init ();
	}
	void TestButtonFunc(){
		LevelModel level = new LevelModel ();
		level.loseCond = new LoseCondModel ();
		level.loseCond.time = 60;
		TimeBannerPopupController.Show (level).setOnComplete (() => {
			
		});
	}
	public void Init(){
		Coola.CodeStep ("level-init-start");
		CurrentLevelModel.i.PlayEnabled = false;
		// StartLevelPlay resolves this fresh promise once the player may act.
		CurrentLevelModel.i.playEnabledPromise = new Promise ();
		if (testButton != null) {
			testButton.onClick.AddListener (TestButtonFunc);
		}
		playEvents = new List<PlayEventModel> ();
		// Static callbacks can still point at an earlier level instance, so they are cleared
		// before this one runs.
		ProxyDragAndShoot.onShoot = null;
		ProxyDragAndShoot.onUnitChosen = null;
		RosterController.onOpen = null;
		onLevelStart = null;
		IsRunning = false;
		Coola.TrackEvent (new PageVisitEvent("level"));
		// Backdated ten seconds, so the first glow pulse comes about five seconds after play
		// starts instead of fifteen.
		lastGlow = Time.time - 10;
		GoalController.goalScoredAction = ScoreGoal;
		GoalController.ownGoalScoredAction = ScoreOwnGoal;
		MoreMovesPopupController.giveUpAction = FailFinal;
		MoreTimePopupController.giveUpAction = FailFinal;
		// Fail stops the level before showing the more-moves or more-time popup; buying resumes
		// it, and giving up ends it through FailFinal.
		MoreMovesPopupController.buyAction = () => { IsRunning = true; };
		MoreTimePopupController.buyAction = () => { IsRunning = true; };
		if (isDevLevel) {
			InitDev ();
		} else {
			InitProd();
		}
	}

	void InitDev(){
		devMode = true;
		UserConnect.ResetLogin ();
		UserConnect.LoginGuest().Done((UserModel user) => {
			State.i.InitGame(user).Done((string res) => {
				try{
					// Registering the inspector definition lets InitProd look it up by number like
					// any other level.
					LevelsList.i.Add(levelDefinition);
					LevelModel level = LevelsList.i.map[levelDefinition.number];
					CurrentLevelCtxHolder.Ctx.LoadLevel(levelDefinition);
					CurrentLevelCtxHolder.Rebind();
					InitProd();
				}catch(Exception e){
					Debug.LogError(e);
				}
			});
		});
	}

	void InitProd(){
		State.isReadyPromise.Done ((string res) => {
			unitObjs = new List<UnitController>();
			// With no lives left the player is sent back to the map and the level is never built.
			if(UserCtxHolder.Ctx.NoLives()){
				Nav.GoMap("level_no_lives");
				return;
			}
			try{
				int levelNumber = isDevLevel? levelDefinition.number : CurrentLevelModel.i.levelNumber;
				LevelModel level = LevelsList.i.map[levelNumber];
				HandleLevel(level);
				CurrentLevelCtxHolder.Rebind();

			}catch(Exception e){
				Debug.LogError(e);
			}
		});
	}

	void StartLevelPlay(){
		Coola.TrackEvent (new GameRoundStartedEvent (CurrentLevelModel.i));
		CurrentLevelModel.i.StartPlay (Time.time);
		Coola.TrackEvent (new StartPlayEvent ());
		CurrentLevelModel.i.PlayEnabled = true;
		timerRunning = true;
		CurrentLevelModel.i.timerStartTime = Time.time;
		// Shows the full time limit at once; Update then counts down from timeGiven.
		UpdateTimeLeft (level.loseCond.time);
		CurrentLevelModel.i.playEnabledPromise.Resolve ();
		Coola.CodeStep ("level-play-started");
	}

	void HandleLevel(LevelModel level){
		try{
			Coola.CodeStep ("level-handle-start");
			this.level = level;
			this.level.Reset ();
			CurrentLevelModel.i.result = LevelResult.ONGOING;
			UserModel.roundsPlayed ++;
			// A retry does not count toward the ads round counter, and the flag is consumed here
			// so only one round is skipped.
			if(!isRetry){
				UserModel.roundsForAds ++;
			}
			else{
				isRetry = false;
			}
			BuildLevel (this.level.structure);
			// Play is enabled only after the transition hides and the server StartLevel call
			// answers; time-based levels also wait for the time banner to close.
			TransitionController.Hide().Done (() => {
				if(!isDevLevel){
					AudioCenter.AudioSource.PlayOneShot (whistleSound);
					AudioCenter.PlayBgSound (crowdSound);
				}
				
				GameConnect.StartLevel().Done ((LevelInteractionModel res) => {
					IsRunning = true;
					if (level.rules != null) {
						// Sets the idle limit that drives the shot-time bar and IdleTimePenalty.
						LevelShotTimeController.time = level.rules.idleTime;
					}
					idle = true;
					if (CurrentLevelModel.i.isTimeBased) {
						TimeBannerPopupController.Show (level).setOnComplete (() => {
							StartLevelPlay ();
						});
					} else {
						StartLevelPlay ();
					}
				});
				Nav.HidePopups ();
				if(onLevelStart != null){
					onLevelStart();
				}

			});
		}catch(Exception e){
			Debug.LogError (e);
		}
	}

	void BuildLevel(){
		BuildLevel (null);
	}

	void BuildLevel(LevelStructureModel structure){
		Coola.CodeStep ("level-build-start");
		RosterList.i.Reset ();
		CollectibleCoinObjectBuilder.ResetForExport ();
		players = new List<DragAndShoot>();
		unitObjs = new List<UnitController>();
		ballObjs = new List<BallController>();
		// With no structure, the objects already placed under the units container are enhanced
		// where they are instead of being loaded from prefabs.
		if (structure == null) {
			structure = new LevelStructureModel ();
			structure.objects = new List<LevelObjectModel> ();
			foreach (Transform child in units.transform) {
				if (child.gameObject.activeSelf) {
					GameObject unit = child.gameObject;
					LevelObjectBuilder builder = unit.GetComponent<LevelObjectBuilder> ();
					LevelObjectModel model = builder != null ? builder.exportModel (unit) : null;
					if (builder != null) {
						builder.enhance (unit, model, this);
					}
					unit.transform.SetParent (units.transform, false);
				}
			}
		} else {
			// Each entry loads its prefab by objectType; null or blank entries are skipped, and an
			// entry that throws is reported while the loop moves on.
			ClearLevel ();
			foreach (LevelObjectModel model in structure.objects) {
				try{
					if(model == null || model.objectType == null || model.objectType == string.Empty){
						continue;
					}
					Coola.CodeStep ("level-build-add-" + model.objectType);
					UnityEngine.Object obj = Resources.Load ("Prefabs/LevelObjects/" + model.objectType);
					GameObject o = Instantiate (
						obj, new Vector3 (
						model.position.x,
						model.position.y,
						0
					), Quaternion.identity) as GameObject;
					LevelObjectBuilder builder = o.GetComponent<LevelObjectBuilder> ();
					if (builder != null) {
						builder.enhance (o, model, this);
					}
					// worldPositionStays is false, so the model position is kept relative to the
					// units container.
					o.transform.SetParent (units.transform, false);
				}catch(Exception e){
						Coola.TrackEvent(new ErrorEvent(ErrorType.client_error, "level-build-loop", e));
				}
			}
		}
		RosterCtxHolder.Ctx.Rebind ();
	}

	/// <summary>
	/// Exports every active child that has a builder into the level definition. Empty property maps
	/// are stored as null, and the id is cleared before the definition is written out as JSON.
	/// </summary>
	public void SaveLevel(){
		isDevLevel = true;
		LevelStructureModel structure = new LevelStructureModel ();
		structure.objects = new List<LevelObjectModel> ();
		CollectibleCoinObjectBuilder.ResetForExport ();
		foreach (Transform child in units.transform) {
			if (child.gameObject.activeSelf) {
				GameObject unit = child.gameObject;
				LevelObjectBuilder builder = unit.GetComponent<LevelObjectBuilder> ();
				if(builder == null){
					continue;
				}
				LevelObjectModel model = builder.exportModel (child.gameObject);
				// Empty property maps are stored as null instead of an empty object.
				if(model.properties != null && model.properties.Count == 0){
					model.properties = null;
				}
				structure.objects.Add (model);
			}
		}
		levelDefinition.structure = structure;
		levelDefinition.id = null;
		Utils.SaveFile("Levels/"+levelDefinition.mapType+"/level"+levelDefinition.number + ".json", Utils.ToJson(levelDefinition));
	}

	public void ClearLevel(){
		// Children are gathered first so the transform's child list is not changed while it is
		// being enumerated.
		List<GameObject> units  = new List<GameObject>();
		foreach (Transform child in this.units.transform) {
			units.Add (child.gameObject);
		}
		units.ForEach (delegate(GameObject child) {
			DestroyImmediate(child);
		});
	}

	public void SaveLevelToFile(){
		SaveLevel ();
		Utils.SaveFile("Levels/"+levelDefinition.mapType+"/level"+levelDefinition.number + ".json", Utils.ToJson(levelDefinition));
	}

	public void LoadLevel(LevelModel level){
		ClearLevel ();
		this.level = level;
		levelDefinition = level;
		BuildLevel (level.structure);
	}
	LevelModel level;

	public bool isDevLevel;
	public string loadFromFolder;
	public LevelModel levelDefinition;

	public void LoadLevelFromFile(){
		isDevLevel = true;
		string json = Utils.ReadFile ("Levels/" + loadFromFolder + "/level" + levelDefinition.number + ".json");
		// An empty read falls back to the file of the same number in folder A.
		if (json == string.Empty) {
			json = Utils.ReadFile ("Levels/A/level" + levelDefinition.number + ".json");
		}
		// Drops any text before the first brace or bracket; if neither is found the text stays as
		// it is, and empty text loads an empty LevelModel.
		int i = json.IndexOfAny (new char[]{ '{', '[' });
		if (i > 0) {
			json = json.Substring (i);
		}
		LevelModel obj = new LevelModel();
		if(json!= null && json != string.Empty){
			obj = Utils.FromJson<LevelModel> (json);
		}
		LoadLevel (obj);
	}

	public void SaveLevelToDev(){
		SaveLevel ();
		GameConnect.UpdateLevel (levelDefinition);
	}

	public void LoadLevelFromDev(){
		GameConnect.GetLevel (levelDefinition.mapType, levelDefinition.number).Done ((LevelModel lvl) => {
			LoadLevel(lvl);
		});
	}

	public static LevelController i;

	/// <summary>
	/// Resolves any pending shot so the stop check in Update can start. On turn-based levels, input
	/// stays off until shotDone resolves once all units have stopped, and after it too if that stop
	/// ended the level.
	/// </summary>
	public void Shoot(){
		lastShot = Time.time;
		idle = false;
		try{
			if(shotInProgress.CurState == PromiseState.Pending){
				shotInProgress.Resolve("ok");
			}
		}catch(Exception){
		}
		shotDone = new Promise<string> ();
		if (level.isTurnBased) {
			CurrentLevelModel.i.PlayEnabled = false;
		}
		unitsStopped = new Promise<string> ();
		// Every shot costs one move and flashes the moves counter.
		LoseMove ();
		shotDone.Done ((string res) => {
			try{
				shotInProgress = new Promise<string> ();
				// Input comes back only if the level is still running, so a shot that ended the
				// level leaves input off.
				CurrentLevelModel.i.PlayEnabled = IsRunning;
			}catch(Exception){
			}
		});
	}

	void LoseMove(){
		CurrentLevelCtxHolder.Ctx.LoseMove ();
		LevelMovesController.Flash ();
	}

	void IdleTimePenalty(){
		// Removes moves only while some remain; time penalties add up and Update subtracts them
		// from the time left.
		if (level.rules.idleTimeMovePenalty > 0 && CurrentLevelModel.i.movesLeft > 0) {
			for (int i = 0; i < level.rules.idleTimeMovePenalty; i++) {
				LoseMove ();
			}
		}
		if (level.rules.idleTimeTimePenalty > 0) {
			timePenalty += level.rules.idleTimeTimePenalty;
		}
		// Resetting idle time makes the penalty apply once per idle period, not every frame.
		LevelShotTimeController.idleTime = 0;
	}

	void UnitsStopped(){
		try{
			idle = true;
			// Out of moves is judged only after units stop, so a goal from the last shot can still
			// win the level.
			if(CurrentLevelModel.i.isMovesBased && CurrentLevelModel.i.movesLeft <= 0 && CurrentLevelModel.i.result != LevelResult.SUCCESS){
				CurrentLevelModel.i.resultReason = LevelResultReason.OUT_OF_MOVES;
				Fail ();
			}
		}catch(Exception){
		}
	}

	void UpdateTimeLeft(float timeLeft){
		LevelTimerController.timeLeft = timeLeft;
		CurrentLevelModel.i.timeLeft = timeLeft;
		string fmt = CurrentLevelModel.i.timeLeftFmt;
		CurrentLevelModel.i.timeLeftFmt = Utils.MMSS (timeLeft);
		// Rebinding only when the MM:SS text changes limits UI refreshes to about one per second.
		if (fmt != CurrentLevelModel.i.timeLeftFmt) {
			CurrentLevelCtxHolder.Rebind ();
		}
	}

	float timePenalty;

	void Update(){
		if(Input.GetKeyDown(KeyCode.Escape) && !SettingsMenuController.isOpen && !RosterController.isOpen){
			SettingsMenuController.QuitLevelConfirmation();
		}
		if (IsRunning) {
			// Idle time grows only between units stopping and the next shot.
			if (idle) {
				LevelShotTimeController.idleTime += Time.deltaTime;
			} else {
				LevelShotTimeController.idleTime = 0;
			}
			if (level.rules != null && level.rules.idleTime > 0 && 
				LevelShotTimeController.idleTime > level.rules.idleTime) {
				IdleTimePenalty ();
			}
			// The stop check starts once more than a second has passed since the last shot and
			// runs when shotInProgress resolves.
			if (Time.time - lastShot > 1) {
				shotInProgress.Done ((string res) => {
					try{
						lastGlow = Time.time;
						if (AllUnitsStopped()) {
							shotInProgress = new Promise<string> ();
							if(unitsStopped.CurState == PromiseState.Pending){
								lastGlow = Time.time;
								unitsStopped.Resolve ("ok");
								UnitsStopped ();
							}
							if(shotDone.CurState == PromiseState.Pending){
								shotDone.Resolve ("ok");
							}
						}
					}catch(Exception){
					}
				});
				
			}
			// Resolving and replacing allowGlow notifies current listeners once per pulse; because
			// stop checks also refresh lastGlow, pulses come only after 15 quiet seconds.
			if (Time.time - lastGlow > 15) {
				lastGlow = Time.time;
				allowGlow.Resolve ();
				allowGlow = new Promise ();
			}
			if (CurrentLevelModel.i.isTimeBased && timerRunning) {
				// For example, 60 s given, 50 s elapsed and a 5 s penalty leave 5 s; a negative
				// value is clamped to 0, which fails the level unless it has already ended.
				float timeLeft = CurrentLevelModel.i.timeGiven - (Time.time - CurrentLevelModel.i.timerStartTime) -  timePenalty;
				if (timeLeft< 0) {
					timeLeft = 0;
				}
				UpdateTimeLeft (timeLeft);
				if(timeLeft == 0 && CurrentLevelModel.i.result != LevelResult.FAILURE && CurrentLevelModel.i.result != LevelResult.SUCCESS){
					CurrentLevelModel.i.resultReason = LevelResultReason.OUT_OF_TIME;
					Fail ();
				}
			}
		}
	}

	public void CardIssued(){
		// A limit of 0 means red cards never end the level.
		if (level.loseCond.redCards > 0) {
			if(CurrentLevelModel.i.redCards >= level.loseCond.redCards){
				CurrentLevelModel.i.resultReason = LevelResultReason.RED_CARD;
				FailFinal();
			}
		}
	}

	public void ScoreGoal(){
		PlayerShotBallPlayEvent evt = GetLastShooter ();
		GoalPopupController.Show (evt.player);
		CurrentLevelCtxHolder.Ctx.ScoreGoal ();
		if (CurrentLevelCtxHolder.Ctx.IsWin ()) {
			Win();
		}
	}

	public bool AllUnitsStopped(){
		bool allStopped = false;
		// Returns true only while unitsStopped is pending, so stopping is reported once per shot;
		// an empty unit list counts as stopped.
		if (unitsStopped.CurState == PromiseState.Pending) {
			allStopped = true;
			foreach (UnitController this_unit in unitObjs) {
				allStopped = this_unit.IsStopped ();
				if (!allStopped) {
					break;
				}
			}
		}
		return allStopped;
	}

	public void StopUnits(){
		foreach (UnitController this_unit in unitObjs) {
			this_unit.Stop ();
		}
	}

	public static void BindLevelFinish(LevelInteractionModel levelInteraction){
		int lvlNum = CurrentLevelModel.i.level.number;
		UserCtxHolder.Ctx.Model.LoadLevelInteraction (levelInteraction);
		LevelModel level = LevelsList.i.map[lvlNum];
		level.LoadInteraction (levelInteraction);

		CurrentLevelModel.i.outcome = level.levelOutcome;

		LevelsList.i.Add (level);
		if(level.isComplete){
			if(LevelsList.i.map.ContainsKey(lvlNum+1)){
				// Completing a level unlocks the next one if it exists, and levelCompleted only
				// ever increases.
				LevelsList.i.map[lvlNum+1].isUnlocked = true;
			}
			if(UserModel.i.gameState.levelCompleted < lvlNum){
				UserModel.i.gameState.levelCompleted = lvlNum;
			}
		}
		CurrentLevelCtxHolder.Rebind ();
		UserCtxHolder.Rebind ();
	}

	bool isWon = false;

	public void Win(){
		if (isFail) {
			return;
		}
		isWon = true;
		CurrentLevelModel.i.PlayEnabled = false;

		IsRunning = false;

		timerRunning = false;
		CurrentLevelModel.i.result = LevelResult.SUCCESS;
		CurrentLevelModel.i.endTime = Time.time;
		// Recorded so WinPopup can subtract the time spent waiting for EndLevel.
		float started = Time.time;
		UserModel.Win ();

		GameConnect.EndLevel()
			.Done((LevelInteractionModel levelInteraction) => {
				try{
					BindLevelFinish(levelInteraction);
					// The map celebrates the win only when it moves the player's current level
					// forward.
					if(MapLevelController.currentLevel < level.number + 1){
						CurrentLevelModel.i.justWon = true;
						MapLevelController.justWon = level.number;
						MapLevelController.currentLevel = level.number+1;
						MapLevelController.justCurrent = level.number+1;
					}
					else{
						CurrentLevelModel.i.justWon = false;
					}
					Coola.TrackEvent(new GameRoundEndedEvent(CurrentLevelModel.i));

					CurrentLevelModel.i.EndPlay (CurrentLevelModel.i.endTime);
					Coola.TrackEvent(new EndPlayEvent());
					int playerUnlocked = levelInteraction.getUnlockedPlayer();
					// A value of -1 means no player was unlocked.
					if(playerUnlocked > -1){
						PlayerUnlockedPopupController.queuePlayer(TeamPopupController.players[playerUnlocked]);
					}
					StartCoroutine(WinPopup(started));
				}catch(Exception e){
					Debug.LogError(e);
				}

				});
	}

	IEnumerator WinPopup(float timeStartedWaiting){
		float elapsed = Time.time - timeStartedWaiting;
		float wait = waitOnGoal - elapsed;
		if (wait < 0) {
			wait = 0;
		}
		yield return new WaitForSeconds (wait);
		Nav.ShowPopup (Popups.WIN);
		AudioCenter.StopBgSound ();
	}

	public void ScoreOwnGoal(){
		CurrentLevelCtxHolder.Ctx.Fault ();
		CurrentLevelCtxHolder.Ctx.OwnGoal ();
		// A limit of 0 means own goals never end the level.
		if (level.loseCond.ownGoals > 0) {
			if(CurrentLevelModel.i.ownGoals >= level.loseCond.ownGoals){
				CurrentLevelModel.i.resultReason = LevelResultReason.OWN_GOAL;
				FailFinal();
			}
		}
	}

	bool isFail = false;

	public void Fail(){
		if (isWon) {
			return;
		}
		CurrentLevelModel.i.PlayEnabled = false;
		IsRunning = false;
		timePenalty = 0;
		// If the level offers more moves or more time, the purchase popup is shown and the level
		// is not finished yet.
		if (CurrentLevelModel.i.resultReason == LevelResultReason.OUT_OF_MOVES &&
			CurrentLevelModel.i.level.nextMoreMoves != null) {
			Nav.ShowPopup (Popups.MORE_MOVES);
			return;
		}
		if (CurrentLevelModel.i.resultReason == LevelResultReason.OUT_OF_TIME &&
			CurrentLevelModel.i.level.nextMoreTime != null) {
			Nav.ShowPopup (Popups.MORE_TIME);
			return;
		}
		FailFinal ();
		AudioCenter.StopBgSound ();
	}

	public void FailFinal(){
		if (isWon) {
			return;
		}
		isFail = true;
		CurrentLevelModel.i.PlayEnabled = false;
		IsRunning = false;
		CurrentLevelModel.i.result = LevelResult.FAILURE;
		CurrentLevelModel.i.endTime = Time.time;
		// Time and move failures use the mission description; own goals and red cards use a
		// singular or counted message.
		if (CurrentLevelModel.i.resultReason == LevelResultReason.OUT_OF_TIME ||
			CurrentLevelModel.i.resultReason == LevelResultReason.OUT_OF_MOVES) {
			CurrentLevelModel.i.failDesc = CurrentLevelModel.i.level.BuildMissionFailDesc ();
		} else if (CurrentLevelModel.i.resultReason == LevelResultReason.OWN_GOAL) {
			if (level.loseCond.ownGoals == 1) {
				CurrentLevelModel.i.failDesc = I18n.Instance.__ ("failOwnGoal");
			} else {
				CurrentLevelModel.i.failDesc = I18n.Instance.__ ("failXOwnGoals", level.loseCond.ownGoals.ToString ());
			}
		} else if (CurrentLevelModel.i.resultReason == LevelResultReason.RED_CARD) {
			if (level.loseCond.redCards == 1) {
				CurrentLevelModel.i.failDesc = I18n.Instance.__ ("failRedCard");
			} else {
				CurrentLevelModel.i.failDesc = I18n.Instance.__ ("failXRedCards", level.loseCond.redCards.ToString ());
			}
		}
		UserModel.Fail ();
		// Unlike a win, the fail popup appears before the server reply arrives.
		Nav.ShowPopup (Popups.FAIL);
		GameConnect.EndLevel ()
			.Done ((LevelInteractionModel levelInteraction) => {
				try{
					BindLevelFinish(levelInteraction);
					Coola.TrackEvent(new GameRoundEndedEvent(CurrentLevelModel.i));
					CurrentLevelModel.i.EndPlay (Time.time);
					Coola.TrackEvent(new EndPlayEvent());
					UserModel.UpdateFullLifePush ();
				}catch(Exception e){
					Debug.LogError(e);
				}
			});
	}

	PlayerHitBallPlayEvent GetLastHit(){
		return playEvents.FindLast ((PlayEventModel ev) => {
			return ev.type == PlayEventType.playerHitBall;
		}) as PlayerHitBallPlayEvent;
	}

	/// <summary>
	/// Returns null when no shot has been recorded.
	/// </summary>
	PlayerShotBallPlayEvent GetLastShooter(){
		return playEvents.FindLast ((PlayEventModel ev) => {
			return ev.type == PlayEventType.playerShot;
		}) as PlayerShotBallPlayEvent;
	}

	bool idle;
}
