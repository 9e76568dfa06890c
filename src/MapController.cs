/*
 * Runs the level map scene. Start hides the profile picture, then calls Init at once when the
 * splash was visited or an earlier Init ran; otherwise it calls Init only after a guest login and
 * game setup finish. Init marks the map ready and fires the one-shot onReady that level nodes
 * subscribe to. It also wires the next button, starts map music and may open the no-lives popup.
 * Update handles Escape, reveals the picture and forwards releases to touchUp.
 */
using UnityEngine;
using UnityEngine.UI;
using Slash.Unity.DataBind.Core.Data;
using System;
using Slash.Unity.DataBind.Core.Presentation;
using RSG;

public class MapController : MonoBehaviour
{
  public AudioClip mapSound;

  public static Action onReady;

  public Button next;

  public ScrollRect scrollArea;
  /// <summary>
  /// Static copy of scrollArea, assigned in Start. DisableScroll and EnableScroll need a map Start
  /// to have run first.
  /// </summary>
  public static ScrollRect scroll;

  public GameObject profilePic;
  public bool profilePicDone = false;

  public Button settings;

  /// <summary>
  /// Content position last picked by MapLevelController.ScrollToMiddle. Being static, it survives
  /// reloading the map, and Current jumps back to it there.
  /// </summary>
  public static Vector3 currentContentPos = Vector3.zero;

  public static bool isReady = false;

  private Action<Vector3> touchUp;

  /// <summary>
  /// NextLvl increments before searching, so the first press looks for Level2.
  /// </summary>
  private static int currentLvl = 1;

  public static void DisableScroll() {
    scroll.enabled = false;
  }

  public static void EnableScroll() {
    scroll.enabled = true;
  }

  void Start()
  {
    // A zero-duration alpha tween hides the picture now; Update sets it back to 1 on its first
    // frame.
    LeanTween.alpha(profilePic, 0f, 0);

    Coola.UiAction("scene-start-map");
    // Either a splash visit or an earlier Init counts as ready, and being static this stays true
    // for later map loads.
    isReady = State.beenToSplash || isReady;
    scroll = scrollArea;

    if (isReady) {
      Init();
    }
    else {
        UserConnect.ResetLogin();
      UserConnect.LoginGuest().Done(user => { State.i.InitGame(user).Done(res => {
          try {
            Init();
          }
          catch (Exception caught) {
            Debug.LogError(caught);
          }
        });
      });
    }
    settings.onClick.AddListener(OpenSettings);
    StateCtxHolder.Ctx.ShowLevelOneTutorial = UserModel.i.gameState.levelCompleted == 0;
  }

  private void ShowNoLives() {
    // Not shown when navigation came from closing this same popup, so closing it doesn't reopen it
    // on arrival.
    if (UserCtxHolder.Ctx.NoLives() && Nav.navSource != "no_lives_close") {
      Nav.ShowPopup(Popups.NO_LIVES);
    }
  }

  private void Init() {
    try {
      Nav.currentScene = "Map";
      Coola.TrackEvent(new PageVisitEvent("map"));
      TransitionController.Hide(0);
      // onReady fires for whoever waits on it, also after the splash set isReady, and each
      // subscriber is called once.
      isReady = true;
      if (onReady != null) {
        Action ready = onReady;
        onReady = null;
        ready();
      }
      next.onClick.AddListener(NextLvl);

      // Music that is already playing is left running instead of restarting it.
      if (!AudioCenter.BgAudioSource.isPlaying) {
        AudioCenter.PlayBgSound(mapSound);
      }
      
      UserCtx.Sync(UserModel.i);
      ShowNoLives();
    }
    catch (Exception e) {
      Debug.LogError(e);
    }
  }

  void Update()
  {
    // MissionPopupController closes itself on Escape, so the app quits only when none of these
    // popups is open.
    if (Input.GetKeyDown(KeyCode.Escape) &&
        !MissionPopupController.isOpen && 
        !NoLivesPopupController.isOpen && 
        !ShopPopupController.isOpen &&
        !TeamPopupController.isOpen) {
      Application.Quit();
    }
    if (!profilePicDone && profilePic) {
      profilePicDone = true;
      LeanTween.alpha(profilePic, 1f, 0);
    }
    if (touchUp != null) {
      // A single touch ending this frame wins; otherwise a left mouse release is used. Both are
      // turned into world space through the main camera.
      if (Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Ended) {
        touchUp(Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position));
      }
      else if (Input.GetMouseButtonUp(0)) {
        touchUp(Camera.main.ScreenToWorldPoint(Input.mousePosition));
      }
    }
  }

  void NextLvl() {
    currentLvl++;
    // Relies on map objects named "Level" plus a number; past the last one there is none and
    // nothing happens.
    GameObject go = GameObject.Find("Level" + currentLvl);
    if (go == null) return;
    go.GetComponentInChildren<MapLevelController>().ScrollToMiddle();
  }

  void OpenSettings() {
    Nav.ShowPopup(Popups.SETTINGS);
  }
}
