/*
 * Shows a pull-to-shoot tutorial. The hand, arrow, shot arrow and text are hidden at start and
 * fade in after one second. 1.6 s later the hand starts bobbing and the shot arrow pulsing until a
 * unit is chosen. Choosing a unit fades everything out, and the first shot logs the tutorial. Both
 * handlers sit on static events, so OnDestroy must remove them.
 */
using System;
using UnityEngine;

public class Pull1FingerTutorialObjectBuilder : LevelObjectBuilder
{
    /// <summary>
    /// Set on the first unit choice; it stops the fade-in and the looping motion from starting.
    /// </summary>
    bool pulled = false;
    bool shot = false;
    string tutorialId;
    Action unitChosenHandler, shotHandler;
    public TMPro.TextMeshPro text;
    public GameObject hand;
    public GameObject arrow;
    public GameObject shotArrow;

	void Start()
	{
		LeanTween.alpha(hand, 0f, 0f);
        LeanTween.alpha(arrow, 0f, 0f);
        LeanTween.alpha(shotArrow, 0f, 0f);
		LeanTween.value(text.gameObject, (val) =>
		{
			text.faceColor = new Color(0f, 0f, 0f, val);
		}, 1f, 0f, 0f);
	}

    public override void enhance(GameObject lvlObj, LevelObjectModel obj, LevelController ctrl)
    {
        try
        {
            text.text = Mgl.I18n.Instance.__("pullToShoot");
           
            tutorialId = obj.GetStringProp("tutorialId");
            Scale(obj.scale);
			// Skipped if a unit was chosen within the first second, as the fade-out has started.
			LeanTween.delayedCall(1f, () =>
			{
				if (pulled)
				{
					return;
				}
                LeanTween.alpha(hand, 1f, 0.3f);
                LeanTween.alpha(arrow, 1f, 0.3f);
                LeanTween.alpha(shotArrow, 1f, 0.3f);
				LeanTween.value(text.gameObject, (val) =>
				{
					text.faceColor = new Color(0f, 0f, 0f, val);
				}, 0f, 1f, 0.3f);
				LeanTween.delayedCall(1.6f, () =>
				{
					if(!pulled)
					{
						// The hand goes 0.5 down and back, 0.8 s each way, without end.
						LeanTween.moveY(hand, hand.transform.position.y - 0.5f, 0.8f).setLoopPingPong();
                        // Grows the shot arrow to 1.3 times its size and back, in the same rhythm.
                        LeanTween.scale(shotArrow, new Vector3(1.3f, 1.3f, 1f), 0.8f).setLoopPingPong();
					}
				});
			});
            // Both handlers are added to static events and removed at destroy.
            unitChosenHandler = () =>
            {
				if (!pulled)
				{
					pulled = true;
					// Cancelling first stops the endless loops; the fades below start afterwards,
					// so they are not cancelled.
					LeanTween.cancel(hand);
                    LeanTween.cancel(shotArrow);
                    LeanTween.alpha(hand, 0f, 0.6f);
                    LeanTween.alpha(arrow, 0f, 0.6f);
                    LeanTween.alpha(shotArrow, 0f, 0.6f);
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
                    // Logging is tied to the shot, not to choosing a unit, and happens once.
                    shot = true;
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
            objectType = "Pull1FingerTutorial",
            position = new PositionModel(lvlObj.transform.localPosition),
            scale = scale
        };
    }
}
