/*
 * Shows the end-user licence text for the player's locale, loaded from a Resources text asset.
 * Closing, by button or Escape, hides it and reopens the settings popup. The static isOpen is true
 * from OnShow until OnHide, and each promise resolves when its tween ends.
 */
using System;
using Mgl.Api;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using RSG;


public class EulaPopupController : Popup
{
  public Button close;
  public GameObject content;
  public GameObject overlay;
  public static bool isOpen = false;
  public Text textObj;
  
  // Use this for initialization
  void Start ()
  {
    close.onClick.AddListener(Close);
    // The path is Locales/eula- followed by the stored locale, e.g. Locales/eula-en for locale en.
    var eula = Resources.Load("Locales/eula-" + UserModel.i.gameState.locale) as TextAsset;
    textObj.text = eula.text;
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
    Nav.HidePopup(Popups.EULA);
    Nav.ShowPopup(Popups.SETTINGS);
  }

  public override Promise OnHide()
  {
    isOpen = false;
    Promise result = new Promise();
    
    TweenExit(() => {
      result.Resolve();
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
