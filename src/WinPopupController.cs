/*
 * Runs the win popup shown after a level: OnShow disables play, stores the outcome and whether the
 * level was just won, then chains a drop-in, win sound, score count-up, the three stars in turn
 * and the sunbursts before opening the leaderboard. The next, close and retry buttons each pass
 * through an exit tween or transition and Ads.TryShowLevelExitBreaking before hiding the popup and
 * moving to the map or the mission popup. OnHide plays the exit tween, resolves its promise, runs
 * any pending onJustWon action and turns play back on. LevelController.devMode skips the ads and
 * reloads level files directly.
 */
using UnityEngine;
using UnityEngine.UI;
using Fabric.Answers;

public class WinPopupController : Popup
{
	public Button next;
	public Button close;
	public Button retry;
	public GameObject sunburst1;
	public GameObject sunburst2;
	public GameObject star1;
	public GameObject star2;
	public GameObject star3;
	public GameObject content;
	public GameObject overlay;
	public AudioClip winSound;
	public AudioClip star1Sound;
	public AudioClip star2Sound;
	public AudioClip star3Sound;
	public AudioClip crowdSound;
	public Text scoreText;

	private ShineController shine1;
	private ShineController shine2;
	private ShineController shine3;
	private LevelOutcomeModel outcome;
	private bool justWon;
	/// <summary>
	/// Deferred action run by OnHide after the exit tween; NextLevel sets it to open the map after
	/// a fresh win and clears it otherwise.
	/// </summary>
	public System.Action onJustWon;

	/// <summary>
	/// Scales star and sunburst durations and delays, so values above 1 slow them, e.g. 2 makes
	/// each star tween last 1 s.
	/// </summary>
	public float animSpeed = 1f;

	private static Color lit = new Color(1, 1, 1, 1);
	/// <summary>
	/// Half grey at half alpha, for unearned stars and resets; dark is fully transparent.
	/// </summary>
	private static Color unlit = new Color(.5f, .5f, .5f, .5f);
	private static Color dark = new Color(0, 0, 0, 0);

	void Start()
	{
		scoreText.text = string.Empty;

		next.onClick.AddListener(NextLevel);
		close.onClick.AddListener(Close);
		retry.onClick.AddListener(RetryLevel);

		// hook up shines if they exist
		shine1 = star1.GetComponentInChildren<ShineController>();
		shine2 = star2.GetComponentInChildren<ShineController>();
		shine3 = star3.GetComponentInChildren<ShineController>();
	}

	void ShinesOff()
	{
		if (shine1 != null) shine1.ShineOff();
		if (shine2 != null) shine2.ShineOff();
		if (shine3 != null) shine3.ShineOff();
	}

	void NextLevel()
	{
		// Set before branching, so in every path the map's autoNext follows whether this win was
		// new.
		MapLevelController.autoNext = this.justWon;

		if (LevelController.devMode)
		{
			onJustWon = null;
			Nav.HidePopup(Popups.WIN); // hide


			// increment level file #
			LevelController.i.levelDefinition.number++;
			// Loads the file for the incremented number and reinitialises the level without the
			// map or ads.
			LevelController.i.LoadLevelFromFile();
			LevelController.i.Init();
		}
		else if(justWon) 
		{
			TransitionController.Show().Done(() =>
			{
				// Stored rather than called, so the map opens only after OnHide finishes the exit
				// tween.
				onJustWon = () => {
					Nav.GoMap("win_next");
				};

				// All three callbacks do the same thing, so the ad attempt's result does not
				// change where the player goes.
				Ads.TryShowLevelExitBreaking(() =>
					{
						Nav.HidePopup(Popups.WIN);
		
				}, () =>
					{
						Nav.HidePopup(Popups.WIN);
		
				}, () =>
					{
						Nav.HidePopup(Popups.WIN);
		
				});
			});
		}
		else
		{
			onJustWon = null;

			// The next level is loaded before the ad, so it is ready when the mission popup
			// appears.
			CurrentLevelCtxHolder.Ctx.LoadNextLevel();

			Ads.TryShowLevelExitBreaking(() =>
				{
					Nav.HidePopup(Popups.WIN);
					Nav.ShowPopup(Popups.MISSION);

				}, () =>
				{
					Nav.HidePopup(Popups.WIN);
					Nav.ShowPopup(Popups.MISSION);

				}, () =>
				{
					Nav.HidePopup(Popups.WIN);
					Nav.ShowPopup(Popups.MISSION);

				});
		}
	}


	void Close()
	{
		TransitionController.Show().Done(() => {
			TweenExit(() => 
				{
					Ads.TryShowLevelExitBreaking(() =>
					{
						Nav.HidePopup(Popups.WIN);
						Nav.GoMap("win_close");

					}, () =>
					{
						Nav.HidePopup(Popups.WIN);
						Nav.GoMap("win_close");

					}, () =>
					{
						Nav.HidePopup(Popups.WIN);
						Nav.GoMap("win_close");

					});
				});
			});
	}

	void RetryLevel()
	{
		LevelController.isRetry = true;

		// Tracked before the exit tween and reload, so the event records the stats of the round
		// just won.
		Coola.TrackEvent(new RetryLevelEvent(CurrentLevelModel.i));

		TweenExit(() => 
			{
				if (LevelController.devMode)
				{
					Nav.HidePopup(Popups.WIN);
					LevelController.i.LoadLevelFromFile();
					LevelController.i.Init();
				}
				else {
					Ads.TryShowLevelExitBreaking(() =>
					{
						Nav.HidePopup(Popups.WIN);
						Nav.ShowPopup(Popups.MISSION);

					}, () =>
					{
						Nav.HidePopup(Popups.WIN);
						Nav.ShowPopup(Popups.MISSION);

					}, () =>
					{
						Nav.HidePopup(Popups.WIN);
						Nav.ShowPopup(Popups.MISSION);

					});
				}
			});
	}

	public override RSG.Promise OnHide()
	{
		var p = new RSG.Promise();
		TweenExit (() =>
			{
				// The promise is resolved before onJustWon runs, so the hide completes before any
				// map navigation starts.
				p.Resolve();
				if(onJustWon != null) {
					onJustWon(); // after exit animation
				}
				CurrentLevelModel.i.PlayEnabled = true;
			});
		return p;
	}

	// delayed show - do all the animations etc
	public override RSG.Promise OnShow()
	{
		CurrentLevelModel.i.PlayEnabled = false;
		var p = new RSG.Promise();
		// Read once here; NextLevel and autoNext use this copy.
		justWon = CurrentLevelModel.i.justWon;

		var nt = next.GetComponentInChildren<Text>();
		nt.text = Mgl.I18n.Instance.__("next");

		outcome = CurrentLevelModel.i.level.levelOutcome;
		TweenEnter(() =>
			{
				p.Resolve();
			});
		return p;
	}

	/// <summary>
	/// The caller's action runs before any tween, so OnShow's promise resolves at once rather than
	/// after the animation.
	/// </summary>
	void TweenEnter(System.Action action)
	{
		// Enter prep
		action();

		// drop in
		DropIn ().setOnComplete (() => {

			AudioCenter.AudioSource.PlayOneShot(winSound);

			// A zero-delay call defers the score and stars to a later tween update instead of
			// running inside this completion handler.
			LeanTween.delayedCall (0f, () => {
			
				ShowScore();

				// Each step starts only when the previous tween completes, so stars appear one
				// after another, lit or unlit by outcome.
				ShowStar1 ().setOnComplete (() => { // star 1
					ShowStar2 ().setOnComplete (() => { // star 2
						ShowStar3 ().setOnComplete (() => { // star 3
							ShowSunbursts().setOnComplete(() => {  

								// display leaderboard
								Nav.ShowPopup(Popups.LEADERBOARD, false, true);
							});
						});
					});
				});
			});
		});			
	}

	LTDescr DropIn()
	{
		return PopupController.DropIn (content, overlay);
	}

	LTDescr ShowSunbursts()
	{
		// Both sunbursts fade in together after a 0.5 × animSpeed delay and the second tween is
		// returned for the chain; without sunburst1 a zero-delay call keeps the chain going.
		if(sunburst1 != null) {
			LeanTween.color (sunburst1.transform as RectTransform, lit, 0.5f).setDelay (0.5f * animSpeed);
			return LeanTween.color (sunburst2.transform as RectTransform, lit, 0.5f).setDelay (0.5f * animSpeed);
		}
		return LeanTween.delayedCall (0f, () => { });
	}

	LTDescr ShowScore()
	{
		// Counts up from half to full points over 1 s, e.g. 501 points runs from 250 to 501.
		return LeanTween.value(scoreText.gameObject, (val) => { scoreText.text = ((int)val).ToString(); }, (int)(CurrentLevelModel.i.level.levelOutcome.points*0.5f), CurrentLevelModel.i.level.levelOutcome.points, 1f).setEase(LeanTweenType.easeInOutQuad);
	}


	LTDescr ShowStar1()
	{
		// The sound and shine need a shine object; the star colour still animates without one.
		if(outcome.star1Lit) {
			if(shine1 != null) {
				AudioCenter.AudioSource.PlayOneShot(star1Sound, 2f);
				shine1.ShineOn();
			}
		}
		if(star1 != null) {
			return LeanTween.color (star1.transform as RectTransform, outcome.star1Lit?lit:unlit, 0.5f*animSpeed);
		}
		// Returned when the star is absent so the caller's setOnComplete still fires.
		return LeanTween.delayedCall (0f, () => { } );
	}

	LTDescr ShowStar2()
	{
		if(outcome.star2Lit) {
			if(shine2 != null) {
				AudioCenter.AudioSource.PlayOneShot(star2Sound, 2f);
				shine2.ShineOn();
			}
		}
		if(star2 != null) {
			return LeanTween.color (star2.transform as RectTransform, outcome.star2Lit?lit:unlit, 0.5f*animSpeed);
		}
		return LeanTween.delayedCall (0f, () => { } );
	}

	LTDescr ShowStar3()
	{
		if(outcome.star3Lit) {
			if(shine3 != null) {
				AudioCenter.AudioSource.PlayOneShot(star3Sound, 2f);
				shine3.ShineOn();
			}
		}
		if(star3 != null) {
			return LeanTween.color (star3.transform as RectTransform, outcome.star3Lit?lit:unlit, 0.5f*animSpeed);
		}
		return LeanTween.delayedCall (0f, () => { } );
	}

	LTDescr BounceOut ()
	{
		return PopupController.BounceOut(content, overlay);
	}

	LTDescr TweenExit(System.Action action)
	{
		// The leaderboard opened at the end of TweenEnter is hidden first.
		Nav.HidePopup (Popups.LEADERBOARD);

		return BounceOut().setOnComplete (() => {
			HideStuff ().setOnComplete (action);
		});
	}

	LTDescr HideStuff()
	{
		// Zero-duration tweens reset at once; only star1's 0.1 s tween is returned, so the action
		// runs after it.
		LeanTween.color (sunburst1.transform as RectTransform, dark, 0f);
		LeanTween.color (sunburst2.transform as RectTransform, dark, 0f);
		LeanTween.color (star2.transform as RectTransform, unlit, 0f);
		LeanTween.color (star3.transform as RectTransform, unlit, 0f);
		ShinesOff ();
		return LeanTween.color (star1.transform as RectTransform, unlit, 0.1f);
	}
}
