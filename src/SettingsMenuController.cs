/*
 * Runs the in-level gear menu: opening slides it up 160.5 units in 0.3s and disables play, and
 * closing slides it back and re-enables play once it lands. The exit, retry and mute buttons each
 * close the menu first and act when the delayed call that CloseMenu returns completes. Quit and
 * retry set the shared confirmation parameters and show the confirmation popup. On confirm they
 * record a failed result, end the level through GameConnect, bind the finish data and track
 * events, then go to the map or to the mission popup.
 */
using Mgl;
using UnityEngine.UI;
using UnityEngine;

public class SettingsMenuController : MonoBehaviour
{
    public Button gear;
    public Button exit;
    public Button retry;
    public GameObject mute;

    public static bool isOpen = false;

    void Start()
    {
        isOpen = false;
        gear.onClick.AddListener(ToggleMenu);
        exit.onClick.AddListener(QuitLevel);
        retry.onClick.AddListener(RetryLevel);
        mute.GetComponent<Button>().onClick.AddListener(ToggleSound);

        ResetSettingsMenu();
    }


    void ResetSettingsMenu()
    {
        gameObject.transform.position = new Vector3(0,0,0);
    }


    void ToggleMenu()
    {
        if (!isOpen) OpenMenu();
        else CloseMenu();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && isOpen)
        {
            CloseMenu();
        }
    }

    /// <summary>
    /// Returns a separate 0.3s delayed call rather than the slide, matching the slide's length, so
    /// callers can chain setOnComplete. When the menu is already closed it still returns one, so
    /// the follow-up runs after 0.3s either way.
    /// </summary>
    LTDescr CloseMenu()
    {
        if (!isOpen) return LeanTween.delayedCall(0.3f, () => {});
        LeanTween.moveLocalY(gameObject, gameObject.transform.localPosition.y - 160.5f, 0.3f)
            .setOnComplete(() => {
                isOpen = false;
                CurrentLevelModel.i.PlayEnabled = true;
            });
        return LeanTween.delayedCall(0.3f, () => {});
    }

    void OpenMenu()
    {
        if (isOpen) return;
        CurrentLevelModel.i.PlayEnabled = false;
        isOpen = true;
        LeanTween.moveLocalY(gameObject, gameObject.transform.localPosition.y + 160.5f, 0.3f);
    }

    public static void QuitLevelConfirmation()
    {
        ConfirmationPopupController.confirmParams = new ConfirmParams()
        {
            cancelAction = () => { Nav.HidePopup(Popups.CONFIRMATION); },
            confirmAction = () => {
                TransitionController.Show().Done(() =>
                {
                    // Quit writes QUIT, FAILURE and the end time only once the transition has
                    // finished showing, then ends the level; UserModel.Fail runs after EndLevel
                    // resolves.
                    CurrentLevelModel.i.resultReason = LevelResultReason.QUIT;
                    CurrentLevelModel.i.result = LevelResult.FAILURE;
                    CurrentLevelModel.i.endTime = Time.time;

                    GameConnect.EndLevel()
                        .Done((levelInteraction) =>
                        {
                            // Any exception in the post-level steps is logged and still leads to
                            // the map with the same abort reason, as do all three ad outcomes.
                            try
                            {
                                LevelController.BindLevelFinish(levelInteraction);

                                Coola.TrackEvent(new GameRoundEndedEvent(CurrentLevelModel.i));
                                Coola.TrackEvent(new AbortLevelEvent(CurrentLevelModel.i));

                                UserModel.Fail();

                                Ads.TryShowLevelExitBreaking(
                                    () => { Nav.GoMap("abort_level"); },
                                    () => { Nav.GoMap("abort_level"); },
                                    () => { Nav.GoMap("abort_level"); }
                                );
                            }
                            catch (System.Exception e) { Debug.LogError(e); Nav.GoMap("abort_level"); }
                        });
                });
            },
            cancelKey = "quitCancel",
            confirmKey = "quitConfirm",
            titleKey = "quitTitle",
            subtitleKey = "quitSubtitle",
        };
        Nav.ShowPopup(Popups.CONFIRMATION);
    }

    void QuitLevel()
    {
        CloseMenu().setOnComplete(() => {
            QuitLevelConfirmation();
            // The confirmation appears only after the menu's 0.3s close, and the background sound
            // stops right then, whether or not the player confirms.
            AudioCenter.StopBgSound();
        });
    }



    public static void RestartLevelConfirmation()
    {
        ConfirmationPopupController.confirmParams = new ConfirmParams()
        {
            cancelAction = () => { Nav.HidePopup(Popups.CONFIRMATION); },
            confirmAction = () => {
                // Unlike quit, retry records RETRY and calls UserModel.Fail at once, with no
                // transition and before EndLevel is requested.
                CurrentLevelModel.i.resultReason = LevelResultReason.RETRY;
                CurrentLevelModel.i.result = LevelResult.FAILURE;
                CurrentLevelModel.i.endTime = Time.time;

                UserModel.Fail();

                GameConnect.EndLevel()
                    .Done((levelInteraction) =>
                    {
                        try
                        {
                            LevelController.BindLevelFinish(levelInteraction);

                            Coola.TrackEvent(new GameRoundEndedEvent(CurrentLevelModel.i));
                            Coola.TrackEvent(new RestartLevelEvent(CurrentLevelModel.i));
                        }
                        catch (System.Exception e) { Debug.LogError(e); }

                        // These run outside the try, so the retry flag and the mission popup
                        // follow even if binding or tracking throws.
                        LevelController.isRetry = true;

                        Nav.ShowPopup(Popups.MISSION);
                    });
            },
            cancelKey = "retryCancel",
            confirmKey = "retryConfirm",
            titleKey = "retryTitle",
            subtitleKey = "retrySubtitle",
        };
        Nav.ShowPopup(Popups.CONFIRMATION);
    }

    void RetryLevel()
    {
        CloseMenu().setOnComplete(() => {
            RestartLevelConfirmation();
        });
    }

    void ToggleSound()
    {
        CloseMenu().setOnComplete(() => {
            if (AudioCenter.isMutedSound) AudioCenter.ToggleSound();
            else AudioCenter.ToggleSound();
        });
    }
}
