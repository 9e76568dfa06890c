/*
 * Runs a full-screen scene transition that persists across scene loads; the first instance becomes
 * the static i and resolves initialized, and later copies destroy themselves. Show animates the
 * transition in and loops a three-star pulse, and Hide fades it out. Each returns a promise that
 * resolves when its animation ends, and repeated calls while one is running get the same promise.
 * isShown reports the state, and onHide runs once after the next completed hide. With no instance,
 * both return an already resolved promise so callers can chain regardless.
 */
using UnityEngine;
using Promise = RSG.Promise;

public class TransitionController : MonoBehaviour {

    public static bool isShown;

    public static TransitionController i;

    public GameObject transition;
    public GameObject panel;

    public GameObject star1;
    public GameObject star2;
    public GameObject star3;

    /// <summary>
    /// Star scales are captured when a show starts and serve as the rest size that the pulse
    /// enlarges by 1.2 and StopStars returns to.
    /// </summary>
    private float scale1;
    private float scale2;
    private float scale3;

    public Promise transitionedIn;
    public Promise transitionedOut;

    /// <summary>
    /// Guard flags that turn repeated calls during an animation into returns of the current
    /// promise.
    /// </summary>
    private bool transitioningIn;
    private bool transitioningOut;

    public static System.Action onHide;

    private bool starsOn;
    private float starSpeed = 0.23f;
    private float transSpeed = 0.8f;

    private void Awake() {
        if (i == null) {
            DontDestroyOnLoad(gameObject);
            i = this;
            initialized.Resolve();
        } else if (i != this)
            Destroy(gameObject);
    }

    public static Promise initialized = new Promise();

    private void Start() {
        // A duplicate, which Destroy only removes at the end of the frame, leaves i alone, and a
        // Show or Hide made before Start keeps the promises it handed out.
        if (i != this || transitionedOut != null) return;
        transitionedIn = new Promise();
        transitionedOut = new Promise();
        transitionedOut.Resolve();
        transitionedIn.Resolve();
    }

    /// <summary>
    /// Each star pulses to 1.2× in turn, one starting when the previous one finishes. starsOn is
    /// checked before every step, so clearing it in TransitionOut stops the chain at the next step
    /// and shrinks all stars away.
    /// </summary>
    private void PopStars() {
        star1.SetActive(true);
        star2.SetActive(true);
        star3.SetActive(true);


        LeanTween.scale(star1, new Vector3(scale1 * 1.2f, scale1 * 1.2f, 1), starSpeed).setLoopPingPong(1).setEase(LeanTweenType.easeInOutQuad).setOnComplete(() => {
            if(starsOn) LeanTween.scale(star2, new Vector3(scale2 * 1.2f, scale2 * 1.2f, 1), starSpeed).setLoopPingPong(1).setEase(LeanTweenType.easeInOutQuad).setOnComplete(() => {
                 if (starsOn) LeanTween.scale(star3, new Vector3(scale3 * 1.2f, scale3 * 1.2f, 1), starSpeed).setLoopPingPong(1).setEase(LeanTweenType.easeInOutQuad).setOnComplete(() => {
                        if (starsOn) PopStars();
                        else StopStars();
                });
                else StopStars();
            });
            else StopStars();
        });
    }

    private void StopStars() {
        // Returns each star to its captured rest scale in half the pulse time, 0.115 s, then hides
        // it.
        LeanTween.scale(star1, new Vector3(scale1, scale1, 1), starSpeed/2).setOnComplete(() => {
            star1.SetActive(false);
        });
        LeanTween.scale(star2, new Vector3(scale2, scale2, 1), starSpeed / 2).setOnComplete(() => {
            star2.SetActive(false);
        });
        LeanTween.scale(star3, new Vector3(scale3, scale3, 1), starSpeed / 2).setOnComplete(() => {
            star3.SetActive(false);
        });
    }

    private Promise TransitionIn(float delay) {
        // Waits for initialized; a second show while one is running does nothing and returns the
        // current transitionedIn.
        initialized.Done(() => {
            if (!transitioningIn) {
                transitionedIn = new Promise();
                transitioningIn = true;
                isShown = true;
                // A fresh transitionedOut makes later waits, such as ScrollToRelevantPlayer's,
                // hold until the next hide completes.
                transitionedOut = new Promise();
                scale1 = star1.transform.localScale.x;
                scale2 = star2.transform.localScale.x;
                scale3 = star3.transform.localScale.x;
                transition.SetActive(true);
                panel.SetActive(true);
                LeanTween.delayedCall(delay, () => {
                    LeanTween.alpha(transition.transform as RectTransform, 1, transSpeed).setEase(LeanTweenType.easeInOutCubic);
                    LeanTween.rotateLocal(transition, new Vector3(0, 0, 0), transSpeed).setEase(LeanTweenType.easeInOutCubic);
                    LeanTween.scale(transition.transform as RectTransform, new Vector3(0.8f, 0.8f, 1), transSpeed * 1.05f).setEase(LeanTweenType.easeInOutCubic).setOnComplete(() => {
                        LeanTween.alpha(panel.transform as RectTransform, 1, starSpeed).setOnComplete(() => {
                            starsOn = true;
                            PopStars();
                            // The state check keeps a resolved promise from being resolved again.
                            if (transitionedIn.CurState == RSG.PromiseState.Pending) {
                                transitionedIn.Resolve();
                            }
                            transitioningIn = false;
                        });
                    });
                });
            }
        });
        return transitionedIn;
    }

    private Promise TransitionOut(float delay) {
        // Repeated hides during an exit return the same promise, as does a hide after a show, which
        // keeps the one the show made. starsOn is cleared first, so the star chain winds down during
        // the 2 × starSpeed delay.
        if (!transitioningOut) {
            transitioningOut = true;
            if (transitionedOut == null || transitionedOut.CurState != RSG.PromiseState.Pending) transitionedOut = new Promise();
            starsOn = false;
            // The panel fades over starSpeed (0.23 s) after a 0.46 s wait. The transition then
            // fades, turns to 90° and grows to 4× over about 0.8 s, before the caller's delay and
            // the resolution.
            LeanTween.alpha(panel.transform as RectTransform, 0, starSpeed).setDelay(starSpeed * 2).setOnComplete(() => {
                LeanTween.alpha(transition.transform as RectTransform, 0, transSpeed).setEase(LeanTweenType.easeInOutCubic);
                LeanTween.rotateLocal(transition, new Vector3(0, 0, 90), transSpeed).setEase(LeanTweenType.easeInOutCubic);
                LeanTween.scale(transition.transform as RectTransform, new Vector3(4, 4, 1), transSpeed * 1.05f).setEase(LeanTweenType.easeInOutCubic).setOnComplete(() => {
                    transition.SetActive(false);
                    panel.SetActive(false);
                    LeanTween.delayedCall(delay, () => {
                        if (transitionedOut.CurState == RSG.PromiseState.Pending) {
                            transitionedOut.Resolve();
                        }
                        transitioningOut = false;
                        isShown = false;
                        // onHide is cleared after running, so each assigned callback fires on one
                        // hide only.
                        if (onHide != null) {
                            onHide();
                            onHide = null;
                        }
                    });
                });
            });
        }
        return transitionedOut;
    }

    public static RSG.IPromise Show() { return Show(0f); }

    public static RSG.IPromise Show(float delay) {

        // Without an instance, the caller still gets a resolved promise and no animation runs.
        if (i != null) {
            Debug.Log("TRANSITION show " + delay);
            return i.TransitionIn(delay);
        } else {
            Debug.Log("TRANSITION show i==null " + delay);
            return Promise.Resolved();
        }
    }

    public static RSG.IPromise Hide() { return Hide(0f); }

    public static RSG.IPromise Hide(float delay) {
        if (i != null) {
            Debug.Log("TRANSITION hide " + delay);
            return i.TransitionOut(delay);
        } else {
            Debug.Log("TRANSITION hide i=null " + delay);
            return Promise.Resolved();
        }
    }
}
