/*
 * Drives one level node on the map. Init builds the node at once when MapController is ready, and
 * otherwise queues Build on MapController.onReady. Build binds the level's model to the node's
 * ContextHolder and picks animations from static level numbers. currentLevel gets the marker and a
 * scroll, justWon gets its shirt and win icons, and justCurrent gets a marker flight from the
 * previous node; the last two are reset to 0 so they play once. Clicks go to GoLevel, which shows
 * a lock, the no-lives popup or the mission popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Slash.Unity.DataBind.Core.Presentation;
using Slash.Unity.DataBind.Core.Data;
using UnityEngine.EventSystems;

public class MapLevelController : MonoBehaviour, IPointerClickHandler
{
  public int levelNumber;
  public float shirtAnimTime = 0.2f;

  ContextHolder contextHolder;
  /// <summary>
  /// Level that just became current. Current then flies a marker from prevLevelMarker to this node
  /// and clears this value.
  /// </summary>
  public static int justCurrent = 0;
  public static int currentLevel = 0;

  public RectTransform isWin1;
  public RectTransform isWin2;
  public RectTransform isWin3;

  public GameObject isCurrent;
  public GameObject prevLevelMarker;
  public static int justWon = 0;

  public Text shirtNumber;

  public GameObject unplayed;

  /// <summary>
  /// When set, the current node's scroll or marker flight ends by loading the next level and
  /// showing the mission or player-unlock popup; AutoNext clears it.
  /// </summary>
  public static bool autoNext;

  public MapLevelPlacer placer;

  public void Init() {
    try {
      contextHolder = GetComponent<ContextHolder>();
      if (MapController.isReady) {
        Build();
      }
      else {
        MapController.onReady += Build;
      }
    }
    catch (Exception) {
      // Nothing
    }
  }

  private void Build() {
    try {
      // Levels missing from LevelsList are left unbuilt, with no context and no marker.
      if (LevelsList.i.map.ContainsKey(levelNumber)) {
        LevelModel lvl = LevelsList.i.map[levelNumber];
        lvl.Init();
        LevelCtx lctx = new LevelCtx();
        lctx.Bind(lvl);

        if (lvl.number == currentLevel) {
          Current(lvl);
        }
        else {
          NotCurrent(lvl);
        }

        // Checked apart from the current test, so a level can be both current and just won.
        if (lvl.number == justWon) {          
          JustWon(lvl);
        }

        contextHolder.Context = lctx;
      }
    }
    catch (Exception e) {
      Debug.LogError(e);
    }
  }

  GameObject CreateMarker(GameObject levelMarker) {
    // With worldPositionStays false, (-3, 3, 0) becomes the marker's local position under
    // levelMarker.
    GameObject marker = Instantiate(Resources.Load("Prefabs/Marker"), new Vector3(-3, 3, 0), Quaternion.identity) as GameObject;
    marker.transform.SetParent(levelMarker.transform, false);
    return marker;
  }

  private void AutoNext() {
    if (autoNext) {
      CurrentLevelCtxHolder.Ctx.LoadNextLevel();
      autoNext = false;
      if (!PlayerUnlockedPopupController.playerQueued) {
        Nav.ShowPopup(Popups.MISSION);
      }
      else {
        PlayerUnlockedPopupController.ShowUnlock();
      }
    }
  }

  public LTDescr ScrollToMiddle() {
    RectTransform contentrt = GameObject.Find("MapContent").GetComponent<RectTransform>();
    RectTransform viewrt = GameObject.Find("MapViewport").GetComponent<RectTransform>();
    Vector3 worldPos = this.transform.TransformPoint(Vector3.zero);
    Vector3 contentInWorldPos = contentrt.TransformPoint(Vector3.zero);
    // Edges are taken as the local origin and sizeDelta.y above it, which matches the rect's
    // bottom and top when the pivot's y is 0.
    Vector3 contentInWorldEndPos = contentrt.TransformPoint(new Vector3(0, contentrt.sizeDelta.y, 0));
    Vector3 viewInWorldPos = viewrt.TransformPoint(Vector3.zero);
    Vector3 viewInWorldEndPos = viewrt.TransformPoint(new Vector3(0, viewrt.sizeDelta.y, 0));

    // The 0.25 factors below mark the viewport's quarter bands.
    float viewHeight = viewInWorldEndPos.y - viewInWorldPos.y;
    float toMiddle = worldPos.y - (viewInWorldPos.y + viewHeight * 0.25f);
    float toMiddle2 = (viewInWorldEndPos.y - viewHeight * 0.25f) - worldPos.y;
    // Example: viewport from y=0 to y=8 and level at y=1 gives toMiddle = 1 - 2 = -1, delta = 1 -
    // 4 = -3, so shift = 3.
    float delta = worldPos.y - (viewInWorldPos.y + viewHeight * 0.5f);
    float shift = 0;

    // A level inside the middle half of the viewport leaves shift at 0. In the lower or upper
    // quarter band, the content moves to centre it.
    if (toMiddle < 0) {
      shift = delta * -1;
    }
    else if (toMiddle2 < 0) {
      shift = delta * -1;
    }

    // Clamps so the content's bottom never rises above the viewport's bottom and its top never
    // drops below the viewport's top. For example, content bottom at -1, viewport bottom at 0 and
    // shift 3 cuts shift to 1.
    if (contentInWorldPos.y + shift > viewInWorldPos.y) {
      shift = viewInWorldPos.y - contentInWorldPos.y;
    }
    else if (contentInWorldEndPos.y + shift < viewInWorldEndPos.y) {
      shift = viewInWorldEndPos.y - contentInWorldEndPos.y;
    }

    if (shift != 0) {
      Vector3 endPos = contentInWorldPos + new Vector3(0, shift, 0);
      // The target is converted into the viewport's local space for the content move, and
      // remembered for the next map load.
      Vector3 newPos = viewrt.InverseTransformPoint(endPos);
      MapController.currentContentPos = newPos;

      return LeanTween.move(contentrt, newPos, 2).setEase(LeanTweenType.easeInOutQuad).setOnComplete(() => { });
    }
    else {
      // A zero-delay call still returns an LTDescr, so callers can always chain setOnComplete.
      return LeanTween.delayedCall(0, () => { }).setOnComplete(() => { });
    }    
  }

  private void Current(LevelModel mdl) {
    GameObject mapContent = GameObject.Find("MapContent");
    if (mapContent != null) {
      RectTransform contentrt = mapContent.GetComponent<RectTransform>();
      // A zero-duration move restores the saved scroll position before any marker or scroll
      // animation starts.
      LeanTween.move(contentrt, MapController.currentContentPos, 0).setOnComplete(() => {
        try {
          if (justCurrent == mdl.number) {
            GameObject marker = CreateMarker(prevLevelMarker);
            justCurrent = 0;
            // Waits for the transition to hide, scrolls here, then flies the marker over 2
            // seconds. User scrolling stays disabled until the marker lands.
            TransitionController.onHide += () => {
              ScrollToMiddle().setOnComplete(() => {
                  MapController.DisableScroll();
                LeanTween.move(marker, transform.position, 2).setEase(LeanTweenType.easeInOutCubic).setOnComplete(() => {
                  AutoNext();
                  MapController.EnableScroll();
                  });
                });
                };
          }
          else {
            CreateMarker(this.gameObject);
            ScrollToMiddle().setOnComplete(() =>
            {
              AutoNext();
            });
          }
          mdl.isCurrent = true;
          isCurrent.SetActive(true);
        }
        catch (Exception e) {
          Debug.LogError(e);
        }
      });
    }
  }

  private void NotCurrent(LevelModel mdl) {
    mdl.isCurrent = false;
    isCurrent.SetActive(false);
    // A just-won level is left to JustWon, which animates the shirt number itself.
    if (justWon != mdl.number) {
      if (!mdl.isUnplayed) {
        // Played levels show the shirt number at full size and shrink the unplayed art to nothing
        // at once.
        LeanTween.scale(shirtNumber.transform as RectTransform, new Vector3(1f, 1f, 1f), 0);
        shirtNumber.gameObject.SetActive(true);
        LeanTween.scale(unplayed, Vector3.zero, 0);
      }
      
    }
  }

  private void JustWon(LevelModel mdl) {
    // Cleared first so the win animation plays only on this Build.
    justWon = 0;
    LeanTween.scale(shirtNumber.transform as RectTransform, Vector3.zero, 0);
    shirtNumber.gameObject.SetActive(true);
    LeanTween.scale(isWin1, Vector3.zero, 0);
    LeanTween.scale(isWin2, Vector3.zero, 0);
    // All parts start at zero scale. After the transition hides, they grow back after a one-second
    // delay, the win icons over shirtAnimTime.
    LeanTween.scale(isWin3, Vector3.zero, 0).setOnComplete(() => {
      TransitionController.onHide += () => {
        LeanTween.scale(shirtNumber.transform as RectTransform, new Vector3(1f, 1f, 1f), 0.7f).setDelay(1);
        LeanTween.scale(unplayed, Vector3.zero, 1).setDelay(1f);
        LeanTween.scale(isWin1, new Vector3(1f, 1f, 1f), shirtAnimTime).setEase(LeanTweenType.easeInCubic).setDelay(1);
        LeanTween.scale(isWin2, new Vector3(1f, 1f, 1f), shirtAnimTime).setEase(LeanTweenType.easeInCubic).setDelay(1);
        LeanTween.scale(isWin3, new Vector3(1f, 1f, 1f), shirtAnimTime).setEase(LeanTweenType.easeInCubic).setDelay(1);
      };
    });
  }

  void GoLevel() {
    // A level missing from LevelsList was left unbuilt and opens nothing.
    if (!LevelsList.i.map.ContainsKey(levelNumber)) return;
    LevelModel mdl = LevelsList.i.map[levelNumber];
    // GlobalConfig.unlocked lets any level open regardless of its lock.
    if (!mdl.isUnlocked && !GlobalConfig.unlocked) {
      // The lock icon appears at local (5, 25, 0), grows to 3x while fading out over 0.5 s, and is
      // then destroyed.
      GameObject lockIcon = Instantiate(Resources.Load("Prefabs/Lock"), new Vector3(5, 25, 0), Quaternion.identity) as GameObject;
      lockIcon.transform.SetParent(this.transform, false);
      LeanTween.scale(lockIcon.transform as RectTransform, new Vector3(3, 3, 1), 0.5f);
      LeanTween.alpha(lockIcon.transform as RectTransform, 0, 0.5f).setOnComplete(() => {
        Destroy(lockIcon);
      });
    }
    else if (UserCtxHolder.Ctx.NoLives()) {
      Nav.ShowPopup(Popups.NO_LIVES);
    }
    else {
      CurrentLevelCtxHolder.Ctx.LoadLevel(levelNumber);
      Nav.ShowPopup(Popups.MISSION);
    }
  }

  public void OnPointerClick(PointerEventData eventData) {
    GoLevel();
  }
}
