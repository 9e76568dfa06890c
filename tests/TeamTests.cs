/*
 * Tests the team view and the training of players. The host tests log in as a guest, open the team
 * and train a player. They then check the printed rows, that the training push is scheduled and
 * cancelled, and what the server holds afterwards. The rules tests in the shared in-process
 * collection build the team popup under a popups host, against a Loopback server and two players
 * who can train, and press the training buttons directly.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class TeamTests
{
    static readonly string[] Login = { "wait 2", "click guest", "wait 5", "click teamButton", "wait 3" };

    /// <summary>
    /// A regex for a name line followed by the given field of the same row; \r?\n accepts either
    /// line ending.
    /// </summary>
    static string Row(string name, string text)
    {
        return "TeamPlayer\\(Clone\\)/name = " + name + "\r?\n.*TeamPlayer\\(Clone\\)/" + text;
    }

    // What the server now holds for the run's user.
    static JToken Server(string output, string path)
    {
        return GameServer.Api(HostRun.User(output), path);
    }

    [Fact]
    public void TheRosterIsShownAndATrainingFinishedNowWithChipsUpgradesThePlayer()
    {
        GameServer.Start();
        // Opens the training, starts it, then finishes it at once with chips, showing the rows
        // before and after.
        string output = HostRun.Run(Login.Concat(new[] { "show", "click trainBtn", "show", "click startTrainingBtn", "wait 2",
            "click finishNowBtn", "wait 1", "show", "quit" }).ToArray());
        Assert.Contains("popup: TeamPopup(Clone)", output);
        Assert.Matches(Row("Striker", "level = Level 1"), output);
        Assert.Contains("TeamPlayer(Clone)/preview/power = Power 3", output);
        Assert.Contains("[PUSH] schedule 502 Football Club", output);
        Assert.Contains("[PUSH] cancel 502", output);
        Assert.Matches(Row("Winger", "level = Level 2"), output);
        Assert.DoesNotContain("Exception", output);
        // The server upgraded the player and took the chips for the seconds left.
        Assert.Equal(2, (int)Server(output, "/players")[2]["level"]);
        // Finishing at once took between 1 and 20 chips from the starting 100, depending on the
        // seconds that were left.
        Assert.InRange((int)Server(output, "")["gameState"]["chips"], 80, 99);
    }

    [Fact]
    public void TheCountdownFinishesTheTrainingAndItsPushOpensTheTeam()
    {
        GameServer.Start();
        string output = HostRun.Run(Login.Concat(new[] { "click trainBtn", "click startTrainingBtn", "wait 1", "click close", "wait 2",
            "send UTNotificationsManager Click 502", "wait 3", "show", "wait 10", "show", "quit" }).ToArray());
        // Splitting on each map scene line puts the first show in shows[1] and the second in
        // shows[2].
        string[] shows = output.Split("scene: Map");
        Assert.Contains("popup: TeamPopup(Clone)", shows[1]);
        // In the first show the timer has reached 0:0 but the level still reads 1.
        Assert.Matches(Row("Winger", "level = Level 1\r?\n.*/training/timeLeft = 0:0"), shows[1]);
        Assert.Matches(Row("Winger", "level = Level 2"), shows[2]);
        Assert.DoesNotContain("Exception", output);
        Assert.Equal(2, (int)Server(output, "/players")[2]["level"]);
        // A training finished by its countdown costs no chips, so the guest still has 100.
        Assert.Equal(100, (int)Server(output, "")["gameState"]["chips"]);
    }
}

[Collection("in-process game")]
public class TeamRulesTests
{
    // Runs the test on the TEAM view under a popups host, showing two players who may train, against a server answering
    // the shop's items and {} otherwise; it ends once the given number of calls are answered.
    static void OnTeam(int calls, System.Action<GameObject, TeamPlayerController[]> test)
    {
        var host = new GameObject("host", typeof(PopupsHost));
        string api = GlobalConfig.gamesApiUrl;
        using (var server = new Loopback(path => path.EndsWith("/shop/items") ? "[{\"productId\":\"p\",\"quantity\":1,\"priceUsd\":1}]" : "{}"))
        {
            GlobalConfig.gamesApiUrl = server.Url + "u1";
            TeamPopupController.playerControllers.Clear();
            GameObject team = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Popups/TeamPopup"), host.transform);
            // Training at level 1 costs 20 chips and takes 60 s, and leads to level 2 stats.
            string upgrades = ",level:1,upgrades:{lvl1:{power:1,accuracy:1,trainingTimeInSec:60,trainingChipsCost:20},lvl2:{power:2,accuracy:2}}}";
            RosterCtxHolder.Bind(new List<PlayerModel> { Utils.FromJson<PlayerModel>("{playerId:1" + upgrades), Utils.FromJson<PlayerModel>("{playerId:2" + upgrades) });
            InProcess.Frames(0.1f);
            test(host, team.GetComponentsInChildren<TeamPlayerController>());
            // The test runs first, then the wait holds until the server has answered the given
            // number of calls.
            InProcess.Until(() => server.Count == calls);
            InProcess.Frames(0.3f);
        }
        Object.DestroyImmediate(host);
        TeamPopupController.playerControllers.Clear();
        GlobalConfig.gamesApiUrl = api;
        // Resets the shop and popup statics that a test may have set.
        ShopPopupController.isOpen = false;
        Nav.UnlockPopups();
    }

    [Fact]
    public void ASecondTrainingWhileOneRunsShowsTheInProgressBannerWhichFinishesTheOneTraining()
    {
        int chips = UserModel.i.gameState.chips;
        // 100 chips covers the 20-chip cost of a training.
        UserModel.i.gameState.chips = 100;
        OnTeam(2, (host, rows) =>
        {
            rows[0].startTrainingBtn.onClick.Invoke();
            // A second start while the first is running leaves only row 0 training and shows the
            // in-progress overlay.
            rows[1].startTrainingBtn.onClick.Invoke();
            Assert.True(rows[0].player.trainingActive);
            Assert.False(rows[1].player.trainingActive);
            Transform overlay = host.transform.Find("TeamPopup(Clone)/inProgressOverlay");
            Assert.True(overlay.gameObject.activeSelf);
            // The banner's finish button finishes row 0's training, which raises it to level 2.
            overlay.Find("inProgressBanner/inProgressFinishBtn").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.Equal(2, rows[0].player.level);
            Assert.False(rows[0].player.trainingActive);
            Assert.Equal(1, rows[1].player.level);
        });
        UserModel.i.gameState.chips = chips;
    }

    [Fact]
    public void FinishingNowWithoutTheChipsOpensTheShopForTheTrainingCost()
    {
        int chips = UserModel.i.gameState.chips;
        // 5 chips is below the 20 that finishing needs.
        UserModel.i.gameState.chips = 5;
        OnTeam(2, (host, rows) =>
        {
            rows[0].startTrainingBtn.onClick.Invoke();
            rows[0].finishNowBtn.onClick.Invoke();
            Assert.NotNull(host.transform.Find("ShopPopup(Clone)"));
            // The shop opens with its smallest pack set to at least the 20-chip cost, for buying
            // an upgrade.
            Assert.Equal(20, ShopPopupController.minChipsPack);
            Assert.Equal(VirtualItem.upgrade, ShopPopupController.currentlyBuying);
            Assert.Equal(1, rows[0].player.level);
            // Nothing is finished: the player stays at level 1 with the training still active.
            Assert.True(rows[0].player.trainingActive);
        });
        UserModel.i.gameState.chips = chips;
    }
}
