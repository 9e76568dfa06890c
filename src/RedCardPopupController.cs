/*
 * Drives a one-shot tutorial popup: Start stores the instance in i, places it at y 15 and sets its
 * localized text. Static Show, which needs i, marks the tutorial seen and saves it, slides the
 * popup to the origin in 0.25s, then after 0.7s slides it to y -15.
 */
using Mgl;
using UnityEngine;

public class RedCardPopupController : MonoBehaviour
{
    public TMPro.TextMeshPro text;
    public GameObject card;
    public static RedCardPopupController i;

    void Start()
    {
        i = this;

        gameObject.transform.position = new Vector3(0,15f,0);
        try {
            text.text = Mgl.I18n.Instance.__("redCard");
        } catch (System.Exception e) {}
    }

    public static void Show()
    {
        UserModel.i.gameState.seenRedCardTut = true;
        UserModel.StoreLocal();

        LeanTween.moveLocal(i.gameObject, Vector3.zero, 0.25f)
            .setOnComplete(() => {
                LeanTween.moveLocal(i.gameObject, new Vector3(0,-15f,0), 0.25f)
                    .setDelay(0.7f);
            });
    }
}
