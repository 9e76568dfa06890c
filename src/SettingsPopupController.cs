/*
 * A settings popup whose buttons toggle sound and music, close it, or swap it for the language,
 * privacy or EULA popup by hiding settings before showing the target. OnShow and OnHide set isOpen
 * at once and return promises that resolve when the drop-in or bounce-out tween on content and
 * overlay completes. Restore starts a purchase restore and gives temporary feedback on the button.
 */
using System;
using Mgl;
using RSG;
using UnityEngine;
using UnityEngine.UI;

public class SettingsPopupController : Popup
{
    public static bool isOpen;

    public Button close;
    public Button sound;
    public Button music;
    public Button language;
    public Button privacy;
    public Button eula;
    public Button restore;

    public GameObject content;
    public GameObject overlay;

    void Start()
    {
        close.onClick.AddListener(Close);
        sound.onClick.AddListener(ToggleSound);
        music.onClick.AddListener(ToggleMusic);
        language.onClick.AddListener(OpenLanguages);
        privacy.onClick.AddListener(OpenPrivacy);
        eula.onClick.AddListener(OpenEula);
        restore.onClick.AddListener(Restore);
    }

    void Update()
    {
        // Escape closes the popup on any frame this component updates, not only when isOpen is
        // set.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Close();
        }
    }

    void Close()
    {
        Nav.HidePopup(Popups.SETTINGS);
    }

    void ToggleSound()
    {
        if (AudioCenter.isMutedSound) AudioCenter.ToggleSound();
        else AudioCenter.ToggleSound();
    }

    void ToggleMusic()
    {
        if (AudioCenter.isMutedMusic) AudioCenter.ToggleMusic();
        else AudioCenter.ToggleMusic();
    }

    void OpenLanguages()
    {
        Nav.HidePopup(Popups.SETTINGS);
        Nav.ShowPopup(Popups.LANGUAGE);
    }

    void OpenPrivacy()
    {
        Nav.HidePopup(Popups.SETTINGS);
        Nav.ShowPopup(Popups.PRIVACY);
    }

    void OpenEula()
    {
        Nav.HidePopup(Popups.SETTINGS);
        Nav.ShowPopup(Popups.EULA);
    }

    void Restore()
    {
        // The callback is replaced on every tap and set before RestorePurchases; 0.6s after it
        // fires, the button label reads the localized "ok" for 1s, then reverts to the text
        // captured at that moment.
        State.i.purchaser.afterRestore = () => {
            LeanTween.delayedCall(0.6f, () => {
                var txt = restore.GetComponentInChildren<Text>();
                var old = txt.text;
                txt.text = I18n.Instance.__("ok");
                LeanTween.delayedCall(1f, () => {
                    txt.text = old;
                });
            });
        };
        State.i.purchaser.RestorePurchases();
    }

    public override Promise OnHide()
    {
        // isOpen turns false as hiding begins, not when the exit tween ends.
        isOpen = false;
        Promise p = new Promise();
        TweenExit(() => { p.Resolve(); });
        return p;
    }

    public override Promise OnShow()
    {
        isOpen = true;
        Promise p = new Promise();
        TweenEnter(() => { p.Resolve(); });
        return p;
    }

    private void TweenEnter(Action action)
    {
        DropIn()
            .setOnComplete(action);
    }

    LTDescr DropIn()
    {
        return PopupController.DropIn(content, overlay);
    }

    private void TweenExit(Action action)
    {
        BounceOut()
            .setOnComplete(action);
    }

    LTDescr BounceOut()
    {
        return PopupController.BounceOut(content, overlay);
    }
}
