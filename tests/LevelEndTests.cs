using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class LevelEndTests
{
    /// <summary>
    /// Login takes a new guest from the login screen to the map, and Level1 opens level 1 and
    /// closes its mission popup.
    /// </summary>
    static readonly string[] Login = { "wait 2", "click guest", "wait 5" };
    static readonly string[] Level1 = { "click Level1", "wait 3", "click ok", "wait 4" };
    /// <summary>
    /// Three shots, each followed by a wait for play to settle, use up all three moves of level 1.
    /// </summary>
    static readonly string[] OutOfMoves = Enumerable.Repeat(new[] { "drag 0 -2 0 -2.8", "wait 5" }, 3).SelectMany(s => s).ToArray();

    /// <summary>
    /// An empty path asks for the player's own record, and the key is read from its gameState.
    /// </summary>
    static int State(string user, string key) => (int)GameServer.Api(user, "")["gameState"][key];

    // Runs the host on the lines in the folder (from the map), or in a new one from the guest login.
    static string Play(string dir, params string[] lines)
    {
        GameServer.Start();
        // A folder made by Guest already holds a logged-in player, so the run only waits for the
        // map instead of logging in.
        return HostRun.Run((dir == null ? Login : new[] { "wait 5" }).Concat(lines).Append("quit").ToArray(), workDir: dir);
    }

    // A guest in a folder of its own, after the calls the game would make (levels won, extenders bought).
    static (string dir, string user) Guest(params string[] posts)
    {
        GameServer.Start();
        string dir = Directory.CreateTempSubdirectory("end-").FullName;
        string user = HostRun.User(HostRun.Run(Login.Append("quit").ToArray(), workDir: dir));
        foreach (string path in posts)
        {
            // Level end calls carry a successful result with one move, and every other path, such
            // as a buy, is posted with an empty body.
            GameServer.Api(user, path, path.EndsWith("end") ? "{\"result\":\"success\",\"moves\":1}" : "");
        }
        return (dir, user);
    }

    [Fact]
    public void AWinShowsTheServersStarsAndNextOpensTheNextLevelsMissionOnTheMap()
    {
        string output = Play(null, Level1.Concat(new[] { "drag 0 -2 0 -2.8", "wait 1", "trigger OpponentGoal Ball(Clone)", "wait 6", "show",
            "click next", "wait 8", "show" }).ToArray());
        // The stars shown come from the server's outcome, and after Next the map shows level 2's
        // mission.
        Assert.Contains("WinPopup(Clone)/stars = 3", output);
        string map = output.Substring(output.IndexOf("scene: Map"));
        Assert.Contains("MissionPopup(Clone)/mission = Score 1 goal in 4 moves", map);
        // levelCompleted being 1 on the server shows that the win was reported.
        Assert.Equal(1, State(HostRun.User(output), "levelCompleted"));
    }

    [Fact]
    public void WinningLevelThreeUnlocksThePlayerShownOnTheMap()
    {
        (string dir, string user) = Guest("/level/1/end", "/level/2/end");
        string output = Play(dir, "click Level3", "wait 3", "click ok", "wait 6", "drag 0 -2.5 0 -3.3", "wait 1",
            "trigger OpponentGoal Ball(Clone)", "wait 6", "click next", "wait 10", "show");
        Directory.Delete(dir, true);
        Assert.Contains("popup: PlayerUnlockedPopup(Clone)", output);
        Assert.Contains("PlayerUnlockedPopup(Clone)/name = Captain", output);
    }

    [Fact]
    public void OutOfMovesTheFirstOfferIsBoughtWithChipsAndPlayGoesOn()
    {
        string output = Play(null, Level1.Concat(OutOfMoves).Concat(new[] { "show", "click buyMoves", "wait 3", "show" }).ToArray());
        Assert.Contains("popup: MoreMovesPopup(Clone)", output);
        // Searching only after movesLeft = 0 makes sure the 3 moves seen are the ones just bought.
        Assert.Contains("movesLeft = 3", output.Substring(output.IndexOf("movesLeft = 0")));
        // The guest's 100 starting chips less the first offer's 10 leaves 90.
        Assert.Equal(90, State(HostRun.User(output), "chips"));
    }

    [Fact]
    public void OutOfChipsBuyingMovesOpensTheShop()
    {
        (string dir, string user) = Guest(Enumerable.Repeat("/level/1/extenders/moves/2/buy", 5).ToArray());
        string output = Play(dir, Level1.Concat(OutOfMoves).Concat(new[] { "click buyMoves", "wait 3", "show" }).ToArray());
        Directory.Delete(dir, true);
        Assert.Contains("popup: ShopPopup(Clone)", output);
        Assert.Equal(0, State(user, "chips"));
    }

    [Fact]
    public void GivingUpFailsWithItsReasonAndRetryPlaysTheLevelAgain()
    {
        string output = Play(null, Level1.Concat(OutOfMoves).Concat(new[] { "click giveUp", "wait 5", "show", "click retry", "wait 6", "show" }).ToArray());
        Assert.Contains("FailPopup(Clone)/failDesc = You didn't score 1 goal in 3 moves", output);
        string retried = output.Substring(output.LastIndexOf("scene: "));
        Assert.DoesNotContain("FailPopup", retried);
        Assert.Contains("movesLeft = 3", retried);
        // Only the given-up attempt is counted as a loss, so a new guest's six lives drop to five.
        Assert.Equal(5, State(HostRun.User(output), "currentLives"));
    }
}

[Collection("in-process game")]
public class LevelEndRulesTests
{
    /// <summary>
    /// The level needs one goal in three moves and has two offers: 3 moves for 10, then 5 moves for
    /// 20.
    /// </summary>
    static LevelModel Level(int n) => new LevelModel { number = n, winReq = new WinReqModel { goals = 1 }, loseCond = new LoseCondModel { moves = 3 },
        moreMoves = new List<MoreMovesModel> { new MoreMovesModel { moves = 3, cost = 10 }, new MoreMovesModel { moves = 5, cost = 20 } } };

    [Fact]
    public void OffersComeInTurnThenEndOrRepeatTheLastWhenEndless()
    {
        LevelModel level = Level(7), endless = Level(8);
        endless.allowInfiniteMoreMoves = true;
        var costs = new List<float?>();
        // Each round records the current offer of both levels and then buys on both.
        for (int i = 0; i < 3; i++, level.BoughtMoves(), endless.BoughtMoves())
        {
            costs.Add(level.nextMoreMoves?.cost);
            costs.Add(endless.nextMoreMoves?.cost);
        }
        // In pairs by round, both start at 10 and both move to 20. In the third round the plain
        // level has no offer left (null), while the endless one repeats 20.
        Assert.Equal(new float?[] { 10, 10, 20, 20, null, 20 }, costs);
    }

    [Fact]
    public void TheFirstOfferIsBoughtAsIndexOneAndTheServersOutOfChipsOpensTheShop()
    {
        var host = new GameObject("host", typeof(PopupsHost));
        (UserModel before, string api) = (UserModel.i, GlobalConfig.gamesApiUrl);
        // The loopback server stands in for the games API, and Asked lists the paths it received.
        using (var server = Loopback.OutOfChips())
        {
            GlobalConfig.gamesApiUrl = server.Url + "u1";
            UserModel.i = new UserModel();
            UserModel.i.gameState.chips = 10;
            CurrentLevelCtxHolder.Ctx.LoadLevel(Level(7));
            Nav.UnlockPopups();
            // DoBuy is non-public and static, so it is reached through reflection.
            typeof(MoreMovesPopupController).GetMethod("DoBuy", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            InProcess.Until(() => GameObject.Find("ShopPopup(Clone)") != null);
            // The first offer is asked for as index 1, not 0.
            Assert.Equal("/u1/level/7/extenders/moves/1/buy", server.Asked[0]);
        }
        (UserModel.i, GlobalConfig.gamesApiUrl) = (before, api);
        Object.DestroyImmediate(host);
    }

    [Fact]
    public void TheServersOutcomeGivesTheStarsAndCompletingUnlocksTheNextLevel()
    {
        UserModel before = UserModel.i;
        UserModel.i = new UserModel();
        UserCtxHolder.Rebind();
        LevelsList.i.Add(Level(901));
        LevelsList.i.Add(Level(902));
        CurrentLevelCtxHolder.Ctx.LoadLevel(901);
        var user = new UserModel();
        user.gameState.levelCompleted = 901;
        // The finish data carry a separate user with level 901 completed and an outcome of two
        // stars.
        LevelController.BindLevelFinish(new LevelInteractionModel { user = user, level = new LevelModel { levelOutcome = new LevelOutcomeModel { stars = 2 } } });
        LevelOutcomeModel outcome = CurrentLevelModel.i.outcome;
        // Two stars light exactly the first two.
        Assert.Equal((2, true, true, false), (outcome.stars, outcome.star1Lit, outcome.star2Lit, outcome.star3Lit));
        Assert.True(LevelsList.i.map[902].isUnlocked);
        // The current user's levelCompleted takes 901 from the finish data.
        Assert.Equal(901, UserModel.i.gameState.levelCompleted);
        UserModel.i = before;
        UserCtxHolder.Rebind();
    }

    [Fact]
    public void ARoundThatEndsWithNoOutcomeIsLoggedWithNoPoints()
    {
        var ended = new GameRoundEndedEvent(new CurrentLevelModel(Level(903)));
        // Tracking a round whose level never got an outcome logs level 903 with 0 points and
        // False.
        ended.onTrack(ended.props);
        Assert.Contains(Fabric.Answers.Answers.Logged, line => line.StartsWith("level_end 903 0 False"));
    }

    [Fact]
    public void TheFailPopupsShowSettlesAtTheEndOfItsEnterChain()
    {
        var popup = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Popups/FailPopup"), Vector3.zero, Quaternion.identity).GetComponent<FailPopupController>();
        bool shown = false;
        popup.OnShow().Done(() => shown = true);
        // Four seconds of frames give the popup's enter animations time to finish so the promise
        // from OnShow can settle.
        InProcess.Frames(4f);
        Assert.True(shown);
        Object.DestroyImmediate(popup.gameObject);
    }
}
