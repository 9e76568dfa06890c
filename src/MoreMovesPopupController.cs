/*
 * Offers extra moves when a level runs out, for chips, for a rewarded video, or the player gives
 * up. Chip buys go through the server; on failure or too few chips they open the shop, whose hide
 * handlers either retry the buy or reopen this popup. Each purchase path ends in ProcessBuy.
 * ProcessBuy ends the play session, applies the moves, rebinds the level context, calls buyAction
 * and starts a new session. Start stores the instance in i for the static video handler.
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

public class MoreMovesPopupController : Popup {
  /// <summary>
  /// Set in Start; the static WatchVideo reaches the button through it.
  /// </summary>
  public static MoreMovesPopupController i;
  public Button buyMoves;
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
  /// extender count is on and an ad is ready, or whenever GlobalConfig.ads is set. From the third
  /// extender on, only GlobalConfig.ads applies.
  /// </summary>
  private bool ShowAd() {
    return 
      ((CurrentLevelModel.i.extendersUsed == 0 && UserModel.i.gameState.monetization.ext1Incent) ||
      (CurrentLevelModel.i.extendersUsed == 1 && UserModel.i.gameState.monetization.ext2Incent)) && Ads.IsReady(new BuyMovesVideo()) || 
      GlobalConfig.ads;
  }

  void Start() {
    i = this;
    buyMoves.onClick.AddListener(BuyMoves);
    giveUp.onClick.AddListener(GiveUp);

    if (ShowAd()) {
      watchVideo.gameObject.SetActive(true);
      watchVideo.onClick.AddListener(WatchVideo);
      Ads.Offer(new BuyMovesVideo());
    }
    else {
      watchVideo.gameObject.SetActive(false);
    }
  }

  static void WatchVideo() {
    i.watchVideo.interactable = false;
    Ads.Show(
      new BuyMovesVideo(),
      () => { 
          Coola.TrackEvent(new ExtenderOutcomeEvent("moves", "video"));
        ProcessBuy(CurrentLevelModel.i.level.nextMoreMoves.movesIncent);
      },
      () => { });
  }

  private static void ProcessBuy(int moves) {
    // Moves are added to what is left, so the next extender count and cost come from the level's
    // nextMoreMoves after BoughtMoves.
    CurrentLevelModel.i.movesLeft += moves;
    Nav.HidePopup(Popups.MORE_MOVES);
    CurrentLevelModel.i.EndPlay(Time.time); Coola.TrackEvent(new EndPlayEvent());
    CurrentLevelModel.i.level.BoughtMoves();
    CurrentLevelCtxHolder.Rebind();
    if (buyAction != null) {
      buyAction();
    }
    // Incremented after buyAction, so buyAction still sees the old count; the next ShowAd check
    // uses the new one.
    CurrentLevelModel.i.extendersUsed++;
    CurrentLevelModel.i.StartPlay(Time.time); Coola.TrackEvent(new StartPlayEvent());
  }

  private static void DoBuy() {
    int moves = CurrentLevelModel.i.level.nextMoreMoves.moves;
    int cost = (int)CurrentLevelModel.i.level.nextMoreMoves.cost;
    // The chip check is local; a server rejection also falls into OutOfChips.
    if (UserModel.i.gameState.chips >= cost) {
      GameConnect.BuyExtender(
        "moves", 
        CurrentLevelModel.i.level.nextMoreMovesIdx)
        .Done(li => {
          Coola.TrackEvent(new VirtualPurchaseEvent(VirtualItem.moves, moves, cost));
          Coola.TrackEvent(new ExtenderOutcomeEvent("moves", "chips"));
          ProcessBuy(moves);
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
    Nav.HidePopup(Popups.MORE_MOVES);
    ShopPopupController.currentlyBuying = VirtualItem.moves;
    ShopPopupController.minChipsPack = chips;
    Nav
      .ShowPopup(Popups.SHOP, false)
      .SetOneTimeOnHide(() => { 
        DoBuy();
      }, () => { 
        Nav.ShowPopup(Popups.MORE_MOVES);
      });
  }

  void BuyMoves() {
    // Disabled so a second tap can't start another purchase.
    i.buyMoves.interactable = false;
    DoBuy();
    AudioCenter.PlayBgSound(crowdSound);
  }

  void GiveUp() {
    Coola.TrackEvent(new ExtenderOutcomeEvent("moves", "give_up"));
    Nav.HidePopup(Popups.MORE_MOVES);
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
