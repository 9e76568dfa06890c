/*
 * Leaderboard popup for the current level. OnShow fetches the entries, initialises and binds each
 * one, widens the horizontal row to fit them, and then slides the panel in. OnHide slides it down
 * out of view. If creating either tween throws, a zero-delay call is returned instead, so callers
 * still get a descriptor to chain on.
 */
using System;
using System.Collections.Generic;
using Mgl;
using Mgl.Api;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using RSG;

public class LeaderBoardPopupController : Popup
{
  public GameObject content;
  public GameObject itemsContent;
  public float animSpeed = 1;

  public override Promise OnHide()
  {
    Promise result = new Promise();
    TweenExit().setOnComplete(() => { result.Resolve(); });
    return result;
  }
  
  public override Promise OnShow()
  {
    HorizontalLayoutGroup layout = itemsContent.GetComponent<HorizontalLayoutGroup>();
    float spacing = layout.spacing;
    RectTransform rtContent = itemsContent.transform as RectTransform;
    Promise result = new Promise();
    // The result resolves only after the leaders arrive, bind and finish the enter tween. A failed
    // request rejects it, and so does an exception, which is logged.
    GameConnect.GetLeaderBoard(CurrentLevelModel.i.levelNumber)
      .Done((List<LeaderBoardItemModel> leaders) => {
        try {
          leaders.ForEach((ldr) => ldr.Init());
          LeaderBoardCtxHolder.Bind(leaders);
          if (rtContent != null && content != null)
          {
            // Width is one spacing per entry plus 20, so five entries at spacing 100 give 520.
            rtContent.sizeDelta = new Vector2(leaders.Count * spacing + 20, rtContent.sizeDelta.y);
            TweenEnter().setOnComplete(() => { result.Resolve(); });
          }
        }
        catch (Exception ex)
        {
          Debug.LogError(ex);
          result.Reject(ex);
        }
      }, ex => result.Reject(ex));
    return result;
  }
  

  LTDescr TweenEnter()
  {
    try
    {
      return LeanTween.moveLocal(content, Vector3.zero, 0.4f * animSpeed).setEase(LeanTweenType.easeSpring);
    }
    catch (Exception)
    {
      return LeanTween.delayedCall(0, () => {});
    }
  }


  LTDescr TweenExit()
  {
    try
    {
      // Slides the panel 321 units down from the zero position that TweenEnter moves it to, over
      // 0.4 s scaled by animSpeed.
      return LeanTween.moveLocal(content, new Vector3(0, -321, 0), 0.4f * animSpeed).setEase(LeanTweenType.easeSpring);
    }
    catch (Exception)
    {
      return LeanTween.delayedCall(0, () => {});
    }
  }
}
