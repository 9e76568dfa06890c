/*
 * Shows one of three profile images: a login button for guests, the user's downloaded picture, or
 * a placeholder. DisplayProfile hides and fades all three, then picks one when the fade ends. It
 * runs on start, once when the user first reports being logged in, and again after a login through
 * the button.
 */
using Purchasing;
using UnityEngine;
using Mgl;

public class ProfilePicController : MonoBehaviour 
{

	public GameObject profileImage;
	public GameObject fbImage;
	public GameObject missingImage;
	bool inited;
	
	// Use this for initialization
	void Start() 
	{
		fbImage.GetComponent<UnityEngine.UI.Button>().onClick.AddListener (LoginFb);
		DisplayProfile ();
	}

	void LoginFb()
	{
		UserConnect.ResetLogin ();

		UserConnect.LoginFb (() => { }).Done (user => {
			State.gameInited = false;


			State.i.InitGame (user).Done(res =>
			{
				DisplayProfile();

				Coola.TrackEvent(new SocialConnectEvent(new LoginModel().SetPlatform("fb"), "map"));

				Nav.GoMap("fb_connect");
			});
		});
	}

	// Update is called once per frame
	void Update()
	{
		if(!inited)
		{
			if(UserModel.i.isLoggedIn)
			{
				inited = true;
				DisplayProfile();
			}
		}
	}


	LTDescr ResetDisplay()
	{
		profileImage.SetActive (false);
		fbImage.SetActive (false);
		missingImage.SetActive (false);

		LeanTween.alpha (profileImage, 0f, 0.3f);
		LeanTween.alpha (fbImage, 0f, 0.3f);

		// Only the last fade is returned, and since all three fades take 0.3 seconds, its
		// completion marks the moment all are hidden.
		return LeanTween.alpha (missingImage, 0f, 0.3f);
	}
		
	void DisplayProfile()
	{
		ResetDisplay ().setOnComplete (() => 
		{
			if (UserModel.i.isGuest) {
				fbImage.SetActive (true);

				LeanTween.alpha (fbImage, 1f, 0.3f);
			} else if (UserModel.i.hasImage) {
				profileImage.SetActive (true);

				LeanLoader.load (UserModel.i.imageUrl, new LLOptions ()
                  .setUseCache (true).setOnLoad (FbImageLoaded));
			} else {
				missingImage.SetActive (true);

				LeanTween.alpha (missingImage, 1f, 0.3f);
			}
		});
	}

	void FbImageLoaded(Texture2D tex)
	{
		// Uses the whole texture with the pivot at its bottom-left corner.
		profileImage.GetComponent<UnityEngine.UI.Image>().sprite = Sprite.Create(tex, new Rect(Vector2.zero, new Vector2(tex.width, tex.height)), Vector2.zero);

		LeanTween.alpha (profileImage, 1f, 0.3f);
	}
}
