/*
 * Runs game startup from one persistent Unity object. The static constructor spawns it, and Awake
 * keeps only the first instance, which sets the locale and opens a deep-link session. InitGame
 * loads players and seasons in parallel, then loads levels around the user's progress before
 * resolving a shared ready promise and starting purchasing, notifications, ads and a 30-second
 * user refresh. Unity lifecycle callbacks sync data on focus, forward pause state to ads, save the
 * user on disable and send analytics on quit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mgl ;
using RSG ;

public class State : MonoBehaviour
{

  public static State i ;
  public static bool beenToSplash = false ;
  public static bool beenToLogin = false ;
  public Purchaser purchaser ;
  public static Promise<string> isReadyPromise = new Promise<string>() ;
  public static bool gameInited = false ;
  public static Action onGameInited ;

  /// <summary>
  /// Runs on first use of the State type. PlayerPrefs are wiped first when configured, and
  /// AddComponent triggers Awake, which assigns i.
  /// </summary>
  static State ()
  {
    if (GlobalConfig.clearUser) {
      ClearUser () ;
    }
    if (i == null) {
      new GameObject () {
        name = "~State"
      }.AddComponent<State> () ;
    }
  }

  /// <summary>
  /// The body is empty; calling it only forces the static constructor to run.
  /// </summary>
  public static void Create ()
  {
  }

  public static void ClearUser ()
  {
    PlayerPrefs.DeleteAll();
    PlayerPrefs.Save () ;
  }

  void Awake ()
  {
    UnityEngine.CrashLog.CrashReporting.Init(GlobalConfig.teamProps.unityProjectId, GlobalConfig.version, string.Empty) ;
    // The first instance survives scene loads and owns the Purchaser, and any later copy destroys
    // its own GameObject.
    if (i == null) {
      DontDestroyOnLoad (gameObject) ;
      i = this ;
      purchaser = gameObject.AddComponent<Purchaser>() ;
      Init () ;
    } else if (i != this) {
      Destroy (gameObject) ;
    }
  }

  public static void SetLocale ()
  {
    SetLocale(null) ;
  }

  static string LangToLocale (SystemLanguage lang)
  {
    switch (lang) {
    case SystemLanguage.English:
      return "en-US" ;
    case SystemLanguage.Spanish:
      return "es-ES" ;
    default:
      return "en-US" ;
    }
  }

  static string FixLocale (string locale)
  {
    // es-PE maps to es-ES, and any locale missing from I18n.locales falls back to en-US.
    if (locale == "es-PE") {
      return "es-ES" ;
    } else if (Array.IndexOf (I18n.locales, locale) > -1) {
      return locale ;
    } else {
      return "en-US" ;
    }
  }

  public static void SetLocale (string locale)
  {
    Debug.Log("[LOCALE] setting locale " + locale) ;
    // The given locale wins, then the one stored in PlayerPrefs, then one derived from the system
    // language, so Spanish gives es-ES. Reading StoredLocale also replaces UserModel.i with the
    // stored user before the locale is written onto it.
    if (locale == null) {
      locale = UserModel.StoredLocale ;
      if (locale == null) {
        var lang = Application.systemLanguage;
        locale = FixLocale(LangToLocale(lang)) ; // just use language, don't care about country
      }
      Debug.Log("[LOCALE] " + locale) ;
    }
    UserModel.i.gameState.locale = locale ;
    UserModel.StoreLocal () ;
    I18n.SetLocale (locale) ;
    // With locale es-ES the flag path becomes Images/FlagES-ES.
    StateCtxHolder.Ctx.LocaleFlag = "Images/Flag" + locale.ToUpper() ;
  }

  void Init ()
  {
    SetLocale () ;
    try {
      Debug.Log ("[BRANCH] Branch init: " + BranchData.Instance.branchUri) ;
      Branch.initSession(delegate(Dictionary<string, object> parameters, string error) {
        if (error != null) {
          Debug.Log ("[BRANCH] Branch error: " + error) ;
        } else if (parameters.Count > 0) {
          Debug.Log ("[BRANCH] Branch initializing") ;
          try {
            // The branch_initialized key stops deep-link parameters from being copied twice. Keys
            // lose "+" and "~", so "+referrer" is stored as branch_referrer.
            if (!Coola.sessionProps.ContainsKey("branch_initialized")) {
              Coola.sessionProps.Add("branch_initialized", true) ;
              foreach (var key in parameters.Keys) {
                var nkey = key.Replace("+", string.Empty).Replace("~", string.Empty) ;
                Coola.sessionProps.Add("branch_" + nkey, parameters[key]) ;
                Debug.Log("[BRANCH] added param " + nkey + "=" + parameters[key]);
              }
              if (parameters.ContainsKey("+referrer")) {
                Coola.sessionProps.Add("{u}referrer", parameters["+referrer"]) ;
              }
            } else {
              Debug.Log ("[BRANCH] Branch already initialized") ;
            }
          } catch (Exception e) {
            Debug.Log(e) ;
          }
        }
      });
    } catch (Exception e) {
      Debug.Log(e) ;
    }
  }

  IEnumerator SampleState ()
  {
    while (true) {
      // Every 30 seconds the user is refetched, merged through LoadApiData and rebound. The loop
      // runs as long as the coroutine lives.
      yield return new WaitForSeconds (30) ;
      UserConnect.GetUser()
      .Done(delegate(UserModel u) {
        UserModel.LoadApiData(u) ;
        UserModel.i.UpdatePowerCells () ;
        UserCtxHolder.Bind (u) ;
      }) ;
    }
  }

  /// <summary>
  /// Runs once, or again after a failed start; later calls return the same promise. Players and
  /// seasons load side by side, while levels wait on seasons.
  /// </summary>
  public Promise<string> InitGame (UserModel user)
  {
    // gameInited is set before any request, so a call made while loading just returns the pending
    // promise.
    if (!gameInited) {
      Debug.Log ("[SSS_INIT] initing") ;
      Debug.Log ("USER: " + (user != null ? user.id : null)) ;
      // A settled promise cannot be resolved again, so a retry after a rejection gets a fresh one.
      if (isReadyPromise.CurState != PromiseState.Pending) {
        isReadyPromise = new Promise<string>() ;
      }
      gameInited = true ;
      try {
        // A null user throws here and goes to InitFailed before any request is made.
        MapLevelController.currentLevel = user.CurrentLevelNumber() ;
        GameConnect.GetPlayers(true)
        .Done(delegate(List<PlayerModel> players) {
          Debug.Log ("[SSS_INIT] got players") ;
          players.ForEach(delegate(PlayerModel p) {
            p.Init () ;
            TeamPopupController.players[p.playerId] = p ;
          }) ;
          RosterCtxHolder.Bind(players) ;
        }) ;
        GameConnect.GetSeasons(1, 100)
        .Done(delegate(SeasonsList seasons) {
          Debug.Log ("[SSS_INIT] got seasons") ;
          try {
            SeasonsList.i = seasons ;
            SeasonsList.i.Init () ;
            // Levels are requested 100 either side of the current level. For example,
            // levelCompleted 40 gives current level 41 and the range -59 to 141.
            int curr = user.gameState.levelCompleted+1 ;
            int start = curr - 100 ;
            int end = curr + 100 ;
            GameConnect.GetLevels(start, end)
            .Done(delegate(LevelsList levels) {
              Debug.Log ("[SSS_INIT] got levels") ;
              try {
                LevelsList.i = levels ;
                LevelsList.i.Init () ;
                purchaser.Initialize () ;
                Purchaser.initialized.Done(delegate() {
                  Debug.Log ("[SSS_INIT] inited purchasing") ;
                }, delegate(Exception e) {
                  Debug.Log ("[SSS_INIT] failed to init purchasing") ;
                }) ;
                // Readiness does not wait for purchasing; Purchaser.initialized only logs its
                // outcome.
                isReadyPromise.Resolve ("ok") ;
                if (onGameInited != null) {
                  onGameInited () ;
                }
                MapController.isReady = true ;
                LocalPush.Initialize () ;
                UserModel.UpdateRetentionPush () ;
                StartCoroutine(SampleState ()) ;
                Ads.Init () ;
              } catch (Exception e) {
                InitFailed (e) ;
              }
            }) ;
          } catch (Exception e) {
            InitFailed (e) ;
          }
        }) ;
      } catch (Exception e) {
        InitFailed (e) ;
      }
    }
    return isReadyPromise ;
  }

  /// <summary>
  /// A start that fails before the promise settles rejects it, and the next InitGame call tries
  /// again.
  /// </summary>
  void InitFailed (Exception e)
  {
    Debug.LogError(e) ;
    // Only a pending promise is rejected. A failure after Resolve, such as in ads setup, is logged
    // but leaves gameInited true.
    if (isReadyPromise.CurState == PromiseState.Pending) {
      gameInited = false ;
      isReadyPromise.Reject (e) ;
    }
  }

  public void LoginJs (string q)
  {
    // Reads the user token from the query string and logs in through the API with it.
    var cfg = GlobalConfig.ParseUrlQuery (q) ;
    UserConnect.LoginApi(new LoginModel ()
      .SetPlatform("drameno")
      .SetDramenoAccessToken(cfg.userToken)
    ) ;
  }

  void OnApplicationFocus (bool focused)
  {
    if (focused) {
      if (GlobalConfig.debug) {
        Debug.Log("[UNI_APP] focused") ;
      }
      // Data is synced only after startup, and the team popup is refreshed only while it is open.
      if (gameInited) {
        UserCtx.Sync () ;
        if (TeamPopupController.isOpen) {
          TeamPopupController.i.Refresh (delegate(List<PlayerModel> players) {
            TeamPopupController.i.ScrollToRelevantPlayer (players) ;
          }) ;
        }
      }
    }
  }

  void OnApplicationPause (bool paused)
  {
    if (!paused) {
      if (GlobalConfig.debug) {
        Debug.Log("[UNI_APP] unpaused") ;
      }
      Ads.OnResume () ;
    } else {
      Ads.OnPause () ;
    }
  }

  void OnEnable ()
  {
    if (GlobalConfig.debug) {
      Debug.Log("[UNI_APP] enabled") ;
    }
  }

  void OnDisable ()
  {
    // Saves the user to PlayerPrefs whenever this object is disabled.
    UserModel.StoreLocal () ;
  }

  void OnApplicationQuit ()
  {
    // Records a quit event and then sends the queued analytics backlog.
    Coola.TrackEvent(new QuitEvent ()) ;
    Coola.SendBacklog () ;
  }
}
