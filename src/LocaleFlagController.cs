/*
 * Shows one locale's flag and marks it selected when it matches the user's locale. Selecting it
 * saves the locale, raises the popup's localeSelected event so every subscribed flag refreshes,
 * and closes the language popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocaleFlagController : MonoBehaviour {

	public string locale;
	public GameObject selected;
	public Image flag;
	public Button button;

	void Start () {
		button.onClick.AddListener (Select);
		Refresh ();
		LanguagePopupController.i.localeSelected += () => {
			Refresh ();
		};
	}

	void Refresh () {
		flag.sprite = Resources.Load<Sprite> ("Images/Flag" + locale.ToUpper ());
		selected.SetActive (locale == UserModel.i.gameState.locale);
	}

	void Select(){
		State.SetLocale (locale);
		if (LanguagePopupController.i.localeSelected != null) {
			LanguagePopupController.i.localeSelected ();
		}
		Nav.HidePopup (Popups.LANGUAGE);
	}
}
