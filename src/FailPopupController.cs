/*
 * Runs the level-failed popup. On show it disables play and chains an entrance: reset, drop-in,
 * stamp with sound, shake, the full-energy icon fading into the empty one, then the retry control,
 * and only then resolves the promise. Retry reloads the level when lives remain and otherwise goes
 * to the map. Close tries an ad and goes to the map whichever ad callback runs. Both wait for the
 * transition screen first.
 */
using System;
using Mgl;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using RSG;


public class FailPopupController : Popup
{
  static Color lit = new Color(1, 1, 1, 1);
  /// <summary>
  /// Fully transparent, so the stamp stays hidden until ShowStamp sets it to lit.
  /// </summary>
  static Color dark = new Color(0, 0, 0, 0);
  
  public Button retry;
  public Button close;
  public GameObject content;
  public GameObject stamp;
  public GameObject failText;
  public GameObject failDesc;
  public GameObject fullEnergy;
  public GameObject noEnergy;
  public GameObject retryObj;
  public GameObject overlay;
  public AudioClip stampSound;
  public float animSpeed = 1;

  // Use this for initialization
  void Start ()
  {
    retry.onClick.AddListener(RetryLevel);
    close.onClick.AddListener(Close);
  }

  /// <summary>
  /// Stops tweens on the stamp, full-energy icon, text and panel before the popup is left.
  /// </summary>
  void CancelTweens() {
    LeanTween.cancel(stamp);
    LeanTween.cancel(fullEnergy);
    LeanTween.cancel(failText);
    LeanTween.cancel(content);
  }
  
  void RetryLevel() {
    // With no lives left the player is sent to the map instead of retrying.
    if(UserModel.i.gameState.currentLives > 0) {
      TransitionController.Show().Done(() => {
        Coola.TrackEvent(new RetryLevelEvent(CurrentLevelModel.i));
        CancelTweens();
        Nav.HidePopup(Popups.FAIL);
        // Marks the coming load as a retry for LevelController, set before LoadLevel and GoLevel
        // run.
        LevelController.isRetry = true;
        CurrentLevelCtxHolder.Ctx.LoadLevel(CurrentLevelModel.i.levelNumber);
        Nav.GoLevel("fail_retry");
      });
    } else {
      TransitionController.Show().Done(() => {
        CancelTweens();
        Nav.GoMap("fail_no_lives");
      });
    }
  }
  
  void Close() {
    TransitionController.Show().Done(() => {
      CancelTweens();
      Ads.TryShowLevelExitBreaking(
        () => {
          Nav.HidePopup(Popups.FAIL);
          Nav.GoMap("fail_close");
        },
        () => {
          Nav.HidePopup(Popups.FAIL);
          Nav.GoMap("fail_close");
        },
        () => {
          Nav.HidePopup(Popups.FAIL);
          Nav.GoMap("fail_close");
        }
      );
    });
  }

  public override Promise OnHide()
  {
    Promise result = new Promise();
    
    TweenExit(() => {
      result.Resolve();
    });
    
    return result;
  }
  
  public override Promise OnShow()
  {
    CurrentLevelModel.i.PlayEnabled = false;
    Promise result = new Promise();

    TweenEnter(() => {
      result.Resolve();
    });

    return result;
  }
  
  void TweenEnter(Action action)
  {
    try {
      // Each step starts only when the previous tween completes, and ResetTweens runs first so a
      // reused popup starts hidden.
      ResetTweens().setOnComplete(() => {
        DropIn().setOnComplete(() => {
          ShowStamp().setOnComplete(() => {
            Shake().setOnComplete(() => {
              EnergyOff().setOnComplete(() => {
                ShowRetry().setOnComplete(action);
              });
            });
          });
        });
      });
    } catch(Exception e) {
      Debug.LogError(e);
    }
  }

  LTDescr DropIn() {
    return PopupController.DropIn(content, overlay);
  }
  
  LTDescr ShowStamp() {
    // Timings scale with animSpeed: at 1, the sound fires at 0.7 s and the stamp, full-energy icon
    // and text appear at 1 s.
    LeanTween.delayedSound(stampSound, Vector3.zero, 1f)
      .setDelay(0.7f * animSpeed);
    LeanTween.color(stamp.transform as RectTransform, lit, 0f)
      .setDelay(1f * animSpeed);
    LeanTween.alpha(fullEnergy.transform as RectTransform, 1, 0f)
      .setDelay(1f * animSpeed);
    return LeanTween.textAlpha(failText.transform as RectTransform, 1f, 0.01f)
      .setDelay(1f * animSpeed);
  }

  LTDescr EnergyOff() {
    if(fullEnergy != null)
    {
      LeanTween.alpha(noEnergy.transform as RectTransform, 1, 0.7f);
      return LeanTween.alpha(fullEnergy.transform as RectTransform, 0, 0.7f);
    }
    // Without a full-energy icon the chain waits a fixed 1.2 s instead of the fades.
    return LeanTween.delayedCall(1.2f, () => { });
  }

  LTDescr ShowRetry() {
    if(retryObj != null) {
      retryObj.SetActive(true);
    }
    return LeanTween.delayedCall(0f, () => {});
  }

  LTDescr Shake() {
    iTween.ShakePosition(content, new Vector3(10, 0, 0), 0.3f);
    // The zero rotation lasts as long as the iTween shake and gives the chain an LTDescr to wait
    // on.
    return LeanTween.rotateZ(content, 0, 0.3f);
  }
  
  void TweenExit(Action action)
  {
    // Resetting after the bounce-out leaves the popup hidden for its next show.
    BounceOut().setOnComplete(() => {
      ResetTweens().setOnComplete(action);
    });
  }

  LTDescr BounceOut() {
    return PopupController.BounceOut(content, overlay);
  }

  LTDescr ResetTweens() {
    LeanTween.alpha(fullEnergy.transform as RectTransform, 0, 0f);
    LeanTween.alpha(noEnergy.transform as RectTransform, 0, 0f);
    LeanTween.textAlpha(failText.transform as RectTransform, 0, 0.01f);
    LeanTween.rotateZ(content, 0, 0.1f);
    return LeanTween.color(stamp.transform as RectTransform, dark, 0f);
  }
}
