/*
 * Shows a score-here hint, made of an arrow, a goal marker and text. It is hidden at start and
 * fades in after one second. Choosing a unit fades it out, and the first shot logs the tutorial.
 * The two handlers track these events separately, each with its own flag.
 */
using System;
using UnityEngine;

public class ScoreHereTutorialObjectBuilder : LevelObjectBuilder
{
    /// <summary>
    /// Set on the first unit choice; it blocks the fade-in and any repeat of the fade-out.
    /// </summary>
    bool pulled = false;
    /// <summary>
    /// Set on the first shot so the tutorial is logged only once.
    /// </summary>
    bool shot = false;
    string tutorialId;
    Action unitChosenHandler, shotHandler;
    public TMPro.TextMeshPro text;
    public GameObject arrow;
    public GameObject goal;

	/// <summary>
	/// Zero-length tweens hide all three pieces at once, so the fade-in starts from transparent.
	/// </summary>
	void Start()
	{
		LeanTween.alpha(arrow, 0f, 0f);
        LeanTween.alpha(goal, 0f, 0f);
		LeanTween.value(text.gameObject, (val) =>
		{
			text.faceColor = new Color(0f, 0f, 0f, val);
		}, 1f, 0f, 0f);
	}

    public override void enhance(GameObject lvlObj, LevelObjectModel obj, LevelController ctrl)
    {
        try
        {
            text.text = Mgl.I18n.Instance.__("scoreHere");
            tutorialId = obj.GetStringProp("tutorialId");
            Scale(obj.scale);
            LeanTween.delayedCall(1f, () =>
            {
                if (pulled)
                {
                    return;
                }
                // Fades in over 0.3 s after the one-second delay.
                LeanTween.alpha(arrow, 1f, 0.3f);
                LeanTween.alpha(goal, 1f, 0.3f);
                LeanTween.value(text.gameObject, (val) =>
                {
                    text.faceColor = new Color(0f, 0f, 0f, val);
                }, 0f, 1f, 0.3f);
            });
            // Choosing a unit within the first second starts the fade-out, so the later fade-in
            // is skipped. Both handlers are added to static events and removed at destroy.
            unitChosenHandler = () =>
            {
                if (!pulled)
                {
                    pulled = true;
                    // The fade-out takes 0.6 s, twice as long as the fade-in; the text stays black
                    // while its alpha drops.
                    LeanTween.alpha(arrow, 0f, 0.6f);
                    LeanTween.alpha(goal, 0f, 0.6f);
                    LeanTween.value(text.gameObject, (val) =>
                    {
                        text.faceColor = new Color(0f, 0f, 0f, val);
                    }, 1f, 0f, 0.6f);

                }
            };
            ProxyDragAndShoot.onUnitChosen += unitChosenHandler;
			shotHandler = () =>
            {
                if (!shot)
                {
                    shot = true;
                    // Logging checks only shot, not pulled.
                    GameConnect.LogTutorial(new TutorialModel(tutorialId));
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
        ProxyDragAndShoot.onUnitChosen -= unitChosenHandler;
        ProxyDragAndShoot.onShoot -= shotHandler;
    }

    public override LevelObjectModel exportModel(GameObject lvlObj)
    {
        return new LevelObjectModel()
        {
            objectType = "ScoreHereTutorial",
            position = new PositionModel(lvlObj.transform.localPosition),
            scale = scale
        };
    }
}
