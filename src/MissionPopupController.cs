/*
 * Shows the mission popup before a level. Start fetches the level from the server, stores and
 * binds it, then resolves levelLoaded. Ok and Close each choose what onClose does, and OnHide runs
 * it after the exit tween. OnShow blocks play, drops the popup in, then opens the leaderboard and
 * tries an ad.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Slash.Unity.DataBind.Core.Presentation;
using RSG;

public class MissionPopupController : Popup
{
  public static bool isOpen = false;
  public Button ok;
  public Button close;

  public GameObject content;
  public GameObject overlay;

  public AudioClip pushButton;

  public float animSpeed = 1;

  /// <summary>
  /// Created in Start; Ok chains on it, so pressing OK before the fetch returns just waits.
  /// </summary>
  public Promise levelLoaded;

  /// <summary>
  /// Set by Ok or Close before hiding; OnHide calls it once the exit tween ends.
  /// </summary>
  private Action onClose;

  void Start() {
    levelLoaded = new Promise();
    ok.onClick.AddListener(Ok);
    close.onClick.AddListener(Close);

    GameConnect.GetLevel(CurrentLevelModel.i.levelNumber).Done(lvl => {
      lvl.Init();
      LevelsList.i.Add(lvl);
      CurrentLevelCtxHolder.Ctx.Bind(lvl);
      levelLoaded.Resolve();
    });
  }

  private void Ok() {
    // Waits for TransitionController.Show and for the level fetch before hiding and moving on to
    // the level.
    TransitionController.Show().Done(() => {
      levelLoaded.Done(() => {
          onClose = () => Nav.GoLevel("mission_close");
          Nav.HidePopup(Popups.MISSION);
          AudioCenter.AudioSource.PlayOneShot(pushButton);
          AudioCenter.StopBgSound();
        });
    });
  }

  void Update() {
    if (Input.GetKeyDown(KeyCode.Escape)) {
      Close();
    }
  }

  private void Close() {
    onClose = () => Nav.GoMap("mission_close");
    LevelController.isRetry = false;
    Nav.HidePopup(Popups.MISSION);
    AudioCenter.AudioSource.PlayOneShot(pushButton);
  }

  public override Promise OnHide() {
    Promise res = new Promise();
    TweenExit()
      .setOnComplete(() => {
        if (onClose != null) {
          onClose();
        }
        res.Resolve();
        // isOpen stays true until the exit tween ends, so MapController ignores Escape during it.
        isOpen = false;
      });
    return res;
  }

  public override Promise OnShow() {
    isOpen = true;

    CurrentLevelModel.i.PlayEnabled = false;
    CurrentLevelModel.i.playEnabledPromise = new Promise();

    Promise res = new Promise();
    TweenEnter()
      .setOnComplete(() => {
        res.Resolve();
        Nav.ShowPopup(Popups.LEADERBOARD, false, true);
        Ads.TryShowLevelEntryBreaking(() => { }, () => {}, () => {});
      });
    return res;
  }

  private LTDescr TweenEnter() {
    return DropIn();
  }

  private LTDescr DropIn() {
    return PopupController.DropIn(content, overlay);
  }

  private LTDescr TweenExit() {
    // The leaderboard opened in OnShow is hidden as the exit starts.
    Nav.HidePopup(Popups.LEADERBOARD);
    return BounceOut();
  }

  private LTDescr BounceOut() {
    return PopupController.BounceOut(content, overlay);
  }
}
