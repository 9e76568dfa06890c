/*
 * Holds the signed-in user as one static instance, along with static session counters and
 * settings. LoadApiData swaps in server data while carrying over the login state, locale and
 * tutorial flags that SaveState captured from the old object. LoadLevelInteraction merges level
 * results without lowering progress. StoreLocal and RestoreLocal persist the whole user as JSON
 * under the "user" PlayerPrefs key, and push notifications for full lives and retention are
 * scheduled from the current state.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json ;
using UnityEngine;

#pragma warning disable 0414
#pragma warning disable 0219

public class UserModel {

  public static UserModel i ;

  public string name;
  public string imageUrl;
  public string fbAccessToken;
  public string dramenoAccessToken;
  public string id;
  public bool notificationsEnabled ;
  public bool isSignup ;
  public string purchaseResult ;
  public string purchaseFailureError ;
  public List<PlatformModel> platforms ;
  public bool isTester ;
  public string currentLoginPlaform ;

  /// <summary>
  /// Left out of JSON, so StoreLocal does not keep it; only SaveState and RestoreState carry it
  /// across a server reload.
  /// </summary>
  [JsonIgnore]
  public bool isLoggedIn ;

  public GameStateModel gameState = new GameStateModel () ;

  public static int roundsPlayed ;
  public static int roundsForAds ;
  public static int consecWins ;

  public static int nextRoundBreakingEntry ;
  public static int nextRoundBreakingExit ;

  public static string mapType ;
  public static string tutorialType ;
  public static string retentionPushType ;
  public static int[] retentionPushIntervals ;
  public static bool seenTeamButtonTutorial ;
  public static bool clickedTrainButton ;
  public static bool pausedAfterTrainButton ;
  public static bool clickedStartTrainingButton ;
  public static PowerMeterController powerMeter ;

  static UserModel ()
  {
    if (i == null) {
      i = new UserModel () ;
    }
  }

  public static void Create ()
  {
  }

  [JsonIgnore]
  public bool isGuest {
    get {
      return currentLoginPlaform == "guest" ;
    }
  }

  [JsonIgnore]
  public bool hasImage {
    get {
      // Guests never count as having or missing an image. Otherwise a null or empty URL counts as
      // missing.
      return (!isGuest && imageUrl != null && imageUrl != string.Empty) ;
    }
  }

  [JsonIgnore]
  public bool missingImage {
    get {
      return (!isGuest && (imageUrl == null || imageUrl == string.Empty)) ;
    }
  }

  [JsonIgnore]
  public string placeholderImage {
    get {
      return StateModel.i.goldStar ;
    }
  }

  public void LoadLevelInteraction (LevelInteractionModel interaction)
  {
    gameState.chips = interaction.user.gameState.chips ;
    gameState.currentLives = interaction.user.gameState.currentLives ;
    // Chips and lives follow the server, but levelCompleted only moves forward, so local 12
    // against server 10 stays 12.
    if (gameState.levelCompleted < interaction.user.gameState.levelCompleted) {
      gameState.levelCompleted = interaction.user.gameState.levelCompleted ;
    }
    UpdatePowerCells () ;
  }

  public int CurrentLevelNumber ()
  {
    // Returns the level after the last completed one, so 0 completed gives level 1.
    return gameState.levelCompleted + 1 ;
  }

  public void UpdatePowerCells ()
  {
    if (powerMeter != null) {
      powerMeter.SetPowerCells () ;
    }
  }

  public static void LoadApiData (UserModel newData)
  {
    // The snapshot is taken before i is replaced, because RestoreState later copies it onto the
    // new object.
    var local = i.SaveState () ;
    if (newData.gameState == null) {
      // A response without game state reuses the current one.
      newData.gameState = i.gameState ;
    }
    i = newData ;
    if (newData.gameState != null) {
      // Only non-null server values overwrite the static settings; missing ones keep their
      // previous values.
      if (newData.gameState.mapType != null) {
        mapType = newData.gameState.mapType ;
      }
      if (newData.gameState.retentionPushType != null) {
        retentionPushType = newData.gameState.retentionPushType ;
      }
      if (newData.gameState.retentionPushIntervals != null) {
        retentionPushIntervals = newData.gameState.retentionPushIntervals ;
      }
      if (newData.gameState.tutorialType != null) {
        tutorialType = newData.gameState.tutorialType ;
      }
    }
    // Negative lives are clamped to zero.
    if (i.gameState.currentLives < 0) {
      i.gameState.currentLives = 0 ;
    }
    i.RestoreState (local) ;
    i.UpdatePowerCells () ;
    // A missing or anonymous image is replaced by the Images/AnonPlayer path.
    if (i.imageUrl == null || i.imageUrl.Contains("AnonPlayer")) {
      i.imageUrl = "Images/AnonPlayer" ;
    }
  }

  public UserModel SaveState ()
  {
    // Copies only login state, locale and the two card tutorial flags; every other field comes
    // from the server data.
    UserModel ret = new UserModel () ;
    ret.isLoggedIn = isLoggedIn ;
    ret.currentLoginPlaform = currentLoginPlaform ;
    ret.gameState = new GameStateModel () ;
    ret.gameState.locale = gameState.locale ;
    ret.gameState.seenRedCardTut = gameState.seenRedCardTut ;
    ret.gameState.seenYellowCardTut = gameState.seenYellowCardTut ;
    return ret ;
  }

  public void RestoreState (UserModel state)
  {
    // Needs state.gameState and this.gameState to be non-null, and SaveState always supplies the
    // former.
    isLoggedIn = state.isLoggedIn ;
    currentLoginPlaform = state.currentLoginPlaform ;
    gameState.locale = state.gameState.locale ;
    gameState.seenRedCardTut = state.gameState.seenRedCardTut ;
    gameState.seenYellowCardTut = state.gameState.seenYellowCardTut ;
  }

  public static void Win ()
  {
    consecWins++ ;
  }

  public static void Fail ()
  {
    consecWins = 0 ;
  }

  public static void UpdateFullLifePush ()
  {
    var push = new FullLifeReadyPush () ;
    // A push is scheduled only when lives are zero and refill time remains. For example, 0 lives
    // with 125.7 seconds schedules at 125, since the cast truncates; otherwise the push is
    // cancelled.
    if (i.gameState.currentLives == 0 && i.gameState.secondsToFullLife > 0f) {
      push.Schedule((int) i.gameState.secondsToFullLife) ;
    } else {
      push.Cancel() ;
    }
  }

  public static void UpdateRetentionPush ()
  {
    if (retentionPushIntervals != null) {
      // Each interval is in minutes and is scheduled in seconds, so 1440 becomes 86400. The push
      // is cancelled before it is scheduled again.
      foreach (int interval in retentionPushIntervals) {
        var push = new RetentionPush(interval) ;
        push.Cancel() ;
        push.Schedule(interval * 60) ;
      }
    }
  }

  public static void StoreLocal ()
  {
    // Null values and JsonIgnore fields are left out of the stored JSON.
    var data = Utils.ToJson(UserModel.i) ;
    PlayerPrefs.SetString("user", data);
    PlayerPrefs.Save () ;
  }

  public static void RestoreLocal ()
  {
    var data = PlayerPrefs.GetString("user");
    // GetString returns an empty string when the key is absent, which the length check treats as
    // nothing stored.
    if (data != null && data.Length > 0) {
      var userData = Utils.FromJson<UserModel>(data) ;
      i = userData;
      if (userData.gameState != null) {
        // SetLocale also writes the user back through StoreLocal.
        State.SetLocale (userData.gameState.locale) ;
      }
    }
  }

  public static string StoredLocale {
    get {
      var data = PlayerPrefs.GetString("user");
      if (data != null && data.Length > 0) {
        var userData = Utils.FromJson<UserModel>(data) ;
        i = userData;
        if (userData.gameState != null) {
          return userData.gameState.locale ;
        }
      }
      return null ;
    }
  }
}
