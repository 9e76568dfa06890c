/*
 * Celebrates a newly unlocked player: queuePlayer stores and binds the model, and ShowUnlock opens
 * the popup only when a player is queued. OnShow plays the sound, floats the image to the team
 * indicator after two seconds and then hides itself. isOpenPromise stays pending from show until
 * the exit tween ends, which is also when the queued player is cleared.
 */
using com.melremex.helpers;
using Mgl;
using Mgl.Core;
using UnityEngine;
using RSG;

public class PlayerUnlockedPopupController : Popup 
{
	public static bool isOpen = false;
	public GameObject playerImage;
	public GameObject banner;
	public GameObject content;


	public AudioClip winSound;

	public static Promise isOpenPromise;

	static private PlayerModel player;

	static public bool playerQueued
	{
		get
		{
			return player != null;
		}
	}

	static public void queuePlayer(PlayerModel qplayer)
	{
		player = qplayer;
		qplayer.Init ();
		UnlockedPlayerCtxHolder.Ctx.Bind (qplayer);
	}

	static public void ShowUnlock()
	{
		if (player != null)
		{
			Nav.ShowPopup(Popups.PLAYER_UNLOCKED);
		}
	}

	static PlayerUnlockedPopupController()
	{
		// Starts resolved so anything waiting before the first unlock proceeds at once.
		isOpenPromise = new Promise ();
		isOpenPromise.Resolve ();
	}

	void Start()
	{
	}

	public override Promise OnHide()
	{
		var p = new Promise ();
		TweenExit ().setOnComplete (() => {
			p.Resolve ();
		
			isOpen = false;
			player = null;
			isOpenPromise.Resolve ();
		});
		return p;
	}

	public override Promise OnShow()
	{
		isOpen = true;
		isOpenPromise = new Promise ();
		CurrentLevelModel.i.PlayEnabled = false;
		CurrentLevelModel.i.playEnabledPromise = new Promise ();
		var p = new Promise ();
		TweenEnter ().setOnComplete (() => {
			AudioCenter.AudioSource.PlayOneShot (winSound);

			LeanTween.delayedCall (2f, () => {
				TeamIndicController.FloatToMe (playerImage).setOnComplete (()=>{

					// Raises a zero count to 1 and leaves higher counts alone.
					if (UserModel.i.gameState.teamNotifications == 0)
					{
						UserModel.i.gameState.teamNotifications = 1;
					}

					// True only on the first unlock, since the seen flag is set right after.
					StateCtxHolder.Ctx.ShowTeamButtonTutorial = !UserModel.seenTeamButtonTutorial;
					UserModel.seenTeamButtonTutorial = true;
					UserCtxHolder.Rebind();

					Nav.HidePopup (Popups.PLAYER_UNLOCKED);
				});
			});
		});
		return p;
	}
	
	LTDescr TweenEnter()
	{
		return DropIn();
	}
	
	LTDescr DropIn()
	{
		return PopupController.DropIn(content, null);
	}
	
	LTDescr TweenExit()
	{
		return BounceOut();
	}
	
	LTDescr BounceOut()
	{
		return PopupController.BounceOut(content, null);
	}
}
