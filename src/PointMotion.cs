/*
 * When the object has a UI Image, bobs its local Y between its start and half its rect height,
 * endlessly; for example, a height of 40 moves it to 20 and back.
 */
using UnityEngine;
using UnityEngine.UI;
using MEC;

public class PointMotion:MonoBehaviour
{
    Image image;
    void Start()
    {
        image = GetComponent<Image>();
        if (image != null)
        {
            LeanTween.moveLocalY(this.gameObject, ((RectTransform)this.transform).sizeDelta.y/2, 0.6f).setEase(LeanTweenType.easeInOutQuad).setLoopPingPong();
        }
    }

}
