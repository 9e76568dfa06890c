/*
 * Tweens a UI element to its starting scale times expand over 0.1 s on Expand, and back on
 * Contract; the starting scale is captured in Start.
 */
using UnityEngine;

public class ExpandOnClick : MonoBehaviour {

    public float expand;
    private Vector3 origScale;

    void Start()
    {
        origScale = (transform as RectTransform).localScale;
    }

    public void Expand()
    {
        LeanTween.scale(transform as RectTransform, origScale * expand, 0.1f);
    }

    public void Contract()
    {
        LeanTween.scale(transform as RectTransform, origScale, 0.1f);
    }
}
