/*
 * Fades the UI element's alpha to minAlpha and back, repeating forever, with each direction taking
 * half of loopTime.
 */
using UnityEngine;

public class FadeInOut : MonoBehaviour {
    public float minAlpha;
    public float loopTime;

	// Use this for initialization
	void Start () {
        LeanTween.alpha(gameObject.transform as RectTransform, minAlpha, loopTime / 2).setEase(LeanTweenType.easeInOutQuad).setLoopPingPong();
    }
}
