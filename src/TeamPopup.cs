/*
 * Hosts the team roster popup. On show it fetches players from the server, binds them to the
 * roster context, drops the panel in and scrolls to the most relevant player; on hide it bounces
 * out and hides the transition. Static dictionaries filled by each TeamPlayerController let
 * isTraining and FinishNow find the player in training. The static instance i lets rows open the
 * in-progress banner. TeamPopupCtx carries the player shown in the popup's own bound context.
 */
using System;
using System.Collections.Generic;
using Mgl;
using Slash.Unity.DataBind.Core.Data;
using UnityEngine;
using UnityEngine.UI;
using Promise = RSG.Promise;

public class TeamPopupCtx : Context {
    private readonly Property<PlayerModel> playerProperty = new Property<PlayerModel>();

    public PlayerModel Player {
        get { return this.playerProperty.Value; }
        set { this.playerProperty.Value = value; }
    }

}

public class TeamPopupController : Popup {

    public static bool isOpen;
    /// <summary>
    /// Keyed by playerId and written by each row's Start; nothing here removes entries.
    /// </summary>
    public static Dictionary<int, TeamPlayerController> playerControllers = new Dictionary<int, TeamPlayerController>();
    public static Dictionary<int, PlayerModel> players = new Dictionary<int, PlayerModel>();

    public ScrollRect scroller;

    public Button close;

    public GameObject content;
    public GameObject overlay;
    public GameObject loading;

    public GameObject scrollContent;

    public static TeamPopupController i;

    public GameObject inProgressOverlay;
    public GameObject inProgressBanner;
    public Button inProgressFinishBtn;

    /// <summary>
    /// True when any registered row has trainingActive; false on an empty dictionary.
    /// </summary>
    public static bool isTraining {
        get {
            bool isTraining = false;
            foreach (var player in playerControllers.Values) {
                if (player.player.trainingActive) {
                    isTraining = true;
                    break;
                }
            }
            return isTraining;
        }
    }

    private PlayerModel currentPlayer {
        get {
            return (GetComponent<TeamPopupCtxHolder>().Context as TeamPopupCtx).Player;
        }
    }

    private void Start() {
        i = this;
        close.onClick.AddListener(Close);
        inProgressFinishBtn.onClick.AddListener(FinishNow);
        inProgressOverlay.GetComponent<Button>().onClick.AddListener(HideInProgress);

        // Opening the popup clears the team notification count and hides the team button tutorial.
        UserModel.i.gameState.teamNotifications = 0;
        UserCtxHolder.Rebind();

        StateCtxHolder.Ctx.ShowTeamButtonTutorial = false;
    }

    private void Update() {
        if (UnityEngine.Input.GetKeyDown(KeyCode.Escape)) {
            Close();
        }
    }

    private void Close() {
        UserCtx.Sync();
        Nav.HidePopup(Popups.TEAM);
    }

    /// <summary>
    /// Static so rows can call it; it relies on i having been set in Start.
    /// </summary>
    public static void ShowInProgress() {
        i.inProgressOverlay.SetActive(true);
        PopupController.DropIn(i.inProgressBanner, i.inProgressOverlay).setOnComplete(() => {
        });
    }
    public static void HideInProgress() {
        PopupController.BounceOut(i.inProgressBanner, i.inProgressOverlay).setOnComplete(() => {
            i.inProgressOverlay.SetActive(false);
        });
    }

    private void FinishNow() {
        // Finishes only the first active row it finds, matching the single-training rule in
        // StartTraining, then hides the banner.
        foreach (var player in playerControllers.Values) {
            if (player.player.trainingActive) {
                player.FinishNow();
                break;
            }
        }
        HideInProgress();
    }

    public override Promise OnHide() {
        Promise promise = new Promise();
        TweenExit().setOnComplete(() => {
            promise.Resolve();
            isOpen = false;
            TransitionController.Hide();
        });
        return promise;
    }

    private void AddPlayersToLayout(List<PlayerModel> players) {
        List<GameObject> kids = new List<GameObject>();
        // Children are copied into a list before they are destroyed, so the transform's child list
        // is not changed while it is being enumerated.
        foreach (Transform child in scrollContent.transform) {
            kids.Add(child.gameObject);
        }
        kids.ForEach(child => {
            DestroyImmediate(child);
        });
        foreach (PlayerModel player in players) {
        }
    }

    public void Refresh(Action<List<PlayerModel>> onRefreshed) {
        UserCtx.Sync();
        loading.SetActive(true);
        // The roster is cleared and the loading indicator shown until the server list arrives;
        // exceptions from binding or the callback are logged.
        RosterCtxHolder.Clear();
        GameConnect.GetPlayers(false).Done(players => {
            try {
                loading.SetActive(false);
                RosterCtxHolder.Bind(players);
                onRefreshed(players);
            } catch (Exception e) {
                Debug.LogError(e);
            }
        });
    }

    public override Promise OnShow() {
        Promise promise = new Promise();
        // The promise resolves only after the fetch and the drop-in animation finish, after which
        // the transition overlay is hidden and scrolling starts.
        isOpen = true;
        Refresh(players => {
            TweenEnter().setOnComplete(() => {
                promise.Resolve();
                TransitionController.Hide();
                ScrollToRelevantPlayer(players);
            });
        });
        return promise;
    }

    public void ScrollToRelevantPlayer(List<PlayerModel> players) {
        // Waits until the transition overlay has fully left before scrolling.
        TransitionController.i.transitionedOut.Done(()=>{
            // Priority goes to the first new player, then the first training one, then the first
            // completed one, else the top. With 8 players, none new and the first training one at
            // index 2, scrollIndex is 2 and the position tweens from 1 to 1 - 2/8 = 0.75 over one
            // second after a 0.3 second delay.
            int index = 0, scrollIndex = 0, completedIndex = -1, trainingIndex = -1, newIndex = -1;
            foreach (PlayerModel player in players) {
                if (player.isNew && newIndex == -1) {
                    newIndex = index;
                }
                if (player.trainingActive && trainingIndex == -1) {
                    trainingIndex = index;
                }
                if (player.trainingCompleted && completedIndex == -1) {
                    completedIndex = index;
                }
                index++;
            }
            if (newIndex > -1) {
                scrollIndex = newIndex;
            } else if (trainingIndex > -1) {
                scrollIndex = trainingIndex;
            } else if (completedIndex > -1) {
                scrollIndex = completedIndex;
            } else {
                scrollIndex = 0;
            }
            LeanTween.value(gameObject, val => {
                scroller.verticalNormalizedPosition = val;
            }, 1, 1 - (float)scrollIndex / players.Count, 1f).setEase(LeanTweenType.easeInOutQuad).setDelay(0.3f);
        });
    }

    private LTDescr TweenEnter() {
        return DropIn();
    }

    private LTDescr DropIn() {
        return PopupController.DropIn(content, overlay);
    }

    private LTDescr TweenExit() {
        return BounceOut();
    }

    private LTDescr BounceOut() {
        return PopupController.BounceOut(content, overlay);
    }
}
