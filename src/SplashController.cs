/*
 * Starts the app from the splash scene: it marks the splash as visited, tracks open events,
 * creates the shared State and AudioCenter, starts the map music and restores the locally stored
 * user. A stored user with an id logs in with its saved access token; otherwise the first-open
 * event is tracked and navigation goes to login. Each login path shows the transition, logs in,
 * initializes the game, tracks the login, hides the transition and goes to the map.
 */
using Mgl;
using UnityEngine;

public class SplashController : MonoBehaviour
{
    public AudioClip mapSound;

    void Awake()
    {
        State.beenToSplash = true;
    }

    void Start()
    {
        Coola.TrackEvent(new PageVisitEvent("splash"));
        Coola.TrackEvent(new AppOpened());

        Coola.UiAction("scene-start-splash");

        State.Create();
        AudioCenter.Create();

        AudioCenter.PlayBgSound(mapSound);

        // When GlobalConfig.clearUser is set, the clearing runs before RestoreLocal reads the
        // stored user.
        if (GlobalConfig.clearUser)
        {
            State.ClearUser();
        }

        UserModel.RestoreLocal();
        if (UserModel.i != null && UserModel.i.id != null)
        {
            Debug.Log("SPLASH logging in");
            LoginApi(UserModel.i.dramenoAccessToken);
        }
        else
        {
            Coola.TrackEvent(new AppFirstOpened());
            Debug.Log("SPLASH going login");
            Nav.GoLogin("splash");
        }
    }

    /// <summary>
    /// Same chain as LoginApi, but it resets the login state first and logs in as a guest.
    /// </summary>
    void LoginGuest()
    {
        TransitionController
            .Show(2)
            .Done(() =>
            {
                UserConnect.ResetLogin();
                UserConnect.LoginGuest()
                    .Done((user) =>
                    {
                        State.i.InitGame(user)
                            .Done((res) =>
                            {
                                Coola.TrackEvent(new LoginEvent("guest"));
                                TransitionController.Hide();
                                Nav.GoMap("splash");
                            });
                    });
            });
    }

    void LoginApi(string fabulaAccessToken)
    {
        Debug.Log("LoginApi 1");
        TransitionController
            .Show(2)
            .Done(() =>
            {
                Debug.Log("LoginApi 2");
                UserConnect.LoginApi(
                    new LoginModel()
                        .SetPlatform("fabula")
                        .SetDramenoAccessToken(fabulaAccessToken)
                )
                    .Done((user) =>
                    {
                        Debug.Log("LoginApi 3 " + user.id);
                        State.i.InitGame(user)
                            .Done((res) =>
                            {
                                Coola.TrackEvent(new LoginEvent("fabula"));
                                TransitionController.Hide();
                                Nav.GoMap("splash");
                            });
                    });
            });
    }
}
