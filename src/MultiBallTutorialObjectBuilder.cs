/*
 * Shows a multi-ball tutorial hint, made of text with the level's goal count plus two arrows, and
 * fades it out when the player first shoots. enhance fills the text, reads the tutorial id and
 * hooks the handler to the shot event. OnDestroy unhooks it, and exportModel writes back only the
 * type, position and scale.
 */
using System;
using UnityEngine;

public class MultiBallTutorialObjectBuilder : LevelObjectBuilder
{
    bool shot = false;
    string tutorialId;
    Action shotHandler;
    public TMPro.TextMeshPro text;
    public GameObject arrowRight;
	public GameObject arrowLeft;

    public override void enhance(GameObject lvlObj, LevelObjectModel obj, LevelController ctrl)
    {
        try
        {
            // The goal count from the current level's win requirement is passed as the argument of
            // the localised text.
            text.text = Mgl.I18n.Instance.__("multiBallTut", CurrentLevelModel.i.level.winReq.goals.ToString());
            tutorialId = obj.GetStringProp("tutorialId");
            Scale(obj.scale);
            // The handler is added to a static event and removed at destroy; the shot flag keeps the
            // fade and log to the first shot only.
            shotHandler = () =>
            {
                if (!shot)
                {
                    shot = true;
                    GameConnect.LogTutorial(new TutorialModel(tutorialId));
                    LeanTween.alpha(arrowRight, 0f, 0.6f);
                    LeanTween.alpha(arrowLeft, 0f, 0.6f);
                    LeanTween.value(text.gameObject, (val) =>
                    {
                        // Only the alpha changes: the text stays black while it fades from 1 to 0
                        // over 0.6 s.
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
            objectType = "MultiBallTutorial",
            position = new PositionModel(lvlObj.transform.localPosition),
            scale = scale
        };
    }
}
