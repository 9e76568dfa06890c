/*
 * Shows a referee tutorial hint, made of an arrow and text. It is hidden at start, fades in after
 * one second and fades out on the first shot, which also logs the tutorial. The shot handler is
 * removed in OnDestroy, and exportModel keeps only the type, position and scale.
 */
using System;
using UnityEngine;

public class RefereeTutorialObjectBuilder : LevelObjectBuilder
{
    bool shot = false;
    string tutorialId;
    Action shotHandler;
    public TMPro.TextMeshPro text;
    public GameObject arrow;

	/// <summary>
	/// Zero-length tweens hide both pieces at once, so the one-second fade-in begins from
	/// transparent.
	/// </summary>
	void Start()
	{
        LeanTween.alpha(arrow, 0f, 0f);
		LeanTween.value(text.gameObject, (val) =>
		{
			text.faceColor = new Color(0f, 0f, 0f, val);
		}, 1f, 0f, 0f);
	}

    public override void enhance(GameObject lvlObj, LevelObjectModel obj, LevelController ctrl)
    {
        try
        {
            text.text = Mgl.I18n.Instance.__("refereeTut");
            tutorialId = obj.GetStringProp("tutorialId");
            Scale(obj.scale);
			// A shot within the first second has started the fade-out, so the delayed fade-in is
			// skipped then.
			LeanTween.delayedCall(1f, () =>
			{
				if (shot)
				{
					return;
				}
				// The fade-in takes 0.3 s; the fade-out takes 0.6 s.
				LeanTween.alpha(arrow, 1f, 0.3f);
				LeanTween.value(text.gameObject, (val) =>
				{
					text.faceColor = new Color(0f, 0f, 0f, val);
				}, 0f, 1f, 0.3f);
			});
            // Added to a static event and removed at destroy; the shot flag limits the log and
            // fade-out to the first shot.
            shotHandler = () =>
            {
                if (!shot)
                {
                    shot = true;
                    // Logs the tutorial even when the shot came before the hint showed.
                    GameConnect.LogTutorial(new TutorialModel(tutorialId));
                    LeanTween.alpha(arrow, 0f, 0.6f);
                    LeanTween.value(text.gameObject, (val) =>
                    {
                        // The text stays black; its alpha runs from 1 to 0.
                        text.faceColor = new Color(0f, 0f, 0f, val);
                    }, 1f, 0f, 0.6f);
                }
            };
            ProxyDragAndShoot.onShoot += shotHandler;
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
        finally { }
    }

    void OnDestroy()
    {
        ProxyDragAndShoot.onShoot -= shotHandler;
    }

    public override LevelObjectModel exportModel(GameObject lvlObj)
    {
        return new LevelObjectModel()
        {
            objectType = "RefereeTutorial",
            position = new PositionModel(lvlObj.transform.localPosition),
            scale = scale
        };
    }
}
