/*
 * Plays a goal banner: two lines slide in from opposite sides while the text grows in, then pause,
 * then everything slides out and fades as the text enlarges. Animate chains Reset, Enter and Exit
 * through the completion of the tween each one returns. It runs from the test button or from the
 * static goalScoredAction, from which OnDestroy unsubscribes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GoalAnim : MonoBehaviour
{
    public GameObject topLine;
    public GameObject botLine;
    public GameObject text;
    public Button test;
    public float enterTime = 0.2f;
    public float exitTime = 0.3f;
    public float pauseTime = 0.2f;
    private static Action yy;

    private void Start()
    {
        test.onClick.AddListener(Animate);

        Reset();

        GoalController.goalScoredAction += Animate;
    }

    private void OnDestroy()
    {
        GoalController.goalScoredAction -= Animate;
    }

    public void Animate()
    {
        Reset().setOnComplete(() =>
        {
            Enter().setOnComplete(() =>
            {
                Exit().setOnComplete(() =>
                {
                    Reset();
                });
            });
        });
    }

    private LTDescr Reset()
    {
        LeanTween.scale(text.transform as RectTransform, Vector3.zero, 0f);
        LeanTween.textColor(text.transform as RectTransform, new Color(1, 1, 1, 1), 0f);
        LeanTween.moveLocalX(topLine, -1200f, 0f);
        // Zero-duration tweens snap everything to its starting state, and returning the last one
        // lets the caller start Enter after it.
        return LeanTween.moveLocalX(botLine, 1200f, 0f);
    }

    private LTDescr Enter()
    {
        LeanTween.scale(text.transform as RectTransform, new Vector3(1f, 1f, 1f), enterTime).setEase(LeanTweenType.easeInCubic);
        LeanTween.moveLocalX(topLine, 0f, enterTime).setEase(LeanTweenType.easeInCubic);
        LeanTween.moveLocalX(botLine, 0f, enterTime).setEase(LeanTweenType.easeInCubic);
        // This completes after the entry plus the pause, 0.2 + 0.2 = 0.4 s with the defaults,
        // which is when Exit begins.
        return LeanTween.delayedCall(enterTime + pauseTime, () => { });
    }

    private LTDescr Exit()
    {
        LeanTween.scale(text.transform as RectTransform, new Vector3(10f, 10f, 1f), exitTime).setEase(LeanTweenType.easeInCubic);
        LeanTween.textColor(text.transform as RectTransform, new Color(1, 1, 1, 0), exitTime).setEase(LeanTweenType.easeInCubic);
        LeanTween.moveLocalX(topLine, 1200f, exitTime).setEase(LeanTweenType.easeInCubic);
        return LeanTween.moveLocalX(botLine, -1200f, exitTime);
    }
}
