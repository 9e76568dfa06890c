/*
 * Gates and shows video ads through a table of Placement objects, keyed by placement name, which
 * Init builds from the five PlacementInfo subclasses. Each public call first checks the team's
 * blockAds flag. It then looks up the placement and asks it whether content is ready. The two
 * TryShow methods use round counters on UserModel to decide when a level entry or exit break runs,
 * and then offer and show it.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Events;

public class Ads {
    /// <summary>
    /// Filled by Init, which must run before IsReady, Offer or Show; a missing key throws, and a
    /// second Init sets them up again.
    /// </summary>
    private static Dictionary<string, Placement> placements = new Dictionary<string, Placement>();
    private static System.Action onAdCompleted;
    public static System.Action onShown;
    public static System.Action onDismissed;

    /// <summary>
    /// Reports true unconditionally; it does not reflect whether Init has run.
    /// </summary>
    public static bool IsInited {
        get {
            return true;
        }
    }

    public static bool IsReady(PlacementInfo info) {
        if (GlobalConfig.teamProps.blockAds)
            return false;
        var placement = placements[info.name];
        return placement.IsReady && !GlobalConfig.teamProps.noAds;
    }

    /// <summary>
    /// Clearing first lets a repeated call rebuild the table instead of failing on a duplicate key
    /// in Add.
    /// </summary>
    public static void Init() {
        Debug.Log("[ADS] ads initing");
        placements.Clear();
        var p1 = new BackToMapVideo();
        placements.Add(p1.name, new Placement(p1));

        var p2 = new EnterLevelVideo();
        placements.Add(p2.name, new Placement(p2));

        var p3 = new BuyMovesVideo();
        placements.Add(p3.name, new Placement(p3));

        var p4 = new BuyTimeVideo();
        placements.Add(p4.name, new Placement(p4));

        var p5 = new BuyEnergyVideo();
        placements.Add(p5.name, new Placement(p5));
    }

    /// <summary>
    /// Records an analytics offer event only when the placement is ready.
    /// </summary>
    public static void Offer(PlacementInfo info) {
        if (GlobalConfig.teamProps.blockAds)
            return;
        var placement = placements[info.name];
        if (placement != null && placement.IsReady) {
            Debug.Log("[ADS] offering ad " + info.name);
            Coola.TrackEvent(new AdOfferedEvent(info));
        }
        else
            Debug.Log("[ADS] not offering ad " + info.name + ", not ready");
    }

    /// <summary>
    /// When ads are blocked or content is not ready, dismissed runs at once, so the caller still
    /// gets a callback without reaching the SDK.
    /// </summary>
    public static void Show(PlacementInfo info, System.Action shown, System.Action dismissed) {
        if (GlobalConfig.teamProps.blockAds) {
            dismissed();
            return;
        }
        var placement = placements[info.name];
        if (placement != null && placement.IsReady) {
            Debug.Log("[ADS] showing ad " + info.name);
            placement.ShowContent(shown, dismissed);
        }
        else {
            Debug.Log("[ADS] not showing ad " + info.name + ", not ready");
            dismissed();
        }
        // Replaces the entry with a fresh Placement after every attempt; the old object keeps the
        // callbacks and still receives the SDK result.
        placements[info.name] = new Placement(info);
    }

    public static void OnPause() {
    }

    public static void OnResume() {
    }

    /// <summary>
    /// Random.Range with int arguments excludes its upper bound, so the offset is -1 or 0: freq 3
    /// gives 2 or 3.
    /// </summary>
    private static int nextBreaking(int freq) {
        if (freq == 0)
            return 0;
        var res = freq + Random.Range(-1, 1);
        if (res < 0)
            res = 0;
        return res;
    }

    /// <summary>
    /// Seeds a zero counter, then shows when it is positive and at most roundsForAds, or when
    /// GlobalConfig.ads is set. Example: freq 3, counter 0, roundsForAds 3 seeds 2 or 3, shows, and
    /// pushes the counter up by another 2 or 3.
    /// </summary>
    public static void TryShowLevelEntryBreaking(System.Action adShown, System.Action adDismissed, System.Action notShown) {
        var monetization = UserModel.i.gameState.monetization;
        if (UserModel.nextRoundBreakingEntry == 0)
            UserModel.nextRoundBreakingEntry += nextBreaking(monetization.breakingEntryFreq);

        bool willShow = (UserModel.nextRoundBreakingEntry > 0 && UserModel.nextRoundBreakingEntry <= UserModel.roundsForAds);
        if (willShow || GlobalConfig.ads) {
            UserModel.nextRoundBreakingEntry += nextBreaking(monetization.breakingEntryFreq);
            Ads.Offer(new EnterLevelVideo());
            Ads.Show(new EnterLevelVideo(), adShown, adDismissed);
        }
        else
            notShown();
    }

    /// <summary>
    /// Same scheduling as the entry break, with its own counter, breakingExitFreq and the
    /// back-to-map placement.
    /// </summary>
    public static void TryShowLevelExitBreaking(System.Action adShown, System.Action adDismissed, System.Action notShown) {
        var monetization = UserModel.i.gameState.monetization;
        if (UserModel.nextRoundBreakingExit == 0)
            UserModel.nextRoundBreakingExit += nextBreaking(monetization.breakingExitFreq);

        Debug.Log("nextRoundBreakingExit=" + UserModel.nextRoundBreakingExit + ", roundsForAds=" + UserModel.roundsForAds);
        bool willShow = (UserModel.nextRoundBreakingExit > 0 && UserModel.nextRoundBreakingExit <= UserModel.roundsForAds);
        if (willShow || GlobalConfig.ads) {
            UserModel.nextRoundBreakingExit += nextBreaking(monetization.breakingExitFreq);
            Ads.Offer(new BackToMapVideo());
            Ads.Show(new BackToMapVideo(), adShown, adDismissed);
        }
        else
            notShown();
    }
}
