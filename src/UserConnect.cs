/*
 * Handles user login and account calls to the game server through one persistent singleton
 * component. The FB, host-page, mock and guest login entry points all hand out the shared
 * loginPromise. LoginApi posts the login, or reads bundled JSON when offline, merges the reply
 * into UserModel.i, saves it to PlayerPrefs under "user" and resolves that promise if it is still
 * pending. The FB route runs FB.Init, then the permission request, then HandleFbLoginResult, which
 * hands the token to afterFb. Fetching the user, pushing user updates and refilling lives each run
 * in a coroutine that settles its own promise.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using Newtonsoft.Json;
using RSG;
using UnityEngine;

public class UserConnect : MonoBehaviour
{
	/// <summary>
	/// Singleton set by the first Awake; the static methods use it to run coroutines and to reach
	/// instance state.
	/// </summary>
	public static UserConnect i;

	/// <summary>
	/// Promise returned by every Login method. LoginApi resolves it only while it is still pending,
	/// and LoginFb and ResetLogin replace it.
	/// </summary>
	private Promise<UserModel> loginPromise = new Promise<UserModel>();

	/// <summary>
	/// Receives the FB access token after a successful FB login; OnFbInitComplete sets it to call
	/// LoginApi.
	/// </summary>
	private Action<string> afterFb;

	/// <summary>
	/// Failure callback from the latest LoginFb call, run on cancel, on error or on an exception.
	/// </summary>
	private static Action afterFbFail;

	/// <summary>
	/// Makes FB.Init run only once; later LoginFb calls go straight to OnFbInitComplete.
	/// </summary>
	private bool fbInited;

	/// <summary>
	/// Marks platforms whose token has been obtained; UpdateSocials starts an FB login only when
	/// "fb" has no entry yet.
	/// </summary>
	private Dictionary<string, bool> socialUpdates = new Dictionary<string, bool>();

	/// <summary>
	/// Runs on first use of any static member and creates an object named ~UserConnect with this
	/// component. AddComponent runs Awake at once, so i is set before that first static call goes
	/// on.
	/// </summary>
	static UserConnect()
	{
		if (i == null)
		{
			GameObject gameObject = new GameObject
			{
				name = "~UserConnect"
			};
			gameObject.AddComponent<UserConnect>();
		}
	}

	/// <summary>
	/// Has no body; calling it only triggers the static constructor, which creates the instance.
	/// </summary>
	public static void Create()
	{
	}

	/// <summary>
	/// Keeps the first instance alive across scene loads and destroys any later duplicate object.
	/// </summary>
	private void Awake()
	{
		if (i == null)
		{
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
			i = this;
		}
		else if (i != this)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	/// <summary>
	/// Registers the current user id with the analytics tracker, using GlobalConfig.coolaKey.
	/// </summary>
	private void IdentifyInCoola()
	{
		com.cooladata.tracking.sdk.unity.CoolaDataTracker.getInstance().setup(GlobalConfig.coolaKey, null, UserModel.i.id);
	}

	/// <summary>
	/// Gives later logins a fresh pending promise; anyone still holding the old promise is not
	/// notified.
	/// </summary>
	public static void ResetLogin()
	{
		i.loginPromise = new Promise<UserModel>();
	}

	private void UpdateSocials()
	{
		UserModel user = UserModel.i;
		if (user.platforms == null)
		{
			return;
		}
		foreach (PlatformModel platform in user.platforms)
		{
			// The "fb" entry is added before the login starts, so a second call skips this
			// platform.
			if (platform.platform == "fb" && !socialUpdates.ContainsKey("fb"))
			{
				socialUpdates.Add("fb", true);
				afterFb = delegate(string at)
				{
					UserModel userModel = new UserModel();
					userModel.platforms = new List<PlatformModel>();
					userModel.platforms.Add(new PlatformModel("fb", at));
					UpdateUser(userModel);
				};
				// The empty failure callback replaces afterFbFail, so a failed FB login started
				// here does nothing further.
				LoginFb(delegate
				{
				});
			}
		}
	}

	/// <summary>
	/// Stores onFail, replaces loginPromise and initialises FB only on the first call;
	/// OnFbInitComplete then requests the login.
	/// </summary>
	public static Promise<UserModel> LoginFb(Action onFail)
	{
		afterFbFail = onFail;
		i.loginPromise = new Promise<UserModel>();
		if (!i.fbInited)
		{
			i.fbInited = true;
			FB.Init(i.OnFbInitComplete);
		}
		else
		{
			i.OnFbInitComplete();
		}
		return i.loginPromise;
	}

	/// <summary>
	/// Asks the host page, through Application.ExternalCall, to run its login function, and returns
	/// loginPromise without replacing it.
	/// </summary>
	public static Promise<UserModel> LoginJs()
	{
		Application.ExternalCall("SlideSoccerSagaLogin");
		return i.loginPromise;
	}

	/// <summary>
	/// Passes a fixed string to State.i.LoginJs instead of calling out to the page.
	/// </summary>
	public static Promise<UserModel> LoginMock()
	{
		State.i.LoginJs("mock&1.0.0&1234");
		return i.loginPromise;
	}

	/// <summary>
	/// Starts a guest LoginApi call; the caller waits on loginPromise, which LoginApi resolves on
	/// success.
	/// </summary>
	public static Promise<UserModel> LoginGuest()
	{
		LoginApi(new LoginModel().SetPlatform("guest"));
		return i.loginPromise;
	}

	/// <summary>
	/// Points afterFb at an FB-platform LoginApi call that carries the token, then asks for the
	/// public_profile, email and user_friends permissions.
	/// </summary>
	private void OnFbInitComplete()
	{
		afterFb = delegate(string at)
		{
			LoginApi(new LoginModel().SetPlatform("fb").SetFbAccessToken(at));
		};
		FB.LogInWithReadPermissions(new List<string>
		{
			"public_profile",
			"email",
			"user_friends"
		}, HandleFbLoginResult);
	}

	/// <summary>
	/// On cancel or error only afterFbFail runs and the promise stays pending. Any exception, such
	/// as a missing access_token key, is logged and ends the same way.
	/// </summary>
	private void HandleFbLoginResult(IResult result)
	{
		try
		{
			if (result.Cancelled || result.Error != null)
			{
				if (afterFbFail != null)
				{
					afterFbFail();
				}
				return;
			}
			UserModel.i.fbAccessToken = (result.ResultDictionary["access_token"] as string);
			if (!socialUpdates.ContainsKey("fb"))
			{
				socialUpdates.Add("fb", true);
			}
			else
			{
				socialUpdates["fb"] = true;
			}
			if (afterFb != null)
			{
				afterFb(UserModel.i.fbAccessToken);
			}
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogError(e);
			if (afterFbFail != null)
			{
				afterFbFail();
			}
		}
	}

	/// <summary>
	/// Reads the user JSON saved by LoginApiProc and returns its dramenoAccessToken.
	/// PlayerPrefs.GetString returns an empty string for a missing key, so on a first run this
	/// returns null.
	/// </summary>
	public static string ExtractFabToken()
	{
		string storedUser = PlayerPrefs.GetString("user");
		if (storedUser != null && storedUser != string.Empty)
		{
			UserModel userModel = JsonConvert.DeserializeObject<UserModel>(storedUser);
			return userModel.dramenoAccessToken;
		}
		return null;
	}

	/// <summary>
	/// Adds any stored dramenoAccessToken and the client version to the login, then sends it. It
	/// returns its own promise, separate from loginPromise, and both settle on success.
	/// </summary>
	public static Promise<UserModel> LoginApi(LoginModel login)
	{
		string fabToken = ExtractFabToken();
		if (fabToken != null)
		{
			login.SetDramenoAccessToken(fabToken);
		}
		login.SetClientVersion(GlobalConfig.version);
		Promise<UserModel> promise = new Promise<UserModel>();
		if (!GlobalConfig.offline)
		{
			i.StartCoroutine(i.LoginApiReq(promise, login));
		}
		else
		{
			// Offline, the bundled Offline/login JSON is processed as the reply and both promises
			// resolve at once.
			string json = Utils.LoadResourceJsonfile("Offline/login");
			i.LoginApiProc(json, login);
			UserModel userModel = Utils.FromJson<UserModel>(json);
			// loginPromise may already be settled by an earlier login, so it is only resolved
			// while pending.
			if (i.loginPromise.CurState == PromiseState.Pending)
			{
				i.loginPromise.Resolve(userModel);
			}
			promise.Resolve(userModel);
		}
		return promise;
	}

	/// <summary>
	/// Applies a login reply: merges it into UserModel.i and saves the merged user as JSON under
	/// "user", which ExtractFabToken reads on the next login. It then updates power cells and user
	/// config and binds the user context.
	/// </summary>
	private void LoginApiProc(string res, LoginModel login)
	{
		// A "fabula" login leaves currentLoginPlaform unchanged; any other platform is recorded.
		if (login.platform != "fabula")
		{
			UserModel.i.currentLoginPlaform = login.platform;
		}
		UserModel.LoadApiData(Utils.FromJson<UserModel>(res));
		string text = Utils.ToJson(UserModel.i);
		PlayerPrefs.SetString("user", text);
		if (GlobalConfig.debug)
		{
			UnityEngine.Debug.Log("User to prefs => " + UserModel.i.id);
		}
		PlayerPrefs.Save();
		// isLoggedIn is set after the check below, so a player not logged in yet is identified.
		UserModel.i.UpdatePowerCells();
		GlobalConfig.ConfigUser(UserModel.i.id);
		UserCtxHolder.Bind(UserModel.i);
		if (!UserModel.i.isLoggedIn)
		{
			IdentifyInCoola();
		}
		UserModel.i.isLoggedIn = true;
	}

	/// <summary>
	/// Posts the login to baseUrl/game/{game}/{team}/login after calling GlobalConfig.Config().
	/// </summary>
	private IEnumerator LoginApiReq(Promise<UserModel> promise, LoginModel login)
	{
		GlobalConfig.Config();
		string url = GlobalConfig.baseUrl + "/game/" + GlobalConfig.game + "/" + GlobalConfig.team + "/login";
		WWW www = Utils.wwwPost(url, login);
		yield return www;
		Utils.PrintWWW(www);
		// An empty reply is tracked as a bad server response and leads to Nav.GoLogin with
		// "failed_connect"; neither promise is settled.
		if (www.text == string.Empty)
		{
			Coola.TrackEvent(new ErrorEvent(ErrorType.bad_server_response, url, www.error, login));
			Nav.GoLogin("failed_connect");
			yield break;
		}
		Nav.HidePopup(Popups.NO_CONNECTION);
		LoginApiProc(www.text, login);
		if (loginPromise.CurState == PromiseState.Pending)
		{
			loginPromise.Resolve(UserModel.i);
		}
		promise.Resolve(UserModel.i);
	}

	/// <summary>
	/// Posts user changes and returns a promise that UpdateUserReq settles. Offline, no request is
	/// made and the promise stays pending.
	/// </summary>
	public static Promise<UserModel> UpdateUser(UserModel user)
	{
		Promise<UserModel> promise = new Promise<UserModel>();
		if (!GlobalConfig.offline)
		{
			i.StartCoroutine(i.UpdateUserReq(promise, user));
		}
		return promise;
	}

	/// <summary>
	/// Merges the reply into UserModel.i and binds the user context again through
	/// UserCtxHolder.Bind.
	/// </summary>
	private void UpdateUserProc(string res)
	{
		UserModel.LoadApiData(Utils.FromJson<UserModel>(res));
		UserCtxHolder.Bind(UserModel.i);
	}

	/// <summary>
	/// Posts to baseUrl/game/{game}/{team}/{user.id}, so user.id must be set.
	/// </summary>
	private IEnumerator UpdateUserReq(Promise<UserModel> promise, UserModel user)
	{
		GlobalConfig.Config();
		string url = GlobalConfig.baseUrl + "/game/" + GlobalConfig.game + "/" + GlobalConfig.team + "/" + user.id;
		WWW www = Utils.wwwPost(url, user);
		yield return www;
		// An empty response is tracked and ends the update without parsing it or resolving the
		// promise.
		if (www.text == string.Empty)
		{
			Coola.TrackEvent(new ErrorEvent(ErrorType.bad_server_response, url, www.error, user));
			yield break;
		}
		UpdateUserProc(www.text);
		promise.Resolve(UserModel.i);
	}

	/// <summary>
	/// Fetches the user from gamesApiUrl and resolves with the parsed reply; unlike the update
	/// calls, it does not merge the reply into UserModel.i.
	/// </summary>
	private IEnumerator GetUserReq(Promise<UserModel> promise)
	{
		string url = GlobalConfig.gamesApiUrl;
		WWW www = Utils.wwwGet(url);
		yield return www;
		Utils.PrintWWW(www);
		// On an empty reply it shows the no-connection popup, waits 5 seconds and starts a new
		// request with the same promise. This repeats until a reply arrives, and the popup is
		// hidden then.
		if (www.text == string.Empty)
		{
			Coola.TrackEvent(new ErrorEvent(ErrorType.bad_server_response, url, www.error));
			Nav.ShowPopup(Popups.NO_CONNECTION, false, true);
			yield return new WaitForSeconds(5f);
			i.StartCoroutine(i.GetUserReq(promise));
		}
		else
		{
			Nav.HidePopup(Popups.NO_CONNECTION);
			UserModel userModel = Utils.FromJson<UserModel>(www.text);
			promise.Resolve(userModel);
		}
	}

	/// <summary>
	/// Offline, the bundled Offline/user JSON resolves the promise at once.
	/// </summary>
	public static Promise<UserModel> GetUser()
	{
		Promise<UserModel> promise = new Promise<UserModel>();
		if (!GlobalConfig.offline)
		{
			i.StartCoroutine(i.GetUserReq(promise));
		}
		else
		{
			string json = Utils.LoadResourceJsonfile("Offline/user");
			UserModel userModel = JsonConvert.DeserializeObject<UserModel>(json);
			promise.Resolve(userModel);
		}
		return promise;
	}

	/// <summary>
	/// Merges the reply's user into UserModel.i and refreshes the user context, then returns the
	/// parsed result so the caller can read purchaseResult.
	/// </summary>
	private LevelInteractionModel RefillLivesProc(string res)
	{
		LevelInteractionModel result = JsonConvert.DeserializeObject<LevelInteractionModel>(res);
		UserModel.LoadApiData(result.user);
		UserCtxHolder.Rebind();
		return result;
	}

	/// <summary>
	/// Builds the refill URL: lives 3 gives gamesApiUrl/lives/refill/3, while 0 or less leaves the
	/// count off.
	/// </summary>
	private IEnumerator RefillLivesReq(Promise<UserModel> promise, int lives)
	{
		string url = GlobalConfig.gamesApiUrl + "/lives/refill";
		if (lives > 0)
		{
			url = url + "/" + lives;
		}
		WWW www = Utils.wwwPost(url);
		yield return www;
		Utils.PrintWWW(www);
		// An empty reply gets the same popup, 5-second wait and retry with the same promise as in
		// GetUserReq.
		if (www.text == string.Empty)
		{
			Coola.TrackEvent(new ErrorEvent(ErrorType.bad_server_response, url, www.error));
			Nav.ShowPopup(Popups.NO_CONNECTION, false, true);
			yield return new WaitForSeconds(5f);
			i.StartCoroutine(i.RefillLivesReq(promise, lives));
			yield break;
		}
		Nav.HidePopup(Popups.NO_CONNECTION);
		// The user data is applied before the check, so it is merged even when the purchase is
		// rejected.
		LevelInteractionModel result = RefillLivesProc(www.text);
		// Only a purchaseResult of exactly "success" resolves the promise; any other value rejects
		// it with a plain Exception.
		if (result.purchaseResult == "success")
		{
			promise.Resolve(UserModel.i);
		}
		else
		{
			promise.Reject(new Exception());
		}
	}

	public static Promise<UserModel> RefillLives()
	{
		return RefillLives(0);
	}

	public static Promise<UserModel> RefillLives(int lives)
	{
		Promise<UserModel> promise = new Promise<UserModel>();
		if (!GlobalConfig.offline)
		{
			i.StartCoroutine(i.RefillLivesReq(promise, lives));
		}
		else
		{
			// Offline, the bundled Offline/refilllives JSON is applied and the promise resolves
			// without checking purchaseResult.
			string json = Utils.LoadResourceJsonfile("Offline/refilllives");
			i.RefillLivesProc(json);
			UserModel userModel = JsonConvert.DeserializeObject<UserModel>(json);
			promise.Resolve(userModel);
		}
		return promise;
	}
}
