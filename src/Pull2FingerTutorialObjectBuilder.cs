/*
 * Level object that plays a two-step aiming tutorial. enhance sets the localized captions, hides
 * the second step, and schedules timed hints that move the right hand and reveal the left hand and
 * second caption. The last hint then swings the hand and shot arrow in loops. Choosing a unit or
 * shooting fades everything out, and the first shot also logs the tutorial id. exportModel writes
 * back only the type, position and scale.
 */
using UnityEngine;

public class Pull2FingerTutorialObjectBuilder : LevelObjectBuilder 
{	
	private bool pulled = false;
	private bool shot = false;
	
	private string tutorialId;
	private System.Action unitChosenHandler, shotHandler;
	
	public TMPro.TextMeshPro text1;
	public TMPro.TextMeshPro text2;
	
	public GameObject rightHand;
	public GameObject leftHand;
	
	public GameObject arrow1;
	public GameObject arrow2;
	public GameObject shotArrow;
	
	void HideAll()
	{
		// Cancels the hand and shot arrow tweens first so the ping-pong loops stop before the
		// fade.
		LeanTween.cancel(rightHand);
		LeanTween.cancel(leftHand);
		LeanTween.cancel(shotArrow);
		
		LeanTween.alpha(rightHand, 0f, 0.6f);
		LeanTween.alpha(leftHand, 0f, 0.6f);
		LeanTween.alpha(arrow1, 0f, 0.6f);
		LeanTween.alpha(arrow2, 0f, 0.6f);
		LeanTween.alpha(shotArrow, 0f, 0.6f);
		
		// faceColor alpha is a byte, so dividing by 255 gives the 0 to 1 start value; an alpha of
		// 255 starts the fade at 1.
		LeanTween.value(text1.gameObject, (float val) => {
				text1.faceColor = new Color(0, 0, 0, val);
			}, text1.faceColor.a / 255f, 0f, 0.6f);
		
		LeanTween.value(text2.gameObject, (float val) => {
				text2.faceColor = new Color(0, 0, 0, val);
			}, text2.faceColor.a / 255f, 0f, 0.6f);
	}
	
	public override void enhance (GameObject lvlObj, LevelObjectModel obj, LevelController ctrl)
	{
		try
		{			
			text1.text = Mgl.I18n.Instance.__("pull2FingerTutHold");
			text2.text = Mgl.I18n.Instance.__("pull2FingerTutAim");
			
			// The second-step caption, arrow and left hand start invisible and appear with the 3.2
			// second hint.
			text2.faceColor = new Color(0, 0, 0, 0);
			arrow2.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
			leftHand.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
			
			tutorialId = obj.GetStringProp("tutorialId");
			
			Scale(obj.scale);
			
			// Each hint checks a flag when it fires: the 1.6 and 3.8 second hints are skipped once
			// a unit is chosen, and the 3.2 second hint once a shot is made.
			LeanTween.delayedCall(1.6f, () =>
				{
					if(!pulled)
					{
						LeanTween.moveX(rightHand, rightHand.transform.position.x + 0.5f, 0.8f);
						LeanTween.scale(shotArrow, new Vector3(1.3f, 1.3f, 1f), 0.8f);
					}
				});
			
			LeanTween.delayedCall(3.2f, () =>
				{
					if(!shot)
					{
						LeanTween.alpha(leftHand, 1f, 0.6f);
						LeanTween.alpha(arrow2, 1f, 0.6f);
			
						LeanTween.value(text2.gameObject, (float val) => {
							text2.faceColor = new Color(0, 0, 0, val);
						}, 0f, 1f, 0.6f);
						
						LeanTween.rotate(shotArrow, new Vector3(0f, 0f, 6f), 0.3f);
					}
				});
			
			LeanTween.delayedCall(3.8f, () =>
				{
					if(!pulled)
					{
						LeanTween.moveX(leftHand, leftHand.transform.position.x - 0.8f, 0.8f).setLoopPingPong();
						LeanTween.rotate(shotArrow, new Vector3(0f, 0f, 25f), 0.8f).setLoopPingPong();
					}
				});
			
			// Either event hides the tutorial, and each flag makes sure its handler acts only
			// once. Both handlers are added to static events and removed at destroy.
			unitChosenHandler = () => 
				{
					if(!pulled)
					{
						pulled = true;
						HideAll();
					}
				};
			ProxyDragAndShoot.onUnitChosen += unitChosenHandler;
			
			shotHandler = () => 
			{				
				if(!shot)
				{
					shot = true;
					HideAll();
					
					GameConnect.LogTutorial(new TutorialModel(tutorialId));
				}
			};
			ProxyDragAndShoot.onShoot += shotHandler;
		}
		catch(System.Exception e)
		{
			Debug.LogError(e);
		}
	}
	
	void OnDestroy()
	{
		// Removal matches because the same delegate instances stored in fields are passed back.
		ProxyDragAndShoot.onUnitChosen -= unitChosenHandler;
		ProxyDragAndShoot.onShoot -= shotHandler;
	}
	
	public override LevelObjectModel exportModel (GameObject lvlObj)
	{
		return new LevelObjectModel()
		{ 
			objectType = "Pull2FingerTutorial",
			position = new PositionModel(lvlObj.transform.localPosition),				
			scale = scale
		};
	}
}
