/*
 * Checks startup rules in the shared in-process collection: how the URL query sets the environment
 * and addresses, how the device language picks the locale, the levels window, a failed start and
 * the transition promises. Tests that point the API at a Loopback server put
 * GlobalConfig.gamesApiUrl back afterwards; the failed-start test also restores the seasons list,
 * the ready promise and the init flag.
 */
using System.Globalization;
using RSG;
using UnityEngine;
using Xunit;

[Collection("in-process game")]
public class StartupRulesTests
{
    [Fact]
    public void UrlQueryChoosesTheEnvironmentAndEveryAddressIsTheSetting()
    {
        // The expected URLs are built from the server setting in the globalConfig INI.
        string server = Utils.ReadINI("globalConfig")["server"];
        // The query has the form environment&version&token, and local turns on mock mode.
        var cfg = GlobalConfig.ParseUrlQuery("local&1.0.0&tok");
        Assert.Equal("tok", cfg.userToken);
        Assert.True(GlobalConfig.isMock);
        Assert.Equal(server + "/game/sss/fc/tok", GlobalConfig.gamesApiUrl);

        GlobalConfig.ParseUrlQuery("prod&1.0.0&tok");
        Assert.True(GlobalConfig.isProd);
        Assert.False(GlobalConfig.isMock);
        Assert.Equal(server, GlobalConfig.baseUrl);

        // With only two parts the token comes back null, and isProd is true afterwards.
        Assert.Null(GlobalConfig.ParseUrlQuery("dev&tok").userToken);
        Assert.True(GlobalConfig.isProd);
    }

    [Fact]
    public void DeviceLanguageGivesTheLocaleAndAnyOtherFallsBackToEnglish()
    {
        State.ClearUser();
        // es-MX maps to the es-ES locale and its flag, while fr-FR has no locale of its own and
        // falls back to en-US.
        CultureInfo.CurrentUICulture = new CultureInfo("es-MX");
        State.SetLocale(null);
        Assert.Equal("es-ES", UserModel.i.gameState.locale);
        Assert.Equal("Images/FlagES-ES", StateCtxHolder.Ctx.LocaleFlag);

        State.ClearUser();
        CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
        State.SetLocale(null);
        Assert.Equal("en-US", UserModel.i.gameState.locale);
    }

    [Fact]
    public void LevelsAreAskedFromOneWhenTheWindowStartsBelowIt()
    {
        string api = GlobalConfig.gamesApiUrl;
        using (var server = new Loopback(path => "{\"levels\":[]}"))
        {
            GlobalConfig.gamesApiUrl = server.Url + "u1";
            // The window of -95 to 105 is clamped to start at 1, which gives the path
            // /u1/levels/1/105.
            GameConnect.GetLevels(-95, 105);
            InProcess.Until(() => server.Count == 1);
            Assert.Equal("/u1/levels/1/105", server.Asked[0]);
        }
        GlobalConfig.gamesApiUrl = api;
    }

    [Fact]
    public void AStartThatFailsRejectsTheReadyPromiseAndLetsTheNextStartTryAgain()
    {
        (string api, SeasonsList seasons, Promise<string> ready) = (GlobalConfig.gamesApiUrl, SeasonsList.i, State.isReadyPromise);
        // A null seasons answer is what makes the start fail; every other path gets an empty
        // array.
        using (var server = new Loopback(path => path.Contains("/seasons/") ? "null" : "[]"))
        {
            GlobalConfig.gamesApiUrl = server.Url + "u1";
            // The flag is cleared so that InitGame runs a full start.
            State.gameInited = false;
            Promise<string> failed = State.i.InitGame(new UserModel());
            InProcess.Until(() => failed.CurState != PromiseState.Pending);
            Assert.Equal(PromiseState.Rejected, failed.CurState);
            // gameInited stays false, so the next InitGame tries again.
            Assert.False(State.gameInited);
        }
        (GlobalConfig.gamesApiUrl, SeasonsList.i, State.isReadyPromise, State.gameInited) = (api, seasons, ready, true);
    }

    [Fact]
    public void AShowBeforeTheTransitionsStartAndTheHideAfterItSettleTheirPromises()
    {
        var transition = new GameObject("Transition", typeof(TransitionController)).GetComponent<TransitionController>();
        // One dummy object stands in for every part the controller animates.
        transition.transition = transition.panel = transition.star1 = transition.star2 = transition.star3 = new GameObject("part");
        bool shown = false, hidden = false;
        // Show is called before any frame runs, yet both its promise and transitionedOut must
        // settle once Hide has run.
        TransitionController.Show().Done(() => shown = true);
        transition.transitionedOut.Done(() => hidden = true);
        InProcess.Frames(2f);
        TransitionController.Hide();
        InProcess.Frames(2f);
        Assert.True(shown && hidden);
        Object.DestroyImmediate(transition.transition);
        Object.DestroyImmediate(transition.gameObject);
    }
}
