/*
 * Singleton that creates, finds and removes popup prefabs and runs the shared enter and exit
 * tweens. The static constructor adds a host object, and Awake keeps the first instance across
 * scene loads and fills the enum-to-name map. ShowPopup and HidePopup turn an enum into a prefab
 * name and a scene object name. Popups are found again by the "(Clone)" suffix Unity gives
 * instantiated objects, so ShowPopup never makes a second copy of a popup already in the scene.
 */
using UnityEngine;
using RSG;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class PopupController : MonoBehaviour
{
	public static PopupController i;

	Dictionary<Popups, string> popups = new Dictionary<Popups, string>();
	static float stagingY = 0f;
	public static float transitionSpeed = 0.7f;
	AudioClip popupSound;
	float lastPlayed;
	
	static PopupController()
	{
		if (i == null)
		{
			// AddComponent runs Awake at once, which sets i before DropIn or BounceOut need it.
			new GameObject { name = "~PopupController" }.AddComponent<PopupController>();
		}
	}
	
	public static void Create()
	{
		
	}

	
	public static LTDescr DropIn(GameObject content, GameObject overlay)
	{
		i.PlayTransitionSound ();
		if(overlay != null)
			LeanTween.alpha(overlay.transform as RectTransform, 1f, 0.9f).setEase (LeanTweenType.easeInCubic);
		// Content slides to its local origin over transitionSpeed seconds, 0.7 by default;
		// BounceOut sends it up to a local y of 2000 instead.
		return LeanTween.moveLocal(content, Vector3.zero, transitionSpeed).setEase (LeanTweenType.easeOutCubic);
	}

	public static LTDescr BounceOut(GameObject content, GameObject overlay)
	{
		i.PlayTransitionSound ();
		if(overlay != null)
		LeanTween.alpha(overlay.transform as RectTransform, 0f, 0.9f).setEase (LeanTweenType.easeInCubic);
		return LeanTween.moveLocal (content, new Vector3(0f, 2000f, 0f), transitionSpeed).setEase (LeanTweenType.easeInCubic);
	}

	public void PlayTransitionSound()
	{
		// Plays at most once per 0.8 seconds, so two popups swapping at the same moment make one
		// sound, and stays silent while a transition is shown.
		if (Time.time - this.lastPlayed > 0.8f && !TransitionController.isShown) {
			AudioCenter.AudioSource.PlayOneShot (i.popupSound, 3f);
			this.lastPlayed = Time.time;
		}
	}

	void Awake()
	{
		if (i == null) 
		{
			DontDestroyOnLoad (gameObject);
			i = this;
            Init ();
		}
		else if (i != this) 
		{
			Destroy (gameObject);
		}
	}

	// Use this for initialization
	void Start () 
	{
		popupSound = Resources.Load ("Sounds/S006 - swoosh") as AudioClip;
		this.lastPlayed = Time.time;
	}

	void Init()
	{
		try
		{
			// Each name plus "Popup" is a prefab under Prefabs/Popups in Resources, so NO_LIVES
			// loads NoMoreLivesPopup. A duplicate key makes Add throw, which skips the later
			// entries.
			popups.Add(Popups.WIN, "Win");					
			popups.Add(Popups.FAIL, "Fail");
			popups.Add(Popups.NO_LIVES, "NoMoreLives");					
			popups.Add(Popups.MORE_MOVES, "MoreMoves");					
			popups.Add(Popups.MORE_TIME, "MoreTime");					
			popups.Add(Popups.MISSION, "Mission");					
			popups.Add(Popups.SHOP, "Shop");
			popups.Add(Popups.LEADERBOARD, "LeaderBoard");
			popups.Add(Popups.NO_CONNECTION, "NoConnection");
			popups.Add(Popups.CONFIRMATION, "Confirmation");
			popups.Add(Popups.TEAM, "Team");
			popups.Add(Popups.SETTINGS, "Settings");
			popups.Add(Popups.LANGUAGE, "Language");
			popups.Add(Popups.PRIVACY, "Privacy");
			popups.Add(Popups.EULA, "EULA");
			popups.Add(Popups.PLAYER_UNLOCKED, "PlayerUnlocked");
		}
		catch(System.Exception)
		{
			
		}
	}

	public void HideAll()
	{
		foreach (Popups p in popups.Keys) 
		{
			HidePopup(p);
		}
	}

	GameObject FindPopupHost()
	{

		PopupsHost host = FindObjectOfType<PopupsHost>();
		
		if(host != null)
			return host.gameObject;
		return null;
	}

	public Popup ShowPopup(Popups popup, bool closeOthers)
	{
		try
		{
			string popupName = popups[popup] + "Popup";
			GameObject existing = GameObject.Find(popupName + "(Clone)");

			// Returns the live instance instead of creating a second one, and closeOthers is not
			// applied in this case.
			if(existing != null)
			{
				return existing.GetComponent<Popup>();
			}

			GameObject host = FindPopupHost();

			// Without a PopupsHost in the scene, nothing is created and null is returned; an
			// unknown enum throws KeyNotFoundException, which is logged.
			if(host != null)
			{
				if(closeOthers)
					HideAll();
				GameObject obj = Instantiate (Resources.Load("Prefabs/Popups/" + popupName), new Vector3(0, stagingY, 0), Quaternion.identity) as GameObject;
				obj.transform.SetParent(host.transform, false);
				obj.transform.localScale = new Vector3(1f, 1f, 1f);
				obj.SetActive(true);
				// The event name is the lowercased enum plus "_popup", so NO_LIVES gives
				// "no_lives_popup".
				Coola.TrackEvent(new PopupSeenEvent(popup.ToString().ToLower() + "_popup"));
				Popup pc = obj.GetComponent<Popup>();
                
                // The OnShow promise is not awaited; the caller gets the component right away.
                if(pc != null)
                   pc.OnShow();
				
				return pc;
			}	
		}
		catch (System.Exception e)
		{
			Debug.LogError(e);
		}
		return null;
	}

	public Popup HidePopup(Popups popup)
	{
		try
		{
			string popupName = popups[popup] + "Popup";
			GameObject popObj = GameObject.Find(popupName + "(Clone)");

			if(popObj != null)
            {                
				Popup p = popObj.GetComponent<Popup>();
				if (p != null) {
					// The object is destroyed only after OnHide resolves, so the exit tween plays
					// out first, while the component is returned immediately.
					p.OnHide().Done(() => {
						Destroy(popObj);
					});
				}
				return p;
			}
		}
		catch(System.Exception)
		{
			
		}
		
		return null;
	}


}
