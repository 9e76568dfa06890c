/*
 * Language popup that keeps its latest instance in the static i and reports whether it is open in
 * the static isOpen. Closing by button or Escape hides it and reopens settings. OnShow resolves
 * when the drop-in ends.
 */
using System;
using Mgl.Api;
using RSG;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class LanguagePopupController : Popup
{
  public Button close;
  public GameObject content;
  public GameObject overlay;
  public GameObject flagsHolder;
  public static LanguagePopupController i;
  public static bool isOpen = false;
  public Action localeSelected;
  
  // Use this for initialization
  void Start ()
  {
    i = this;
    close.onClick.AddListener(Close);
  }

  // Update is called once per frame
  void Update ()
  {
    if (Input.GetKeyDown(KeyCode.Escape))
    {
      Close();
    }
  }

  void Close()
  {
    Nav.HidePopup(Popups.LANGUAGE);
    Nav.ShowPopup(Popups.SETTINGS);
  }

  public override Promise OnHide()
  {
    isOpen = false;
    Promise result = new Promise();
    
    TweenExit(() => {
      result.Resolve();
      // Every hide, including a close that reopens settings, ends by navigating to the map once
      // the exit tween finishes.
      Nav.GoMap("language-changed");
    });
    
    return result;
  }
  
  public override Promise OnShow()
  {
    isOpen = true;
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
