/*
 * Checks the login routes: Facebook, guest then Facebook from the map, a stored token on a second
 * run, a web-page token, a cancelled Facebook login and, in process, the page login that the mock
 * answer resolves. Most tests read the host's printed output, including the tracking events it
 * prints as JSON and the USER: line written on login. Some also read the PlayerPrefs.json left in
 * the working folder.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using RSG;
using UnityEngine;
using Xunit;

public class LoginTests
{
    [Fact]
    public void FacebookLoginReachesTheMapTrackingSignupLoginAndConnect()
    {
        GameServer.Start();
        string output = HostRun.Run(new[] { "wait 2", "click fb", "wait 5", "show", "quit" });
        Assert.Contains("[FB] login user", output);
        Assert.Contains("scene: Map", output);
        Assert.Matches("\"platform\":\"facebook\".*\"event_name\":\"user_signup\"", output);
        Assert.Contains("\"event_name\":\"login\"", output);
        Assert.Matches("\"view\":\"login\".*\"event_name\":\"social_connect\"", output);
        Assert.DoesNotContain("Exception", output);
    }

    [Fact]
    public void ProfilePictureConnectsFacebookFromTheMapForTheSamePlayer()
    {
        GameServer.Start();
        string output = HostRun.Run(new[] { "wait 2", "click guest", "wait 5", "click fbImage", "wait 3", "show", "quit" });
        MatchCollection users = Regex.Matches(output, @"USER: (\w+)");
        // Two USER lines with the same id show that connecting Facebook kept the guest's player.
        Assert.Equal(2, users.Count);
        Assert.Equal(users[0].Groups[1].Value, users[1].Groups[1].Value);
        Assert.Contains("\"view\":\"map\"", output);
        // After the Facebook login, the map no longer offers the picture button.
        Assert.DoesNotContain("button: fbImage", output.Substring(output.IndexOf("[FB] login user")));
        Assert.DoesNotContain("Exception", output);
    }

    [Fact]
    public void ReturningPlayerLogsInWithTheStoredTokenAndSkipsTheLoginScreen()
    {
        GameServer.Start();
        string dir = Directory.CreateTempSubdirectory("login-").FullName;
        try
        {
            string first = HostRun.Run(new[] { "wait 2", "click guest", "wait 5", "quit" }, workDir: dir);
            // The second run in the same folder gets no clicks, so reaching the map shows it
            // logged in with the stored token.
            string second = HostRun.Run(new[] { "wait 5", "show", "quit" }, workDir: dir);
            Assert.Equal(HostRun.User(first), HostRun.User(second));
            Assert.Contains("[ANSWERS] login fabula", second);
            Assert.Contains("scene: Map", second);
            // No visit to the login screen was tracked.
            Assert.DoesNotContain("sss_visit_login", second);
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void WebPageLoginUsesItsTokenOnTheServerSetting()
    {
        GameServer.Start();
        string token = Guid.NewGuid().ToString("N");
        string dir = Directory.CreateTempSubdirectory("login-").FullName;
        try
        {
            // The message goes to the State object's LoginJs with dev, 1.0.0 and a fresh token,
            // joined by &.
            HostRun.Run(new[] { "wait 2", "send ~State LoginJs dev&1.0.0&" + token, "wait 3", "quit" }, workDir: dir);
            var prefs = JObject.Parse(File.ReadAllText(Path.Combine(dir, "PlayerPrefs.json")));
            // The user is stored as a JSON string inside the prefs, so it is parsed a second time.
            var user = JObject.Parse((string)prefs["user"]);
            Assert.Equal(token, (string)user["dramenoAccessToken"]);
            Assert.Equal("drameno", (string)user["currentLoginPlaform"]);
            Assert.StartsWith("Player ", (string)user["name"]);
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }
}

// Runs alone: the variable set here reaches every host started meanwhile.
[CollectionDefinition("fb answer", DisableParallelization = true)]
public class FbAnswerCollection
{
}

[Collection("fb answer")]
public class LoginCancelledTests
{
    [Fact]
    public void CancelledFacebookLoginLetsThePlayerTryAgain()
    {
        GameServer.Start();
        Environment.SetEnvironmentVariable("FB_STANDIN_ANSWER", "cancelled");
        string output;
        try
        {
            output = HostRun.Run(new[] { "wait 2", "click fb", "wait 3", "show", "quit" });
        }
        finally
        {
            Environment.SetEnvironmentVariable("FB_STANDIN_ANSWER", null);
        }
        Assert.Contains("[FB] login cancelled", output);
        Assert.Contains("scene: Login", output);
        // The fb button is still offered on the login screen.
        Assert.Matches(@"button: fb\r?\n", output);
    }
}

[Collection("in-process game")]
public class WebLoginRulesTests
{
    [Fact]
    public void PageLoginAsksThePageAndItsAnswerResolvesTheSameLogin()
    {
        GameServer.Start();
        // User and login state are cleared so that LoginJs starts a new login.
        State.ClearUser();
        UserConnect.ResetLogin();
        Promise<UserModel> login = UserConnect.LoginJs();
        // LoginJs asks the page for a login through an external call.
        Assert.Contains(Application.ExternalCalls, c => c.Key == "SlideSoccerSagaLogin");
        // LoginMock answers as the page would, and the promise made earlier must be the one that
        // resolves.
        UserConnect.LoginMock();
        // Until runs zero-time frames so that the answer can be handled.
        InProcess.Until(() => login.CurState != PromiseState.Pending);
        Assert.Equal(PromiseState.Resolved, login.CurState);
        Assert.True(GlobalConfig.isMock);
        Assert.Equal("1234", UserModel.i.dramenoAccessToken);
        Assert.Equal("drameno", UserModel.i.currentLoginPlaform);
    }
}
