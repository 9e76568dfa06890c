/*
 * Start stores the instance in i and opens the team popup on button taps. FloatToMe, which needs
 * i, moves an object to this indicator in 1.2s while shrinking it to zero over the last 0.6s,
 * hides it, and returns a 1.7s delayed call for chaining.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeamIndicController : MonoBehaviour
{
    public static TeamIndicController i;
    public Button button;

    void Start()
    {
        i = this;
        button.onClick.AddListener(OpenRoster);
    }

    void OpenRoster()
    {
        Nav.ShowPopup(Popups.TEAM);
    }

    public static LTDescr FloatToMe(GameObject floater)
    {
        LeanTween.move(floater, i.transform.position, 1.2f)
            .setEase(LeanTweenType.easeInOutQuad)
            .setOnComplete(() => {
                floater.SetActive(false);
            });
        LeanTween.scale(floater, new Vector3(0,0,0), 0.6f)
            .setDelay(0.6f)
            .setEase(LeanTweenType.easeInOutQuad);

        return LeanTween.delayedCall(1.7f, () => {});
    }
}
