using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using RSG;
using Mgl;

public class LoginController : MonoBehaviour {
	public Button fb, guest;
	public GameObject btns;

	void Awake(){
		State.beenToLogin = true;
	}

	void Start () {
		TransitionController.Hide ();
		Coola.TrackEvent (new PageVisitEvent("login"));
		fb.onClick.AddListener (LoginFb);
		guest.onClick.AddListener (LoginGuest);
	}
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)){
			Application.Quit();
		}
	}

	/// <summary>
	/// The button is disabled to block repeated taps and enabled again only if login fails. The
	/// fail callback also hides the transition screen when the Facebook login is cancelled or fails.
	/// </summary>
	void LoginFb(){
		fb.interactable = false;
		TransitionController.Show ().Done (() => {
			UserConnect.ResetLogin();
			UserConnect.LoginFb (() => {
				TransitionController.Hide();
				fb.interactable = true;
			}).Done((UserModel user) => {
				if(user.isSignup){
					Coola.TrackEvent (new SignupEvent (new LoginModel().SetPlatform("fb")));
				}
				Coola.TrackEvent (new LoginEvent ("fb"));
				Coola.TrackEvent (new SocialConnectEvent (new LoginModel().SetPlatform("fb"), "login"));
				State.i.InitGame(user).Done((string res) => {
					Nav.GoMap("login");
				});
			}, (Exception e) => {
				fb.interactable = true;
			});
		});
	}
	/// <summary>
	/// Guest login records a signup event only for a new player. The transition screen is hidden
	/// only after game state has been set up.
	/// </summary>
	void LoginGuest(){
		guest.interactable = false;
		TransitionController.Show ().Done (() => {
			UserConnect.ResetLogin();
			UserConnect.LoginGuest ().Done((UserModel user) => {
				if(user.isSignup){
					Coola.TrackEvent (new SignupEvent (new LoginModel().SetPlatform("guest")));
				}
				Coola.TrackEvent (new LoginEvent ("guest"));
				State.i.InitGame(user).Done((string res) => {
					TransitionController.Hide();
					Nav.GoMap("login");
				});
			}, (Exception e) => {
				guest.interactable = true;
			});
		});
	}
}
