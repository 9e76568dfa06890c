/*
 * Offers extra time when a level's timer runs out, for chips, for a rewarded video, or the player
 * gives up. Chip buys go through the server and fall back to the shop, whose hide handlers retry
 * the buy or reopen this popup. ProcessBuy sets timeGiven rather than adding to it, resets the
 * level result to NONE and restarts the timer from the current time. Start stores the instance in
 * i for the static video handler.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Xml.Serialization;
using Slash.Unity.DataBind.Core.Presentation;
using RSG;
using System;
using UnityEngine.Purchasing.Security;
using UnityEngine.Purchasing;
using Stores;

public class MoreTimePopupController : Popup {
  public static MoreTimePopupController i;
  public Button buy;
  public Button watchVideo;
  public Button giveUp;

  public GameObject content;
  public GameObject overlay;
  public AudioClip crowdSound;

  public float animSpeed = 1;

  public static Action buyAction;
  public static Action giveUpAction;

  /// <summary>
  /// &amp;&amp; binds tighter than ||. The video shows when the incentive flag for the current
  /// extender count is on and an ad is ready, or whenever GlobalConfig.ads is set; from the third
  /// extender on, only GlobalConfig.ads applies.
  /// </summary>
  private bool ShowAd() {
    return 
      ((CurrentLevelModel.i.extendersUsed == 0 && UserModel.i.gameState.monetization.ext1Incent) ||
      (CurrentLevelModel.i.extendersUsed == 1 && UserModel.i.gameState.monetization.ext2Incent)) && Ads.IsReady(new BuyTimeVideo()) || 
      GlobalConfig.ads;
  }

  void Start() {
    i = this;
    buy.onClick.AddListener(Buy);

    if (ShowAd()) {
      watchVideo.gameObject.SetActive(true);
      watchVideo.onClick.AddListener(WatchVideo);
      Ads.Offer(new BuyTimeVideo());
    }
    else {
      watchVideo.gameObject.SetActive(false);
    }

    giveUp.onClick.AddListener(GiveUp);
  }

  static void WatchVideo() {
    i.watchVideo.interactable = false;
    Ads.Show(
      new BuyTimeVideo(),
      () => { 
          Coola.TrackEvent(new ExtenderOutcomeEvent("time", "video"));
        ProcessBuy(CurrentLevelModel.i.level.nextMoreTime.timeIncent);
      },
      () => { });
  }

  private static void ProcessBuy(float time) {
    // The bought or video amount replaces timeGiven instead of adding to it.
    CurrentLevelModel.i.timeGiven = time;
    Nav.HidePopup(Popups.MORE_TIME);
    CurrentLevelModel.i.EndPlay(Time.time); Coola.TrackEvent(new EndPlayEvent());
    // The result goes back to NONE before play restarts.
    CurrentLevelModel.i.result = LevelResult.NONE;
    CurrentLevelModel.i.level.BoughtTime();
    CurrentLevelCtxHolder.Rebind();
    if (buyAction != null) {
      buyAction();
    }
    // Incremented after buyAction, so buyAction still sees the old count; the next ShowAd check
    // uses the new one.
    CurrentLevelModel.i.extendersUsed++;
    CurrentLevelModel.i.StartPlay(Time.time); Coola.TrackEvent(new StartPlayEvent());
    // The timer restarts from the current time, after StartPlay.
    CurrentLevelModel.i.timerStartTime = Time.time;
  }

  private static void DoBuy() {
    float time = CurrentLevelModel.i.level.nextMoreTime.time;
    int cost = (int) CurrentLevelModel.i.level.nextMoreTime.cost;
    // The chip check is local; a server rejection also falls into OutOfChips.
    if (UserModel.i.gameState.chips >= cost) {
      GameConnect.BuyExtender(
        "time",
        CurrentLevelModel.i.level.nextMoreTimeIdx)
        .Done(li => { 
          Coola.TrackEvent(new VirtualPurchaseEvent(VirtualItem.time, time, cost));
          Coola.TrackEvent(new ExtenderOutcomeEvent("time", "chips"));
          ProcessBuy(time);
        },
          ex => {
            OutOfChips(cost);
          });
    }
    else {
      OutOfChips(cost);
    }
  }

  private static void OutOfChips(int chips) {
    ShopPopupController.OutOfChipsTitle();
    Nav.HidePopup(Popups.MORE_TIME);
    ShopPopupController.currentlyBuying = VirtualItem.time;
    ShopPopupController.minChipsPack = chips;
    Nav
      .ShowPopup(Popups.SHOP)
      .SetOneTimeOnHide(() => { 
        DoBuy();
      }, () => { 
        Nav.ShowPopup(Popups.MORE_TIME);
      });
  }

  void Buy() {
    // Disabled so a second tap can't start another purchase.
    i.buy.interactable = false;
    DoBuy();
    AudioCenter.PlayBgSound(crowdSound);
  }

  void GiveUp() {
    Coola.TrackEvent(new ExtenderOutcomeEvent("time", "give_up"));
    // The inherited handler is dropped only on giving up, not on the buy paths.
    oneTimeOnPerformed = null;
    Nav.HidePopup(Popups.MORE_TIME);
    if (giveUpAction != null) {
      giveUpAction();
    }
  }

  public override Promise OnHide() {
    Promise res = new Promise();
    TweenExit(() => {
      res.Resolve();
      // Play is re-enabled only after the exit tween completes, pairing with the disable in
      // OnShow.
      CurrentLevelModel.i.PlayEnabled = true;
    });
    return res;
  }

  public override Promise OnShow() {
    CurrentLevelModel.i.PlayEnabled = false;
    AudioCenter.StopBgSound();
    Promise res = new Promise();
    TweenEnter(() => {
      res.Resolve();
    });
    return res;
  }

  private void TweenEnter(Action action) {
    DropIn().setOnComplete(action);
  }

  private LTDescr DropIn() {
    return PopupController.DropIn(content, overlay);
  }

  private void TweenExit(Action action) {
    BounceOut().setOnComplete(action);
  }

  private LTDescr BounceOut() {
    return PopupController.BounceOut(content, overlay);
  }
}
