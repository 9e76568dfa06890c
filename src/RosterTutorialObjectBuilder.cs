/*
 * Shows a check-the-roster hint. The arrow and text fade in after one second, and five seconds
 * later a finger appears and slides sideways until the roster is opened. Opening the roster logs
 * the tutorial once and fades everything out. The open handler sits on a static event and is
 * removed in OnDestroy.
 */
using System;
using UnityEngine;

public class RosterTutorialObjectBuilder : LevelObjectBuilder
{
    /// <summary>
    /// Set when the roster opens; it gates the fade-in, the finger and the log.
    /// </summary>
    bool shot = false;
    string tutorialId;
    Action openHandler;
    public TMPro.TextMeshPro text;
    public GameObject arrow;
    public GameObject finger;

	/// <summary>
	/// Zero-length tweens make the finger, arrow and text start hidden.
	/// </summary>
	void Start()
	{
        LeanTween.alpha(finger, 0f, 0f);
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
            text.text = Mgl.I18n.Instance.__("checkRoster");
            tutorialId = obj.GetStringProp("tutorialId");
            Scale(obj.scale);
			// Skipped if the roster was opened within the first second, as the fade-out has started.
			LeanTween.delayedCall(1f, () =>
			{
				if (shot)
				{
					return;
				}
				LeanTween.alpha(arrow, 1f, 0.3f);
				LeanTween.value(text.gameObject, (val) =>
				{
					text.faceColor = new Color(0f, 0f, 0f, val);
				}, 0f, 1f, 0.3f);
				LeanTween.delayedCall(5f, () =>
				{
					if(!shot)
					{
    					LeanTween.alpha(finger, 1f, 0.3f);
						// The finger slides 0.8 right of its current local X and back, 0.6 s each
						// way, eased, without end.
						LeanTween.moveLocalX(finger, finger.GetComponent<UnityEngine.Transform>().localPosition.x + 0.8f, 0.6f).setEase(LeanTweenType.easeInOutQuad).setLoopPingPong();
					}
				});
			});
            // Added to a static event and removed at destroy.
            openHandler = () =>
            {
                if (!shot)
                {
                    shot = true;
                    GameConnect.LogTutorial(new TutorialModel(tutorialId));
                    LeanTween.alpha(finger, 0f, 0.6f);
                    LeanTween.alpha(arrow, 0f, 0.6f);
                    LeanTween.value(text.gameObject, (val) =>
                    {
                        text.faceColor = new Color(0f, 0f, 0f, val);
                    }, 1f, 0f, 0.6f);
					// Cancelled only after the 0.6 s fade, because cancelling the finger at once
					// would also stop its fade-out.
					LeanTween.delayedCall(0.6f, () =>
					{
						LeanTween.cancel(finger);
					});
                }
            };
            RosterController.onOpen += openHandler;
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
        finally { }
    }

    void OnDestroy()
    {
        RosterController.onOpen -= openHandler;
    }

    public override LevelObjectModel exportModel(GameObject lvlObj)
    {
        return new LevelObjectModel()
        {
            objectType = "RosterTutorial",
            position = new PositionModel(lvlObj.transform.localPosition),
            scale = scale
        };
    }
}
