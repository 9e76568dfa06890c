/*
 * Slides a roster panel up 580 units to open it and back down to close it, 0.5s each way, and
 * disables play while it is open. The button toggles it, Escape closes it, and the static onOpen
 * callback fires as each opening starts. Update keeps the scroll content tall enough for its
 * children.
 */
using UnityEngine.UI;
using UnityEngine;

public class RosterController : MonoBehaviour
{
    public Button btn;
    public GameObject content;
    VerticalLayoutGroup layout;
    int items;
    /// <summary>
    /// True while either slide runs; CloseRoster refuses to start then, so a close never overlaps
    /// an opening.
    /// </summary>
    bool moving;
    public static System.Action onOpen;

    public static bool isOpen = false;

    void Start()
    {
        isOpen = false;
        gameObject.transform.position = new Vector3(0,0,0);
        btn.onClick.AddListener(ToggleRoster);
        layout = content.GetComponent<VerticalLayoutGroup>();
    }

    void ToggleRoster()
    {
        if (isOpen) CloseRoster();
        else OpenRoster();
    }

    void OpenRoster()
    {
        if (isOpen) return;
        CurrentLevelModel.i.PlayEnabled = false;
        isOpen = true;
        moving = true;

        LeanTween.moveLocalY(gameObject, gameObject.transform.localPosition.y + 580f, 0.5f)
            .setEase(LeanTweenType.easeInCubic)
            .setOnComplete(() => {
                moving = false;
            });
        
        if (onOpen != null) onOpen();
    }

    void CloseRoster()
    {
        // isOpen and PlayEnabled flip back only after the slide lands, so OpenRoster cannot start
        // during a close and the panel's offset stays at 0 or +580.
        if (!isOpen || moving) return;
        moving = true;
        LeanTween.moveLocalY(gameObject, gameObject.transform.localPosition.y - 580f, 0.5f)
            .setEase(LeanTweenType.easeInCubic)
            .setOnComplete(() => {
                moving = false;
                isOpen = false;
                CurrentLevelModel.i.PlayEnabled = true;
            });
    }

    void Update()
    {
        // Resizes only when the child count changes, to 1.25 times the layout's preferred height;
        // for example, a preferred height of 400 gives a height of 500.
        if (items != content.transform.childCount)
        {
            items = content.transform.childCount;
            (content.transform as RectTransform).sizeDelta = new Vector2(
                (content.transform as RectTransform).sizeDelta.x,
                layout.preferredHeight * 1.25f
            );
        }

        if (Input.GetKeyDown(KeyCode.Escape) && isOpen)
        {
            CloseRoster();
        }
    }
}
