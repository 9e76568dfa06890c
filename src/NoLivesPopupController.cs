/*
 * Shows the out-of-lives popup: it counts down to the next life, polls the server once the count
 * reaches zero, and offers a chip refill or, when ads allow, a video worth one life. OnShow
 * reloads the user through InitTime before dropping the panel in. Both purchase paths end in
 * ProcessBuy, which writes the new count into UserModel and hides the popup. A chip shortfall
 * opens the shop and retries the purchase when the shop reports success.
 */
using Mgl;
using Purchasing;
using RSG;
using System;
using UnityEngine;
using UnityEngine.UI;

public class NoLivesPopupController : Popup
{
	public static bool isOpen = false;
	public float animSpeed = 1f;
	public Button refill;
	public Button watchVideo;
	public Button close;

	public Text timeToNextLife;

	public GameObject content;
	public GameObject overlay;
	public GameObject fullEnergy;

	float lastLifeCheck;
	bool checkLife;
	bool checkingLife;

	bool ShowAd() 
	{
		// The video option shows when the monetization flag is on and a video is ready, or
		// whenever GlobalConfig.ads is set.
		return (UserModel.i.gameState.monetization.livesIncent && Ads.IsReady(new BuyEnergyVideo())) || GlobalConfig.ads;
	}

	void Start()
	{
		refill.onClick.AddListener(Refill);
		if (ShowAd())
		{
			watchVideo.gameObject.SetActive (true);
			watchVideo.onClick.AddListener (WatchVideo);
			Ads.Offer (new BuyEnergyVideo());
		} 
		else 
		{
			watchVideo.gameObject.SetActive (false);
		}

		close.onClick.AddListener(Close);

		// start wait for life to be available
		lastLifeCheck = Time.time;
		checkLife = true;
		LeanTween.alpha(fullEnergy.transform as RectTransform, 0f, 1.5f).setLoopPingPong ().setEase (LeanTweenType.easeInOutCubic);
	}

	void WatchVideo() 
	{
		Ads.Show(new BuyEnergyVideo(), () => {
			// A watched video refills one life; a failed refill just closes the popup.
			UserConnect.RefillLives(1).Done(userModel => ProcessBuy(1, userModel), e => Close());
		}, () => {
			Close();
		});
	}

	static void ProcessBuy(int lives, UserModel u) 
	{
		// Assigns rather than adds: a video sets lives to 1, a chip refill sets them to maxLives.
		UserModel.i.gameState.currentLives = lives;
		UserModel.i.UpdatePowerCells ();
		UserModel.UpdateFullLifePush ();
		UserCtxHolder.Rebind ();
		Nav.HidePopup(Popups.NO_LIVES);
	}

	void InitTime(Action onInit)
	{
		UserConnect.GetUser().Done(u => {
			UserModel.LoadApiData (u);
			UserCtxHolder.Bind (u);
			UserModel.UpdateFullLifePush ();

			if (onInit != null) {
				onInit ();
			}
		});
	}

	void Update()
	{
		if (UserModel.i != null && UserModel.i.gameState != null) {
			var timeBefore = UserModel.i.gameState.secondsToFirstLife;
			var timeStrBefore = UserModel.i.gameState.timeToFirstLife;
			// Formats the value from before this frame's decrement; the rebind below runs only
			// when the formatted text changes.
			UserModel.i.gameState.timeToFirstLife = Utils.MMSS (timeBefore);

			if (timeStrBefore != UserModel.i.gameState.timeToFirstLife) {
				UserCtxHolder.Rebind ();
			}

			if (timeBefore <= 0) {
				// Polls at most once a second after the countdown ends. checkingLife blocks
				// overlapping requests, and a reply with no lives restarts the one-second wait.
				if (!checkingLife && checkLife && Time.time - lastLifeCheck > 1f) {
					checkingLife = true;
					UserConnect.GetUser().Done(u => {
						if (u.gameState.currentLives > 0) {
							checkLife = false;
							UserModel.LoadApiData (u);
							UserCtxHolder.Bind (u);
							UserModel.i.UpdatePowerCells ();
							Nav.HidePopup (Popups.NO_LIVES);
						} else {
							lastLifeCheck = Time.time;
						}
						UserModel.UpdateFullLifePush ();
						checkingLife = false;
					});
				}
			}

			try {
				UserModel.i.gameState.secondsToFirstLife -= Time.deltaTime;
				if (UserModel.i.gameState.secondsToFirstLife < 0) {
					UserModel.i.gameState.secondsToFirstLife = 0;
				}
			} catch (Exception) {
			}
		}
	}

	private static void DoBuy()
	{
		var gs = UserModel.i.gameState;
		UserCtxHolder.Rebind ();

		// For example, 40 chips against a cost of 30 calls the server, while 20 opens the shop; a
		// server failure also opens the shop.
		if (UserModel.i.gameState.chips >= gs.refillLivesCost)
		{
			UserConnect.RefillLives().Done (userModel => {
				Coola.TrackEvent (new VirtualPurchaseEvent(VirtualItem.lives, userModel.gameState.maxLives, gs.refillLivesCost));
				ProcessBuy(userModel.gameState.maxLives, userModel);
			}, e => OutOfChips(gs.refillLivesCost));
		}
		else
		{
			OutOfChips(gs.refillLivesCost);
		}
	}

	static private void OutOfChips(int chips)
	{
		ShopPopupController.OutOfChipsTitle();
		Nav.HidePopup(Popups.NO_LIVES);

		// Success in the shop retries the purchase; cancelling reopens this popup.
		Nav.ShowPopup(Popups.SHOP).SetOneTimeOnHide(() => {
			DoBuy();
		}, () => {
			Nav.ShowPopup(Popups.NO_LIVES);
		});
	}

	void Refill()
	{
		DoBuy ();
	}

	void Close()
	{
		UserModel.UpdateFullLifePush ();
		Nav.HidePopup(Popups.NO_LIVES);
		Nav.GoMap ("no_lives_close");
	}

	public override Promise OnHide()
	{
		// Cleared as soon as hiding starts, before the exit tween ends.
		isOpen = false;
		var p = new Promise ();
		TweenExit (() => {
			p.Resolve ();
		});
		return p;
	}

	public override Promise OnShow()
	{
		isOpen = true;
		var p = new Promise ();
		InitTime (() => {
			TweenEnter(() => {
				p.Resolve ();
			});
		});
		return p;
	}
	
	void TweenEnter(Action action) {
		DropIn().setOnComplete(action);
	}
	
	LTDescr DropIn() {
		return PopupController.DropIn(content, overlay);
	}
	
	void TweenExit(Action action) {
		BounceOut().setOnComplete(action);
	}
	
	LTDescr BounceOut() {
		return PopupController.BounceOut(content, overlay);
	}
}
