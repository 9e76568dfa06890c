/*
 * Shows the privacy text for the player's locale in a popup that drops in and bounces out like the
 * others. Closing it, by button or by Escape, returns to the settings popup.
 */
using Purchasing;
using RSG;
using System;
using UnityEngine;
using UnityEngine.UI;

public class PrivacyPopupController : Popup
{
	public static bool isOpen = false;
	public Button close;
	public GameObject content;
    public GameObject overlay;
    public Text textObj;

	void Start()
	{
		close.onClick.AddListener(Close);
		// Loads Locales/privacy-<locale> from Resources as a TextAsset, so a file must exist for
		// each locale the game sets, or text is null here.
		var textPath = "Locales/privacy-" + UserModel.i.gameState.locale;
		var text = Resources.Load(textPath) as TextAsset;
		textObj.text = text.text;
	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Close ();
		}
	}

	void Close()
	{
		Nav.HidePopup(Popups.PRIVACY);
		Nav.ShowPopup(Popups.SETTINGS);
	}

	public override Promise OnHide()
	{
		isOpen = false;
		var p = new Promise ();
		TweenExit (() => {
			p.Resolve ();
		});
		return p;
	}

	public override Promise OnShow()
	{
		// Set before the enter tween starts; OnHide clears it as soon as the exit begins.
		isOpen = true;
		var p = new Promise ();
		TweenEnter (() => {
			p.Resolve ();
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
