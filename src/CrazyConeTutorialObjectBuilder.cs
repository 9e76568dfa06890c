/*
 * Shows a localized tutorial hint with an arrow next to a cone until the player's first shot.
 * Start hides both at once, and enhance sets the text and id and schedules a fade-in after one
 * second. The handler on ProxyDragAndShoot.onShoot logs the tutorial and fades both out once, and
 * OnDestroy detaches that handler.
 */
using System;
using UnityEngine;
using TMPro;

public class CrazyConeTutorialObjectBuilder : LevelObjectBuilder
{
    public TextMeshPro text;
    public GameObject arrow;
    private bool shot;
    private string tutorialId;
    private Action shotHandler;

    void Start()
    {
        // Zero-duration tweens hide the arrow and the text at once; the text fades through the
        // alpha of its face colour, which stays black.
        LeanTween.alpha(arrow, 0f, 0f);
        LeanTween.value(text.gameObject, (float val) => { text.faceColor = new Color(0, 0, 0, val); }, 1f, 0f, 0f);
    }

    public override void enhance(GameObject lvlObj, LevelObjectModel obj, LevelController ctrl)
    {
        try
        {
            text.text = Mgl.I18n.Instance.__("crazyCone");
            tutorialId = obj.GetStringProp("tutorialId");
            Scale(obj.scale);

            // Skipped if a shot within the first second has started the fade-out.
            LeanTween.delayedCall(1f, () =>
            {
                if (shot)
                {
                    return;
                }
                // The fade-in takes 0.3 s, while the fade-out after a shot takes 0.6 s.
                LeanTween.alpha(arrow, 1f, 0.3f);
                LeanTween.value(text.gameObject, (float val) => { text.faceColor = new Color(0, 0, 0, val); }, 0f, 1f, 0.3f);
            });

            // The hint is logged and fades only on the first shot; later shots do nothing. The
            // handler is added to a static event and removed at destroy.
            shotHandler = () =>
            {
                if (!shot)
                {
                    shot = true;
                    GameConnect.LogTutorial(new TutorialModel(tutorialId));
                    LeanTween.alpha(arrow, 0f, 0.6f);
                    LeanTween.value(text.gameObject, (float val) => { text.faceColor = new Color(0, 0, 0, val); }, 1f, 0f, 0.6f);
                }
            };
            ProxyDragAndShoot.onShoot += shotHandler;
        }
        catch (Exception e)
        {
            // Unlike the other builders, failures here are logged rather than swallowed.
            Debug.LogError(e);
        }
    }

    void OnDestroy()
    {
        ProxyDragAndShoot.onShoot -= shotHandler;
    }

    public override LevelObjectModel exportModel(GameObject lvlObj)
    {
        LevelObjectModel model = new LevelObjectModel();
        model.objectType = "CrazyConeTutorial";
        model.position = new PositionModel(lvlObj.transform.localPosition);
        model.scale = scale;

        return model;
    }
}
