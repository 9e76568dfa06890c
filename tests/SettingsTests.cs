/*
 * Tests the settings popup, the level's in-game menu, and the sound and locale rules. The hosted
 * tests log in as a guest and either open settings or play level 1, then match the printed output;
 * for the menu they also check the lives the server holds. The rules tests run in the shared
 * in-process collection and drive AudioCenter and State.SetLocale directly on the shared user.
 */
using System.Globalization;
using System.IO;
using Mgl;
using UnityEngine;
using Xunit;

public class SettingsTests
{
    /// <summary>
    /// Every settings script starts with these lines, which log in as a guest and open settings.
    /// </summary>
    static readonly string[] toMap = { "wait 2", "click guest", "wait 5", "click settings", "wait 2" };

    static string Run(string dir, params string[] lines)
    {
        GameServer.Start();
        // The collection expression joins the prefix, the test's own lines and a final quit; a
        // null dir leaves the working directory to HostRun.
        return HostRun.Run([.. toMap, .. lines, "quit"], workDir: dir);
    }

    [Fact]
    public void SoundAndMusicTogglesSwitchTheirState()
    {
        string output = Run(null, "show", "click sound", "click music", "click music", "show");
        // One sound click turns sound from on to off, and two music clicks bring music back to on.
        Assert.Matches(@"sound/on = True\n(.*\n)*.*sound/on = False\n.*music/on = True", output.Replace("\r", ""));
    }

    [Fact]
    public void ChoosingSpanishStoresItSwapsTheFlagAndTranslatesTheMission()
    {
        string dir = Directory.CreateTempSubdirectory("settings-").FullName;
        // Picks es-ES, then reopens settings to show the flag, then closes it and opens Level1 to
        // show the translated mission.
        string output = Run(dir, "click language", "wait 2", "click es-ES", "wait 2", "click settings", "wait 2", "show",
            "click close", "wait 2", "click Level1", "wait 3", "show");
        string prefs = File.ReadAllText(Path.Combine(dir, "PlayerPrefs.json"));
        Directory.Delete(dir, true);
        Assert.Contains("language/flag = Images/FlagES-ES", output);
        Assert.Contains("MissionPopup(Clone)/mission = Marca 1 gol en 3 jugadas", output);
        // The escaped quotes show that the locale is stored inside a JSON string in the prefs
        // file.
        Assert.Contains("\\\"locale\\\":\\\"es-ES\\\"", prefs);
    }

    [Fact]
    public void PrivacyShowsItsTextAndClosesBackToSettings()
    {
        string output = Run(null, "click privacy", "wait 2", "show", "click close", "wait 2", "show");
        Assert.Matches(@"popup: PrivacyPopup\(Clone\)\n(.*\n)*.*textObj = Privacy: .*\n(.*\n)*popup: SettingsPopup", output.Replace("\r", ""));
    }
}

public class LevelMenuTests
{
    /// <summary>
    /// Plays level 1 as a new guest, opens the gear menu, picks the given item and confirms it,
    /// then returns the output with the user id read from it.
    /// </summary>
    static (string output, string user) Play(string item)
    {
        GameServer.Start();
        string output = HostRun.Run(new[] { "wait 2", "click guest", "wait 5", "click Level1", "wait 3", "click ok", "wait 4",
            "click gear", "wait 1", "click " + item, "wait 2", "show", "click confirm", "wait 5", "show", "quit" });
        return (output, HostRun.User(output));
    }

    [Fact]
    public void QuitConfirmedEndsTheLevelAsAFailureAndGoesToTheMap()
    {
        (string output, string user) = Play("exit");
        Assert.Contains("ConfirmationPopup(Clone)/titleTxt = Quit the level?", output);
        Assert.Contains("\"event_name\":\"sss_abort_level\"", output);
        Assert.StartsWith("scene: Map", output.Substring(output.LastIndexOf("scene:")));
        // The aborted level costs a life, so the guest's 6 lives drop to 5.
        Assert.Equal(5, (int)GameServer.Api(user, "")["gameState"]["currentLives"]);
    }

    [Fact]
    public void RetryConfirmedEndsTheLevelAndReopensTheMission()
    {
        (string output, string user) = Play("retry");
        Assert.Contains("ConfirmationPopup(Clone)/titleTxt = Retry the level?", output);
        Assert.Contains("\"event_name\":\"sss_restart_level\"", output);
        string last = output.Substring(output.LastIndexOf("scene:"));
        Assert.StartsWith("scene: Level", last);
        Assert.Contains("popup: MissionPopup(Clone)", last);
        // A confirmed retry also ends the level as a loss, so lives drop from 6 to 5.
        Assert.Equal(5, (int)GameServer.Api(user, "")["gameState"]["currentLives"]);
    }
}

[Collection("in-process game")]
public class SettingsRulesTests
{
    [Fact]
    public void SoundMutesTheEffectsAndMusicTheBackgroundAlsoAcrossItsFades()
    {
        var clip = new AudioClip { name = "bg" };
        AudioCenter.Create();
        InProcess.Frames(0.1f);
        // Turning sound off zeroes the three effect sources, while the background music still ends
        // its 1 s fade at full volume.
        AudioCenter.ToggleSound();
        Assert.Equal(0f, AudioCenter.AudioSource.volume + AudioCenter.CheersSource.volume + AudioCenter.PullSource.volume);
        AudioCenter.PlayBgSound(clip);
        InProcess.Frames(1f);
        Assert.Equal(1f, AudioCenter.BgAudioSource.volume);

        // With sound back on and music off, the background fades to 0 while effects return to 1,
        // and turning music on again restores 1 at once.
        AudioCenter.ToggleSound();
        AudioCenter.ToggleMusic();
        AudioCenter.PlayBgSound(clip);
        InProcess.Frames(1f);
        Assert.Equal(0f, AudioCenter.BgAudioSource.volume);
        Assert.Equal(1f, AudioCenter.AudioSource.volume);
        AudioCenter.ToggleMusic();
        Assert.Equal(1f, AudioCenter.BgAudioSource.volume);
    }

    [Fact]
    public void TheStoredLocaleWinsOverTheSystemLanguage()
    {
        // The system reports en-US, but the stored es-ES is what SetLocale must choose.
        CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        UserModel.i.gameState.locale = "es-ES";
        UserModel.StoreLocal();
        State.SetLocale(null);
        Assert.Equal("es-ES", UserModel.i.gameState.locale);
        Assert.Equal("¡Gol!", I18n.Instance.__("goal!"));

        // With the user cleared there is no stored locale, so en-US from the system gives English.
        State.ClearUser();
        State.SetLocale(null);
        Assert.Equal("Goal!", I18n.Instance.__("goal!"));
    }
}
