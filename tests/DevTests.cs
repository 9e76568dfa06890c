using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using RSG;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DevTests
{
    // The "DevLevel" scene in a folder holding the project's Levels/A/level1.json and a level2.json made from it (no
    // Levels/dev, so it falls back to A): the host's output and the objects of level1.json afterwards.
    static (string output, string[] saved) DevLevel(params string[] lines)
    {
        GameServer.Start();
        string dir = Directory.CreateTempSubdirectory("dev-").FullName;
        string file = Path.Combine(dir, "Levels", "A", "level1.json");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.Copy(Path.Combine(System.AppContext.BaseDirectory, "Levels", "A", "level1.json"), file);
        // level2.json is level1.json with its number set to 2 and its move limit raised from 3 to
        // 7, so a later movesLeft = 7 shows that Next loaded the second file.
        File.WriteAllText(file.Replace("level1", "level2"),
            File.ReadAllText(file).Replace("\"number\":1", "\"number\":2").Replace("\"loseCond\":{\"moves\":3", "\"loseCond\":{\"moves\":7"));
        // The leading wait 6 lets the scene load before the given commands run, and the trailing
        // quit ends the host so Run can return.
        string output = HostRun.Run(new[] { "wait 6" }.Concat(lines).Append("quit").ToArray(), "DevLevel", dir);
        // The file is read before the folder is deleted, and each saved object is turned into
        // "type x y", for example "Player 0 -2".
        JToken level = JObject.Parse(File.ReadAllText(file))["structure"]["objects"];
        Directory.Delete(dir, true);
        return (output, level.Select(o => o["objectType"] + " " + (float)o["position"]["x"] + " " + (float)o["position"]["y"]).ToArray());
    }

    [Fact]
    public void DevStartsStartButtonReachesTheLoginScreen()
    {
        GameServer.Start();
        string output = HostRun.Run(new[] { "wait 1", "click start", "wait 4", "show", "quit" }, "DevStart");
        Assert.Contains("scene: Login", output);
        Assert.Contains("button: guest", output);
    }

    [Fact]
    public void TheTestScenesWinPopupOpensClosesAndOpensAgain()
    {
        GameServer.Start();
        string output = HostRun.Run(new[] { "wait 4", "click openWin", "wait 3", "show", "click closeWin", "wait 3", "show",
            "click openWin", "wait 3", "show", "quit" }, "Test");
        // Splitting on the "scene: Test" header that starts each show gives one chunk per show,
        // and the popup must be present, then gone, then present again.
        Assert.Equal(new[] { true, false, true }, output.Split("scene: Test").Skip(1).Select(s => s.Contains("popup: WinPopup(Clone)")));
        Assert.DoesNotContain("Exception", output);
    }

    [Fact]
    public void ALevelFileLoadedSavedAndLoadedAgainKeepsItsObjectsAndNextLoadsTheNextFile()
    {
        (string output, string[] saved) = DevLevel("send LevelController SaveLevelToFile", "send LevelController LoadLevelFromFile",
            "send LevelController SaveLevelToFile", "drag 0 -2 0 -2.8", "wait 1", "trigger OpponentGoal Ball(Clone)", "wait 6",
            "click next", "wait 6", "show");
        // The three objects come through a save, load and second save unchanged, and the drag,
        // goal and next that follow must not disturb them.
        Assert.Equal(new[] { "Player 0 -2", "Ball 0 0.5", "Pull1FingerTutorial 0 -3" }, saved);
        Assert.Contains("movesLeft = 7", output);
        Assert.DoesNotContain("Exception", output);
    }

    [Fact]
    public void ALevelFromTheServerIsBuiltAndSavedAndTheTestButtonShowsTheTimeBanner()
    {
        (string output, string[] saved) = DevLevel("send LevelController LoadLevelFromDev", "wait 2", "send LevelController SaveLevelToDev",
            "click testButton", "wait 1", "show");
        Assert.Equal(new[] { "Player 0 -2", "Ball 0 0.5", "Pull1FingerTutorial 0 -3" }, saved);
        Assert.Contains("TimeBannerPopupController/text = 60 seconds to score", output);
        Assert.DoesNotContain("Exception", output);
    }
}

[Collection("in-process game")]
public class DevRulesTests
{
    [Fact]
    public void OnceTheStateIsReadyTheTestScenesWinPopupLightsTwoOfTheThreeStars()
    {
        var host = new GameObject("host", typeof(PopupsHost));
        var scene = new GameObject("test");
        // The object stays inactive until its buttons are assigned, so the controller does not
        // start with them unset.
        scene.SetActive(false);
        TestController test = scene.AddComponent<TestController>();
        test.openWin = new GameObject("openWin", typeof(Button)).GetComponent<Button>();
        test.closeWin = new GameObject("closeWin", typeof(Button)).GetComponent<Button>();
        test.up = test.down = test.left = test.right = new GameObject("pad", typeof(Button)).GetComponent<Button>();
        Promise<string> ready = State.isReadyPromise;
        // A pending promise is put in place before the scene starts and is resolved only after a
        // frame, so the controller must wait for the state to become ready.
        State.isReadyPromise = new Promise<string>();
        scene.SetActive(true);
        InProcess.Frames(0.1f);
        State.isReadyPromise.Resolve("ok");
        Nav.UnlockPopups();
        test.openWin.onClick.Invoke();
        InProcess.Frames(2.8f);
        Transform win = host.transform.GetChild(0);
        Color[] stars = new[] { "star1", "star2", "star3" }.Select(n => win.Find(n).GetComponent<Image>().color).ToArray();
        // The first two stars are lit white, and the unlit third is half-transparent grey.
        Assert.Equal(new[] { Color.white, Color.white, new Color(.5f, .5f, .5f, .5f) }, stars);
        State.isReadyPromise = ready;
        Nav.UnlockPopups();
        Object.DestroyImmediate(host);
        Object.DestroyImmediate(scene);
    }
}
