/*
 * Tests push notifications, analytics events, Branch session props and ads. ServicesHostTests runs
 * the hosted game twice in one working directory, so the second run continues as the first run's
 * guest, and it changes that guest on the server between the runs. ServicesRulesTests runs
 * in-process and swaps shared statics, such as the tracked-event list, the GlobalConfig addresses,
 * UserModel.i and the ad round counters, putting them back at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using com.cooladata.tracking.sdk.unity;
using RSG;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class ServicesHostTests
{
    [Fact]
    public void PushesAreScheduledTappedAndCancelledAndQuitIsTrackedWithTheMergedProps()
    {
        GameServer.Start();
        // Both runs share this directory, so whatever the first run stores there is read by the
        // second; it is deleted after the second run.
        string dir = Directory.CreateTempSubdirectory("services-").FullName;
        // The send line taps the push with id 401440, which the opened-event match below needs.
        string first = HostRun.Run(new[] { "wait 2", "click guest", "wait 5", "send UTNotificationsManager Click 401440", "wait 1", "quit" }, null, dir);
        Assert.Contains("[PUSH] schedule 401440 Football Club", first);
        Assert.Matches("\"notification_type\":\"retention24h\".*\"event_name\":\"sss_notification_triggered\"", first);
        Assert.Matches("\"notification_type\":\"retention24h\".*\"event_name\":\"sss_notification_opened\"", first);
        // The quit event carries the merged props: a guest user id, app level 0, 100 chips and 6
        // lives, which are the values of a new guest.
        Assert.Matches("\"game_name\":\"Football Slide\".*\"user_id\":\"u\\d+\",\"app_level\":\"0\",\"chips\":\"100\",\"lives\":\"6\".*\"event_name\":\"quit\"", first);
        // Six levels lost leave no lives: the next start opens the no-lives popup, which schedules the full-life push;
        // a refill cancels it.
        for (int i = 0; i < 6; i++)
        {
            // Each failed end of level 1 costs one life, so six of them take the guest from 6
            // lives to 0.
            GameServer.Api(HostRun.User(first), "/level/1/end", "{\"result\":\"fail\"}");
        }
        // Waiting 6 gives the no-lives popup time to open before refill is clicked.
        string second = HostRun.Run(new[] { "wait 6", "click refill", "wait 2", "quit" }, null, dir);
        Directory.Delete(dir, true);
        Assert.Contains("[PUSH] schedule 2 Football Club", second);
        Assert.Contains("\"notification_count\":\"-1\",\"notification_type\":\"fullLifeReady\"", second);
        Assert.Contains("[PUSH] cancel 2", second);
        Assert.DoesNotContain("Exception", first + second);
    }
}

[Collection("in-process game")]
public class ServicesRulesTests
{
    [Fact]
    public void AnEventIsMergedOnceAndAPlayerTheServerNamesATesterSendsNothingAfterItsLogin()
    {
        // n marks where this test's entries begin in the shared tracked list.
        int n = CoolaDataTracker.Tracked.Count;
        var ev = new QuitEvent();
        // Tracking the same event object twice must add two equal entries, so a second track does
        // not merge the props into it again.
        Coola.TrackEvent(ev);
        Coola.TrackEvent(ev);
        Assert.Equal(n + 2, CoolaDataTracker.Tracked.Count);
        Assert.Equal(CoolaDataTracker.Tracked[n], CoolaDataTracker.Tracked[n + 1]);
        // A guest's login on a server of its own that names its first player a tester.
        UserModel user = UserModel.i;
        string api = GlobalConfig.gamesApiUrl;
        // prodUrl is private and static, so reflection points it at the test server and later back
        // at the saved value.
        FieldInfo prod = typeof(GlobalConfig).GetField("prodUrl", BindingFlags.NonPublic | BindingFlags.Static);
        string url = (string)prod.GetValue(null);
        int port = Loopback.FreePort();
        Process server = GameServer.Launch(port, "u1");
        prod.SetValue(null, "http://127.0.0.1:" + port);
        Promise<UserModel> login = UserConnect.LoginApi(new LoginModel().SetPlatform("guest"));
        // Waits for the login to settle either way before the server process is killed.
        InProcess.Until(() => login.CurState != PromiseState.Pending);
        server.Kill();
        prod.SetValue(null, url);
        GlobalConfig.Config();
        // This event is tracked after the tester's login, so the unchanged count at the end shows
        // it was dropped.
        Coola.TrackEvent(new QuitEvent());
        Assert.Equal("u1", UserModel.i.id);
        UserModel.i = user;
        GlobalConfig.gamesApiUrl = api;
        // The count is still n + 2 because the quit event tracked after the tester login added
        // nothing.
        Assert.Equal(n + 2, CoolaDataTracker.Tracked.Count);
    }

    [Fact]
    public void BranchParametersBecomeSessionPropsWithoutTheirMarks()
    {
        // The + and ~ prefixes are the marks that the props must drop, which leaves
        // branch_referrer and branch_channel.
        Branch.SessionParameters["+referrer"] = "friend";
        Branch.SessionParameters["~channel"] = "sms";
        Coola.sessionProps.Remove("branch_initialized");
        // Init is private, so it is invoked by reflection on the State singleton.
        typeof(State).GetMethod("Init", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(State.i, null);
        Branch.SessionParameters.Clear();
        Assert.Equal("friend", Coola.sessionProps["branch_referrer"]);
        Assert.Equal("sms", Coola.sessionProps["branch_channel"]);
        Assert.Equal("friend", Coola.sessionProps["{u}referrer"]);
        // Removes every branch_ key and {u}referrer, so later tests in the collection do not see
        // this test's props.
        Coola.sessionProps.Keys.Where(k => k.StartsWith("branch_") || k == "{u}referrer").ToList().ForEach(k => Coola.sessionProps.Remove(k));
    }

    [Fact]
    public void TheEntryBreakingAdShowsEveryFreqRoundsAndAZeroFreqNever()
    {
        Ads.Init();
        // Entry ads come every 3 rounds, and an exit frequency of 0 must never show one.
        UserModel.i.gameState.monetization = new MonetizationModel { breakingEntryFreq = 3, breakingExitFreq = 0 };
        UserModel.nextRoundBreakingEntry = UserModel.nextRoundBreakingExit = 0;
        int ads = Advertisement.Shown.Count;
        var shown = new List<int>();
        // A shown entry ad records +round and a shown exit ad records -round, so any exit ad would
        // break the gap check below.
        for (int round = 1; round <= 12; round++)
        {
            UserModel.roundsForAds = round;
            Ads.TryShowLevelEntryBreaking(() => shown.Add(round), () => { }, () => { });
            Ads.TryShowLevelExitBreaking(() => shown.Add(-round), () => { }, () => { });
        }
        UserModel.roundsForAds = UserModel.nextRoundBreakingEntry = 0;
        Assert.InRange(shown.Count, 4, 6);
        // The gaps between shown rounds, the first counted from 0, must be 2 or 3: rounds 3, 6, 9
        // and 12 give gaps of 3, 3, 3 and 3, while a negative exit round would fail.
        Assert.All(shown.Zip(shown.Prepend(0), (a, b) => a - b), gap => Assert.InRange(gap, 2, 3));
        Assert.Equal(Enumerable.Repeat("enterLevelVideo", shown.Count), Advertisement.Shown.Skip(ads));
        Assert.Equal("sss_ad_completed", CoolaDataTracker.Tracked.Last()["event_name"]);
    }

    [Fact]
    public void ThirtySecondsOnTheUserIsReadAgainAndAnEmptyAnswerIsRetriedUnderTheNoConnectionPopup()
    {
        var host = new GameObject("host", typeof(PopupsHost));
        UserModel before = UserModel.i;
        string api = GlobalConfig.gamesApiUrl;
        Loopback server = null;
        // The first request gets an empty body, which the game takes for a lost connection, and
        // later requests get user u1 with 77 chips; server is assigned before any request can
        // reach the lambda.
        server = new Loopback(path => server.Count == 1 ? "" : "{\"id\":\"u1\",\"gameState\":{\"chips\":77}}");
        GlobalConfig.gamesApiUrl = server.Url + "game/sss/fc/u1";
        // SampleState is a private coroutine, taken by reflection and started on State, so the
        // StopAllCoroutines call at the end stops it.
        State.i.StartCoroutine((IEnumerator)typeof(State).GetMethod("SampleState", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(State.i, null));
        // No read has happened at 29.9 s; the next 0.2 s passes 30 s, and the first read gets the
        // empty answer.
        InProcess.Frames(29.9f);
        Assert.Equal(0, server.Count);
        InProcess.Frames(0.2f);
        InProcess.Until(() => GameObject.Find("NoConnectionPopup(Clone)") != null);
        Assert.Equal(1, server.Count);
        // About 5 s after the failure the read is retried, and its answer sets chips to 77.
        InProcess.Frames(5.2f);
        InProcess.Until(() => UserModel.i.gameState.chips == 77);
        Assert.Equal(2, server.Count);
        // One second after the good answer, the no-connection popup is gone.
        InProcess.Frames(1f);
        Assert.Null(GameObject.Find("NoConnectionPopup(Clone)"));
        State.i.StopAllCoroutines();
        server.Dispose();
        GlobalConfig.gamesApiUrl = api;
        UserModel.i = before;
        UnityEngine.Object.DestroyImmediate(host);
    }
}
