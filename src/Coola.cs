/*
 * Sends analytics events to CoolaData, adds session and player properties to each one, and copies
 * some player values into Crashlytics. The static constructor fills the platform names and session
 * properties, then calls Init, which sets up the tracker and sends any queued events. TrackEvent
 * drops events when offline or for tester users. Otherwise it merges the properties, converts the
 * values to strings, sends them with the current userId and then runs the event's onTrack
 * callback. UiAction and CodeStep only set Crashlytics keys.
 */
using System.Collections.Generic;
using com.cooladata.tracking.sdk.unity;
using System;
using Fabric.Crashlytics;
using UnityEngine;

public static class Coola
{
    /// <summary>
    /// These entries are copied into every event that gets merged.
    /// </summary>
    public static Dictionary<string, object> sessionProps = new Dictionary<string, object>();

    public static List<CoolaEvent> backlogEvents = new List<CoolaEvent>();

    static bool isSetup = false;

    public static Dictionary<string, string> platformKeys = new Dictionary<string, string>();

    /// <summary>
    /// GlobalConfig's version and team name are read once, here. Later changes to them don't reach
    /// sessionProps.
    /// </summary>
    static Coola()
    {
        platformKeys.Add("fb", "facebook");
        platformKeys.Add("guest", "guest");
        sessionProps.Add("game_name", "Football Slide");
        sessionProps.Add("version", GlobalConfig.version);
        sessionProps.Add("team_name", GlobalConfig.teamName);
        Init();
    }

    public static void SendBacklog()
    {
        if (!isSetup)
        {
            CoolaDataTracker.getInstance().setup(GlobalConfig.coolaKey, null, "0");
        }
        // The loop runs over a copy, so events added to backlogEvents while it runs don't change
        // the collection being enumerated.
        var evs = backlogEvents.ToArray();
        foreach (var ev in evs)
        {
            TrackEvent(ev, false);
        }
        backlogEvents = new List<CoolaEvent>();
    }

    /// <summary>
    /// If setup throws, the error is swallowed and isSetup stays false.
    /// </summary>
    public static void Init()
    {
        try
        {
            CoolaDataTracker.getInstance().setup(GlobalConfig.coolaKey);
            isSetup = true;
            SendBacklog();
        }
        catch (Exception)
        {
            // No issues - Coola will follow
        }
    }

    /// <summary>
    /// Non-null props are changed in place. The "event_category" key marks an event as already
    /// merged, so tracking the same event again returns it unchanged rather than adding its keys
    /// twice. The props must not already hold any other key added here, or Dictionary.Add throws
    /// and TrackEvent only logs the error.
    /// </summary>
    private static Dictionary<string, object> MergeGlobalProps(CoolaEvent ev)
    {
        var data = ev.props;
        if (data == null)
            data = new Dictionary<string, object>();
        if (data.ContainsKey("event_category"))
            return data;
        data.Add("event_category", ev.eventCateg);
        foreach (var kv in sessionProps)
        {
            data.Add(kv.Key, kv.Value);
        }

        // User fields and the timestamp are added only when a user with a gameState exists;
        // otherwise the event carries just its category and the session properties.
        if (UserModel.i != null && UserModel.i.gameState != null)
        {
            if (UserModel.i == null || UserModel.i.id == null)
            {
                // userId is a static field that TrackEvent also sends. Events merged without a
                // user reuse the last value, or null before any user has been seen.
                userId = "unknown";
                data.Add("user_alternative_id", userId);
                data.Add("user_id", userId);
                Crashlytics.SetUserIdentifier(userId);
                Crashlytics.SetUserName(userId);
            }
            else
            {
                userId = UserModel.i.id;
                data.Add("user_alternative_id", userId);
                data.Add("user_id", userId);
                Crashlytics.SetUserIdentifier(userId);
                Crashlytics.SetUserName(UserModel.i.name);

                data.Add("app_level", (float)UserModel.i.gameState.levelCompleted);
                Crashlytics.SetKeyValue("app_level", UserModel.i.gameState.levelCompleted.ToString());
                data.Add("chips", (float)UserModel.i.gameState.chips);

                data.Add("lives", (float)UserModel.i.gameState.currentLives);
                Crashlytics.SetKeyValue("lives", UserModel.i.gameState.currentLives.ToString());

                data.Add("map_type", UserModel.mapType);
                Crashlytics.SetKeyValue("map_type", UserModel.mapType);

                data.Add("retention_push_type", UserModel.retentionPushType);
                data.Add("tutorial_type", UserModel.tutorialType);

                data.Add("push_allowed", UserModel.i.notificationsEnabled);

                data.Add("rounds_in_session", (float)UserModel.roundsPlayed);
                data.Add("wins_in_row", (float)UserModel.consecWins);
                data.Add("max_lives", (float)UserModel.i.gameState.maxLives);

                if (UserModel.i.gameState.monetization != null)
                {
                    data.Add("monetization_type", UserModel.i.gameState.monetization.type);
                }

                if (UserModel.i.currentLoginPlaform != null && platformKeys.ContainsKey(UserModel.i.currentLoginPlaform))
                {
                    data.Add("connected_platform", platformKeys[UserModel.i.currentLoginPlaform]);
                }
                else if (GlobalConfig.debug)
                {
                    Debug.Log("UserModel.i.currentLoginPlaform=" + UserModel.i.currentLoginPlaform);
                }
            }
            // Ticks are 100 ns units, so dividing by 10,000 gives local-time milliseconds counted
            // from year 1, not from the Unix epoch.
            data.Add("event_time_ts", DateTime.Now.Ticks / 10000L);
        }

        return data;
    }

    /// <summary>
    /// Entries with null values are dropped; every other value goes through ToString, so 3f becomes
    /// "3".
    /// </summary>
    private static Dictionary<string, string> StringDict(Dictionary<string, object> dict)
    {
        var sDict = new Dictionary<string, string>();
        foreach (var key in dict.Keys)
        {
            if (dict[key] != null)
            {
                sDict.Add(key, dict[key].ToString());
            }
        }
        return sDict;
    }

    public static void TrackEvent(CoolaEvent coolaEvent)
    {
        TrackEvent(coolaEvent, false);
    }

    public static void TrackEvent(CoolaEvent coolaEvent, bool withBacklog)
    {
        withBacklog = false; // This just doesn't work because JSON

        // Any exception while merging or sending is logged, and the event is lost.
        try
        {
            if (!GlobalConfig.offline)
            {
                // Events from tester users are never sent.
                if (UserModel.i == null || !UserModel.i.isTester)
                {
                    if (isSetup || !withBacklog)
                    {
                        var propsMerged = MergeGlobalProps(coolaEvent);
                        if (GlobalConfig.debug)
                        {
                            Debug.Log("[COOLA] " + coolaEvent.eventName + "=" + LogDebug(propsMerged));
                        }
                        CoolaDataTracker.getInstance().trackEvent(coolaEvent.eventName, userId, StringDict(propsMerged));
                        // The callback gets the merged properties and runs only after a successful
                        // trackEvent call.
                        if (coolaEvent.onTrack != null)
                        {
                            coolaEvent.onTrack(propsMerged);
                        }
                    }
                    else
                    {
                        if (GlobalConfig.debug)
                        {
                            Debug.Log("[COOLA BACKLOG] " + coolaEvent.eventName + "=" + LogDebug(coolaEvent.props));
                        }
                        backlogEvents.Add(coolaEvent);
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    /// <summary>
    /// Each entry is written as "/ key=value" with no separator between entries.
    /// </summary>
    private static String LogDebug(Dictionary<string, object> props)
    {
        String s = string.Empty;
        foreach (var prop in props)
        {
            s += "/ " + prop.Key + "=" + prop.Value;
        }
        return s;
    }

    public static void UiAction(string action)
    {
        // Each call overwrites the key, so Crashlytics keeps only the latest action; CodeStep does
        // the same for code steps.
        Crashlytics.SetKeyValue("last_ui_action", action);
    }
    public static void CodeStep(string step)
    {
        Crashlytics.SetKeyValue("last_code_step", step);
    }

    private static string userId;

    public static Dictionary<string, object> AnswersDict(Dictionary<string, object> dict)
    {
        return new Dictionary<string, object>();
    }
}
