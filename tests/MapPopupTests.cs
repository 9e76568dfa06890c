/*
 * Checks the level map's popups in two ways. A hosted run is driven by a script of wait, click and
 * show commands, and its printed output is matched. The rules tests sit in the shared in-process
 * collection and call the map marker and leader board code directly. They change shared statics
 * such as UserModel.i, LevelsList.i and GlobalConfig.gamesApiUrl, and the leader board test puts
 * the API address back once its Loopback server is disposed.
 */
using UnityEngine;
using Xunit;

public class MapPopupTests
{
    [Fact]
    public void PickingLevelOneShowsItsMissionAndLeaderBoardThenOkLoadsTheLevel()
    {
        GameServer.Start();
        // The first show runs with the mission popup open over the map, and the second runs after
        // ok, once the level has had time to load.
        string output = HostRun.Run(new[] { "wait 2", "click guest", "wait 5", "click Level1", "wait 3", "show", "click ok", "wait 3", "show", "quit" });
        Assert.Contains("popup: MissionPopup(Clone)", output);
        Assert.Contains("MissionPopup(Clone)/mission = Score 1 goal in 3 moves", output);
        // The server's fixed rows, in rank order among whatever players won level 1 meanwhile.
        Assert.Matches(@"LeaderBoardItem\(Clone\)/name = Coach Ana\n.*/points = 1500\n(.*\n)*.*/name = Coach Ben\n.*/points = 1100",
            output.Replace("\r", ""));
        Assert.Contains("scene: Level", output);
    }
}

/// <summary>
/// Being in the in-process game collection, these tests run one at a time with the other classes in
/// it, which matters because they all change the same static game state.
/// </summary>
[Collection("in-process game")]
public class MapLevelRulesTests
{
    // Clicks the marker of level n with the given lives, the first level to play being 1; returns the marker.
    static GameObject Click(int n, int lives)
    {
        // With levelCompleted at 0, level 1 is the open one and level 2 is locked, which is what
        // the test below relies on.
        Nav.UnlockPopups();
        UserModel.i.gameState.levelCompleted = 0;
        UserModel.i.gameState.currentLives = lives;
        UserCtxHolder.Bind(UserModel.i);
        LevelsList.i.Add(new LevelModel { number = n, winReq = new WinReqModel { goals = 1 }, loseCond = new LoseCondModel { moves = 3 } });
        var marker = new GameObject("marker", typeof(MapLevelController));
        marker.GetComponent<MapLevelController>().levelNumber = n;
        // The click handler is called directly with null event data, so no raycast or event system
        // is involved.
        marker.GetComponent<MapLevelController>().OnPointerClick(null);
        return marker;
    }

    [Fact]
    public void ALockedLevelPlaysItsLockAndNoLivesOpensNoLivesInsteadOfTheMission()
    {
        var host = new GameObject("host", typeof(PopupsHost));
        // Level 2 with full lives shows a lock on the marker, and the empty host proves that no
        // popup opened.
        GameObject locked = Click(2, 6);
        Assert.NotNull(locked.transform.Find("Lock(Clone)"));
        Assert.Equal(0, host.transform.childCount);

        // Level 1 is open, but with zero lives the host gets NoMoreLivesPopup and no mission.
        GameObject noLives = Click(1, 0);
        Assert.NotNull(host.transform.Find("NoMoreLivesPopup(Clone)"));
        Assert.Null(host.transform.Find("MissionPopup(Clone)"));
        Object.DestroyImmediate(host);
        Object.DestroyImmediate(locked);
        Object.DestroyImmediate(noLives);
    }

    [Fact]
    public void ALeaderBoardTheServerAnswersWithAnErrorRejectsItsShow()
    {
        string api = GlobalConfig.gamesApiUrl;
        // Every path gets the same error body, so whichever address the popup's show requests, it
        // receives the error.
        using (var server = new Loopback(path => "{\"error\":\"no level 1\"}"))
        {
            // The added u1 segment makes every request path start with /u1/.
            GlobalConfig.gamesApiUrl = server.Url + "u1";
            var popup = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Popups/LeaderBoardPopup"), Vector3.zero, Quaternion.identity).GetComponent<LeaderBoardPopupController>();
            bool rejected = false;
            popup.OnShow().Done(() => { }, e => rejected = true);
            InProcess.Until(() => rejected);
            Object.DestroyImmediate(popup.gameObject);
        }
        // The address is restored outside the using block, after the server has closed.
        GlobalConfig.gamesApiUrl = api;
    }
}
