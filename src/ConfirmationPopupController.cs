/*
 * Shows a generic yes/no popup whose four texts and two callbacks come from the static
 * confirmParams. A caller must set confirmParams before the popup starts, because Start reads it
 * once to wire the buttons and fill the texts. Either button, or Escape for cancel, asks Nav to
 * hide the popup and then runs the matching callback if one was given. OnShow disables play and
 * resolves when the drop-in tween ends. OnHide resolves after the bounce-out and only then
 * re-enables play.
 */
using System;
using Mgl;
using RSG;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class ConfirmationPopupController : Popup
{
  public Button cancel;
  public Button confirm;
  public GameObject content;
  public GameObject overlay;
  public Text titleTxt;
  public Text subtitleTxt;
  public Text cancelTxt;
  public Text confirmTxt;
  
  public static ConfirmParams confirmParams;
  public float animSpeed = 1;
  
  // Use this for initialization
  void Start ()
  {
    cancel.onClick.AddListener(Cancel);
    confirm.onClick.AddListener(Confirm);
    SetTexts();
  }

  void SetTexts() {
    // Each key goes through I18n, so confirmParams holds translation keys rather than display
    // text.
    titleTxt.text = I18n.Instance.__(confirmParams.titleKey);
    subtitleTxt.text = I18n.Instance.__(confirmParams.subtitleKey);
    cancelTxt.text = I18n.Instance.__(confirmParams.cancelKey);
    confirmTxt.text = I18n.Instance.__(confirmParams.confirmKey);
  }
  
  void ExitLevel() {
    Ads.TryShowLevelExitBreaking(
      () => { Nav.GoMap("abort_level"); },
      () => { Nav.GoMap("abort_level"); },
      () => { Nav.GoMap("abort_level"); }
    );
  }

  // Update is called once per frame
  void Update ()
  {
    if (Input.GetKeyDown(KeyCode.Escape))
    {
      Cancel();
    }
  }

  void Cancel()
  {
    // The hide request is made before the callback runs, so a callback that opens another popup
    // runs after this one has been asked to leave.
    Nav.HidePopup(Popups.CONFIRMATION);
    if (confirmParams.cancelAction != null)
    {
      confirmParams.cancelAction();
    }
  }

  void Confirm()
  {
    Nav.HidePopup(Popups.CONFIRMATION);
    if (confirmParams.confirmAction != null)
    {
      confirmParams.confirmAction();
    }
  }

  public override Promise OnHide()
  {
    Promise result = new Promise();
    
    TweenExit(() => {
      result.Resolve();
      CurrentLevelModel.i.PlayEnabled = true;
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
    DropIn().setOnComplete(action);
  }
  
  LTDescr DropIn() {
    return PopupController.DropIn(content, overlay);
  }

  void TweenExit(Action action)
  {
    BounceOut().setOnComplete(action);
  }
  
  LTDescr BounceOut() {
    return PopupController.BounceOut(content, overlay);
  }
}
