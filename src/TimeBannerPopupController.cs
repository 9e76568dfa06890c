/*
 * Plays a banner announcing the level's time limit through a static instance set in Start.
 */
using UnityEngine;
using TMPro;
using Mgl;

public class TimeBannerPopupController : MonoBehaviour {

    public GameObject banner;
    public GameObject clock;
    public TextMeshPro text;

    private static TimeBannerPopupController i;

    private void Start() {
        i = this;
        StartPositions();
    }

    private void StartPositions() {
        gameObject.transform.localPosition = new Vector3(0, 15, 0);
        banner.transform.localPosition = new Vector3(0, 0, 0);
        clock.transform.localPosition = new Vector3(0, 2.2f, 0);
    }

    /// <summary>
    /// The whole object drops from y 15 to 0 in 0.7 s; the banner waits 1 s and rises back in 0.4
    /// s, then positions reset. The returned 2.2 s call outlasts that 2.1 s sequence for callers
    /// that wait on it.
    /// </summary>
    public static LTDescr Show(LevelModel level) {
        i.text.text = I18n.Instance.__("timeToScore", level.loseCond.time);
        LeanTween.moveLocalY(i.gameObject, 0, 0.7f).setEase(LeanTweenType.easeSpring).setOnComplete(() => {
            LeanTween.moveLocalY(i.banner, 15, 0.4f).setEase(LeanTweenType.easeInQuad).setDelay(1f).setOnComplete(() => {
                i.StartPositions();
            });
        });
        return LeanTween.delayedCall(2.2f, () => { });
    }
}
