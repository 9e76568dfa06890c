/*
 * Drops the no-connection popup in and bounces it out with the shared popup tweens. Each returned
 * promise resolves when its tween completes, so callers can wait for the animation.
 */
using UnityEngine;
using UnityEngine.UI;
using RSG;
using System;

public class NoConnectionPopupController : Popup {
  public GameObject content;
  public GameObject overlay;

  public float animSpeed = 1;

  public override Promise OnHide() {
    Promise res = new Promise();
    TweenExit(() => {
      res.Resolve();
    });
    return res;
  }

  public override Promise OnShow() {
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
