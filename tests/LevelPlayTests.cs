/*
 * Plays levels through the built host and checks the level rules in process. LevelPlayer is a
 * class fixture: it makes one guest and ends levels 1 to 5 on the server. The LevelPlayerTests all
 * play in its folder and read lives and chips before and after each run through the server API.
 * LevelRulesTests wraps a hand-made LevelModel in a LevelController on an inactive GameObject. It
 * sets the controller's non-public fields and calls Update and UnitsStopped by reflection, so
 * frames run only where InProcess.Frames is called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class LevelPlayTests
{
    [Fact]
    public void ANewGuestShootsScoresAndPassesTheTutorialOnLevelOne()
    {
        GameServer.Start();
        string output = HostRun.Run(new[] { "wait 2", "click guest", "wait 5", "click Level1", "wait 3", "click ok", "wait 4",
            "show", "drag 0 -2 0 -3.5", "wait 4", "show", "trigger OpponentGoal Ball(Clone)", "wait 2", "show", "quit" });
        string user = HostRun.User(output);
        // The pattern needs movesLeft 3, then 2 after the shot, then the goal text, in that order,
        // and carriage returns are removed so \n matches every line end.
        Assert.Matches(@"movesLeft = 3\n(.*\n)*.*movesLeft = 2\n(.*\n)*.*goalText = Goal!", output.Replace("\r", ""));
        Assert.Equal(1, (int)GameServer.Api(user, "")["gameState"]["levelCompleted"]);
        // The tutorial shown on level 1 is recorded as seen on the server.
        Assert.True((bool)GameServer.Api(user, "/tutorial/pull1finger")["seen"]);
    }
}

// A guest who has won levels 1 to 5 (ended through the server's API as the game does), in a folder of its own.
public class LevelPlayer : IDisposable
{
    public readonly string dir = Directory.CreateTempSubdirectory("level-").FullName;
    public readonly string user;

    public LevelPlayer()
    {
        GameServer.Start();
        // The guest logs in through the host in this folder, so later runs there start as this
        // player on the map.
        user = HostRun.User(HostRun.Run(new[] { "wait 2", "click guest", "wait 5", "quit" }, workDir: dir));
        for (int n = 1; n <= 5; n++)
        {
            // Posting a successful end for levels 1 to 5 lets the tests open levels up to 6
            // without playing them.
            GameServer.Api(user, "/level/" + n + "/end", "{\"result\":\"success\",\"moves\":1}");
        }
    }

    public int State(string key) => (int)GameServer.Api(user, "")["gameState"][key];

    public string Play(int level, params string[] lines)
    {
        // The run starts on the map, so it waits instead of logging in, then opens the level and
        // closes its mission popup.
        string[] start = { "wait 5", "click Level" + level, "wait 3", "click ok", "wait 4" };
        return HostRun.Run(start.Concat(lines).Append("quit").ToArray(), workDir: dir);
    }

    public void Dispose() => Directory.Delete(dir, true);
}

/// <summary>
/// All three tests share one LevelPlayer, so each reads lives or chips before its own run rather
/// than assuming fixed values.
/// </summary>
public class LevelPlayerTests(LevelPlayer player) : IClassFixture<LevelPlayer>
{
    [Fact]
    public void AnOwnGoalOnTheTimeLevelLosesIt()
    {
        int lives = player.State("currentLives");
        string output = player.Play(6, "wait 1", "drag -1.5 -2.5 -1.5 -4", "wait 1", "show", "trigger OwnGoal Ball(Clone)", "wait 2");
        Assert.Contains("TimeBannerPopupController/text = 90 seconds to score", output);
        // One or two seconds into play, the 90-second clock shows 1:2x or 1:3x.
        Assert.Matches(@"LevelTimerController/timeLeft = 1:[23]\d", output);
        // The tracking event printed by the host reports level 6 as a failure.
        Assert.Matches("\"level_number\":\"6\",.*\"result\":\"FAILURE\"", output);
        Assert.Equal(lives - 1, player.State("currentLives"));
    }

    [Fact]
    public void ACoinTouchedByAPlayerAddsItsChips()
    {
        int chips = player.State("chips");
        // The player touching the coin collects it, which is reported as 5 collected and adds 5
        // chips on the server.
        string output = player.Play(5, "trigger CollectibleCoin(Clone) Player(Clone)", "wait 3");
        Assert.Contains("\"quantity_collected\":\"5\"", output);
        Assert.Equal(chips + 5, player.State("chips"));
    }

    [Fact]
    public void TwoFastHitsOnTheRefereeGiveAYellowThenARedCardThatLoses()
    {
        // One hit is a shot followed 0.3 s later by a collision between the referee and the
        // player.
        string[] hit = { "drag 1 -2.5 1 -4", "wait 0.3", "collide Referee(Clone) Player(Clone)" };
        int lives = player.State("currentLives");
        // The two hits are separated by a 6 s wait. The first gives a yellow card, and the second
        // a red card that ends level 4 as a failure after two moves.
        string output = player.Play(4, hit.Append("wait 6").Concat(hit).Append("wait 2").ToArray());
        Assert.Matches("\"level_number\":\"4\",.*\"moves\":\"2\",\"result\":\"FAILURE\"", output);
        // Both card tutorials are stored as seen inside a JSON string held in PlayerPrefs.json, so
        // their quotes appear escaped.
        Assert.Contains("\\\"seenYellowCardTut\\\":true,\\\"seenRedCardTut\\\":true", File.ReadAllText(Path.Combine(player.dir, "PlayerPrefs.json")));
        Assert.Equal(lives - 1, player.State("currentLives"));
    }
}

[Collection("in-process game")]
public class LevelRulesTests
{
    static LevelController Level(int moves, int time, LevelRulesModel rules = null)
    {
        // The level is turn-based, needs two goals to win and has one empty offer each of moves
        // and time.
        var model = new LevelModel { number = 1, isTurnBased = true, rules = rules, winReq = new WinReqModel { goals = 2 },
            loseCond = new LoseCondModel { moves = moves, time = time },
            moreMoves = new List<MoreMovesModel> { new MoreMovesModel() }, moreTime = new List<MoreTimeModel> { new MoreTimeModel() } };
        model.Init();
        CurrentLevelCtxHolder.Ctx.Bind(model);
        var go = new GameObject("level");
        // The controller is added to an inactive object so its Unity callbacks do not run, and the
        // tests call them through reflection instead.
        go.SetActive(false);
        var ctrl = go.AddComponent<LevelController>();
        Set(ctrl, "level", model);
        // IsRunning is static, so each test sets it itself.
        LevelController.IsRunning = true;
        return ctrl;
    }

    const BindingFlags Own = BindingFlags.Instance | BindingFlags.NonPublic;
    static void Set(LevelController c, string field, object v) => typeof(LevelController).GetField(field, Own).SetValue(c, v);
    static void Call(LevelController c, string method) => typeof(LevelController).GetMethod(method, Own).Invoke(c, null);

    [Fact]
    public void IdleTimeTakesItsPenaltyOnceAndTheClockFailsTheLevelAtZero()
    {
        // The level has 45 seconds, and idle time over 15 s costs 5 s.
        LevelController ctrl = Level(0, 45, new LevelRulesModel { idleTime = 15, idleTimeTimePenalty = 5 });
        Set(ctrl, "timerRunning", true);
        Set(ctrl, "idle", true);
        // With 10 s gone and 16 s idle, 45 - 10 - 5 = 30. The second Update takes no further
        // penalty, so the clock shows 0:30.
        CurrentLevelModel.i.timerStartTime = Time.time - 10;
        LevelShotTimeController.idleTime = 16;
        Call(ctrl, "Update");
        Call(ctrl, "Update");
        Assert.Equal("0:30", CurrentLevelModel.i.timeLeftFmt);

        // With 41 s gone plus the 5 s penalty the clock passes 45, so it reaches zero and the
        // level fails as out of time.
        CurrentLevelModel.i.timerStartTime = Time.time - 41;
        Call(ctrl, "Update");
        Assert.Equal(LevelResultReason.OUT_OF_TIME, CurrentLevelModel.i.resultReason);
        Assert.False(LevelController.IsRunning);
    }

    [Fact]
    public void ShotsTakeMovesAndRunningOutFailsUnlessTheRequiredGoalsWereScored()
    {
        // The level has two moves and no time limit.
        LevelController ctrl = Level(2, 0);
        ctrl.Shoot();
        Assert.Equal(1, CurrentLevelModel.i.movesLeft);
        ctrl.Shoot();
        CurrentLevelCtxHolder.Ctx.ScoreGoal();
        Assert.False(CurrentLevelCtxHolder.Ctx.IsWin());
        CurrentLevelCtxHolder.Ctx.ScoreGoal();
        Assert.True(CurrentLevelCtxHolder.Ctx.IsWin());
        CurrentLevelModel.i.result = LevelResult.SUCCESS;
        // With the result already a success, running out of moves does not end the level.
        Call(ctrl, "UnitsStopped");
        Assert.True(LevelController.IsRunning);

        CurrentLevelModel.i.result = LevelResult.ONGOING;
        // With the result still ongoing and no moves left, the stop fails the level as out of
        // moves.
        Call(ctrl, "UnitsStopped");
        Assert.Equal(LevelResultReason.OUT_OF_MOVES, CurrentLevelModel.i.resultReason);
        Assert.False(LevelController.IsRunning);
    }

    [Fact]
    public void TheStopAfterTheLastMoveLeavesPlayOffUnderThePopup()
    {
        LevelController ctrl = Level(1, 0);
        ctrl.Shoot();
        // Setting the last shot to 2 s ago makes Update count it as the stop after the final move.
        LevelController.lastShot = Time.time - 2;
        Call(ctrl, "Update");
        Assert.Equal(LevelResultReason.OUT_OF_MOVES, CurrentLevelModel.i.resultReason);
        // Play stays disabled, so nothing can be moved under the fail popup.
        Assert.False(CurrentLevelModel.i.PlayEnabled);
    }

    [Fact]
    public void TheFlashingClockTurnsWhiteWhenTimeIsAddedBeforeZero()
    {
        var timer = new GameObject("timer").AddComponent<LevelTimerController>();
        timer.time = new GameObject("time", typeof(Text));
        // Five seconds left makes the clock flash, and raising it to 40 must end the flashing.
        LevelTimerController.timeLeft = 5;
        InProcess.Frames(1f);
        LevelTimerController.timeLeft = 40;
        InProcess.Frames(1f);
        // Eight samples over 0.8 s must all be white, so a flash colour caught in between would
        // fail the check.
        Assert.All(Enumerable.Range(0, 8).Select(f => { InProcess.Frames(0.1f); return timer.time.GetComponent<Text>().color; }),
            c => Assert.Equal(Color.white, c));
        Object.DestroyImmediate(timer.gameObject);
    }

    [Fact]
    public void TheRosterPressedTwiceWhileClosingComesBackToItsPlace()
    {
        var go = new GameObject("roster");
        go.SetActive(false);
        var roster = go.AddComponent<RosterController>();
        roster.btn = new GameObject("btn", typeof(Button)).GetComponent<Button>();
        roster.content = new GameObject("content", typeof(VerticalLayoutGroup));
        go.SetActive(true);
        InProcess.Frames(0.1f);
        // The first press opens the roster. Two more presses 0.2 s apart come while it is closing,
        // and a second later it must be back at y 0.
        roster.btn.onClick.Invoke();
        InProcess.Frames(1f);
        roster.btn.onClick.Invoke();
        InProcess.Frames(0.2f);
        roster.btn.onClick.Invoke();
        InProcess.Frames(1f);
        Assert.Equal(0f, go.transform.localPosition.y, 3);
        Object.DestroyImmediate(go);
    }

    [Fact]
    public void LevelObjectsLetGoOfTheStaticEventsWhenDestroyed()
    {
        Level(1, 0);
        // The statics are cleared first, so only the objects made here could leave handlers on
        // them.
        ProxyDragAndShoot.onShoot = RosterController.onOpen = GoalController.goalScoredAction = null;
        foreach (string type in new[] { "OpponentTutorial", "RosterTutorial", "RefereeTutorial" })
        {
            var o = (GameObject)Object.Instantiate(Resources.Load("Prefabs/LevelObjects/" + type), Vector3.zero, Quaternion.identity);
            o.GetComponent<LevelObjectBuilder>().enhance(o, new LevelObjectModel(), null);
            Object.DestroyImmediate(o);
        }
        var anim = new GameObject("anim");
        anim.SetActive(false);
        GoalAnim goal = anim.AddComponent<GoalAnim>();
        (goal.topLine, goal.botLine, goal.text) = (new GameObject("top"), new GameObject("bot"), new GameObject("text", typeof(Text)));
        goal.test = new GameObject("test", typeof(Button)).GetComponent<Button>();
        anim.SetActive(true);
        InProcess.Frames(0.1f);
        Object.DestroyImmediate(anim);
        // After each object is destroyed, every static is back to null.
        Assert.Null(ProxyDragAndShoot.onShoot);
        Assert.Null(RosterController.onOpen);
        Assert.Null(GoalController.goalScoredAction);
    }

    [Fact]
    public void TheRosterListInitAppendsItsOwnPlayersWithoutThrowing()
    {
        var player = new PlayerModel();
        RosterList.i.Reset();
        RosterList.i.players.Add(player);
        RosterList.i.Init();
        // Init appends the list's own players again, so the one player added appears twice.
        Assert.Equal(new[] { player, player }, RosterList.i.players);
        RosterList.i.Reset();
    }
}
