/*
 * Drives one roster row's player training. Buttons preview it, start it or pay to finish it, and a
 * coroutine counts the remaining seconds down locally, rebinding the row's context on each tick.
 * Each instance registers itself and its model by playerId in TeamPopupController's static
 * dictionaries, so only one row previews and only one player trains at a time. Both timer and paid
 * finishes go through Finished, which raises the level, loads the next upgrade's time and cost and
 * pulses the finished label, and then Reset clears the temporary flags.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Promise = RSG.Promise;

public class TeamPlayerController : MonoBehaviour {

    public GameObject btns;
    public Button trainBtn;
    public Button startTrainingBtn;
    public Button finishNowBtn;

    public GameObject finishedUpgrading;

    public PlayerModel player;

    private RosterPlayerCtx ctx;

    private float clockSpeed = 1f;

    private void Start() {
        ctx = GetComponent<Slash.Unity.DataBind.Core.Presentation.ContextHolder>().Context as RosterPlayerCtx;
        player = ctx.Model;

        trainBtn.onClick.AddListener(Train);
        startTrainingBtn.onClick.AddListener(StartTraining);
        finishNowBtn.onClick.AddListener(FinishNow);

        // A player who was already training when the row was created keeps counting down; the loop
        // exits at once if no training is active.
        StartCoroutine(TrainingClock());
        TeamPopupController.playerControllers[player.playerId] = this;
        TeamPopupController.players[player.playerId] = player;
    }

    private IEnumerator TrainingClock() {
        // Ticks once per clockSpeed seconds. With 90 seconds left and clockSpeed 1, the loop runs
        // about 90 times, decrementing and rebinding each time, and stops when training is
        // cleared, deactivated or reaches 0.
        while (player.training != null && player.training.active && player.training.trainingTimeLeftInSec > 0) {
            yield return new WaitForSeconds(clockSpeed);
            player.training.trainingTimeLeftInSec--;
            if (player.training.trainingTimeLeftInSec < 0) {
                player.training.trainingTimeLeftInSec = 0;
            }
            ctx.Bind(player);
        }

        // && binds tighter than ||, so this reads as (active and expired) or trainingCompleted. A
        // completed player's level is lowered first because Finished raises it again unless
        // isFinishedUpgrading, which leaves the stored level unchanged.
        if (player.trainingActive && player.training.trainingTimeLeftInSec <= 0 || player.trainingCompleted) {
            if (player.trainingCompleted) {
                player.level = player.level - 1;
            }
            Finished(false);
        }
    }

    private void Train() {
        // Every registered row is cleared and rebound before this one is set, so only one row
        // shows the preview.
        foreach (var ctrl in TeamPopupController.playerControllers.Values) {
            ctrl.player.isPreviewView = false;
            ctrl.ctx.Bind(ctrl.player);
        }
        UserModel.clickedTrainButton = true;
        player.isPreviewView = true;
        ctx.Bind(player);
        TeamPopupCtxHolder.Bind(player);
        StartCoroutine(PauseAfterTrain());
    }

    private IEnumerator PauseAfterTrain() {
        if (player.isYou) {
            yield return new WaitForSeconds(3f);
            UserModel.pausedAfterTrainButton = true;
            ctx.Bind(player);
        } else {
            yield return true;
        }
    }

    private void StartTraining() {
        UserModel.clickedStartTrainingButton = true;
        // Only one player may train at once; if any registered row is active, the popup's
        // in-progress banner is shown instead.
        if (TeamPopupController.isTraining) {
            TeamPopupCtxHolder.Bind(player);
            Debug.Log("Already training");
            TeamPopupController.ShowInProgress();
            return;
        }
        player.isPreviewView = false;
        player.training = new PlayerTraining();
        player.training.active = true;
        player.training.trainingTimeLeftInSec = player.upgrades.GetUpgrade(player.level).trainingTimeInSec;
        player.training.completeNowChipsCost = player.upgrades.GetUpgrade(player.level).trainingChipsCost;
        player.training.completionToken = false;
        ctx.Bind(player);
        Coola.TrackEvent(new TrainingStarted(player));

        StartCoroutine(TrainingClock());
        GameConnect.TrainPlayer(player.playerId);
        TeamPopupCtxHolder.Bind(player);

        // A notification is scheduled for when the countdown would end; FinishNow cancels it
        // through a new UpgradeReadyPush for the same player.
        var push = new UpgradeReadyPush(player);
        push.Schedule(player.training.trainingTimeLeftInSec);

    }

    public void FinishNow() {
        TeamPopupCtxHolder.Bind(player);
        if (clockSpeed < 1f) return;

        if (UserModel.i.gameState.chips >= player.currentFinishNowCost) {
            var push = new UpgradeReadyPush(player);
            push.Cancel();
            Coola.TrackEvent(new TrainingFinishNow(player));
            DoBuy();
        } else {
            OutOfChips(player.training.completeNowChipsCost);
        }
    }

    private void DoBuy() {
        UserCtxHolder.Rebind();
        // The row is finished locally before the server answers; only a reply whose result is
        // "success" replaces the user data and rebinds it.
        Finished(true);
        GameConnect.FinishTrainingPlayer(player.playerId, true).Done(res => {
            if (res.result == "success") {
                UserModel.LoadApiData(res.user);
                UserCtxHolder.Rebind();
            }
        });
    }

    private void OutOfChips(int chips) {
        ShopPopupController.OutOfChipsTitle();
        Nav.HidePopup(Popups.TEAM);
        ShopPopupController.currentlyBuying = VirtualItem.upgrade;
        ShopPopupController.minChipsPack = chips;
        Nav.ShowPopup(Popups.SHOP, false).SetOneTimeOnHide(() => { Nav.ShowPopup(Popups.TEAM); }, () => { Nav.ShowPopup(Popups.TEAM); });
    }

    private void Finished(bool finishNow) {
        try {
            var pr = new Promise();
            // When the timer ran out, the server is told first and the local update waits for its
            // reply. A paid finish resolves at once because DoBuy makes its own server call.
            if (!finishNow) {
                GameConnect.FinishTrainingPlayer(player.playerId, false).Done(r => {
                    pr.Resolve();
                });
            }
            else {
                pr.Resolve();
            }
            pr.Done(() => {
                clockSpeed = 1f;
                if (player.training == null) {
                    player.training = new PlayerTraining();
                }
                player.training.active = false;
                player.training.completionToken = true;

                if (!player.isFinishedUpgrading) {
                    player.level = player.level + 1;
                    Coola.TrackEvent(new TrainingFinished(player));
                    player.training.trainingTimeLeftInSec = player.upgrades.GetUpgrade(player.level).trainingTimeInSec;
                    player.training.completeNowChipsCost = player.upgrades.GetUpgrade(player.level).trainingChipsCost;
                }
                player.UpdateCells();
                ctx.Bind(player);
                // The finished label's text alpha ping-pongs toward 0.2 in 0.5 second legs for
                // four loops before Reset clears the flags.
                LeanTween.textAlpha(finishedUpgrading.transform as RectTransform, 0.2f, 0.5f).setEase(LeanTweenType.easeInOutQuad).setLoopPingPong(4).setOnComplete(() => {
                    Reset();
                });
                TeamPopupCtxHolder.Bind(player);
            });
        }
        catch (System.Exception e) {
            Debug.LogError(e);
        }
    }

    private void Reset() {
        player.isPreviewView = false;
        player.training.active = false;
        player.training.completionToken = false;
        ctx.Bind(player);
        LeanTween.delayedCall(0.4f, () => {
            ctx.Bind(player);
            TeamPopupCtxHolder.Bind(player);
        });
    }
}
