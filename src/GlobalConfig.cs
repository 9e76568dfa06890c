/*
 * Holds app-wide settings in static fields. The static constructor fills them from an INI resource
 * and a team JSON resource, then forces the production values. Config derives the server address
 * and the analytics key from isProd and isDev. ParseUrlQuery can switch the environment from a
 * three-part query string and then rebuilds the addresses. ConfigUser builds the per-user API
 * addresses from baseUrl, so it must run after Config whenever the environment changes.
 */
using System;
using UnityEngine;

public static class GlobalConfig 
{
    public static float unitScaleFactor = 1f;

    /// <summary>
    /// These start as true, but the static constructor sets isProd, so Config picks production
    /// until ParseUrlQuery changes the environment.
    /// </summary>
    public static bool isMock = true;
    public static bool isDev = true;
    public static bool isProd;
    public static bool isGameActive = true;

    static string mockUrl = "http://mock.server.example";
    static string devUrl = "https://dev.server.example";
    static string prodUrl = "https://server.example";

    public static string baseUrl;

    public static string coolaDev = "YOUR_COOLADATA_DEV_KEY";
    public static string coolaProd = "YOUR_COOLADATA_PROD_KEY";

    public static string version = string.Empty;
    public static string teamCode = string.Empty;
    public static string game = "sss";
    public static string team = string.Empty;
    public static string teamName = string.Empty;
    public static string teamLocale = string.Empty;
    public static string teamBundle = string.Empty;

    public static TeamProps teamProps;

    public static string gamesApiUrl;
    public static string mockApiUrl;

    public static bool clearUser;
    public static bool testMode;
    public static bool debug;
    public static bool trace;
    public static bool offline;
    public static bool unlocked = true;
    public static bool sound;
    public static bool ads;

    static GlobalConfig()
    {
        // Reads "version" and "team", plus an optional "server" entry.
        var ini = Utils.ReadINI("globalConfig");
        version = ini["version"];
        teamCode = ini["team"];
        // The "server" setting points every address at one server, e.g. the stand-in on this machine.
        if (ini.ContainsKey("server"))
        {
            mockUrl = devUrl = prodUrl = ini["server"];
        }
        // The team fields are copied out of the Team/config TextAsset once it has been parsed into
        // TeamProps.
        var res = Resources.Load("Team/config") as TextAsset;
        teamProps = Utils.FromJson<TeamProps>(res.text);
        team = teamProps.team;
        teamName = teamProps.teamName;
        teamLocale = teamProps.teamLocale;
        teamBundle = teamProps.teamBundle;

        // isProd is set just above, so this block always runs and replaces the initial values of
        // all eight flags.
        isProd = true;

        if (isProd)
        {
            testMode = false;
            offline = false;
            clearUser = false;
            unlocked = false;
            sound = true;
            debug = false;
            trace = false;
            ads = false;
        }

        Config();
    }

    /// <summary>
    /// Example: "dev&amp;1.2&amp;abc" sets isProd false and isDev true, so baseUrl becomes devUrl
    /// and the user addresses end in "abc". Any env other than "prod" or "dev" sets isDev false,
    /// which makes isMock true. A null query or a part count other than three returns an empty
    /// UrlConfig and changes nothing.
    /// </summary>
    public static UrlConfig ParseUrlQuery(string urlQuery)
    {
        if (urlQuery != null)
        {
            var data = urlQuery.Split('&');
            if (data != null && data.Length == 3)
            {
                var cfg = new UrlConfig();
                cfg.env = data[0];
                cfg.version = data[1];
                cfg.userToken = data[2];

                isProd = cfg.env == "prod";
                if (!isProd)
                {
                    isDev = cfg.env == "dev";
                }
                Config();
                ConfigUser(cfg.userToken);

                return cfg;
            }
        }
        return new UrlConfig();
    }

    public static void Config()
    {
        isMock = !isProd && !isDev;
        // Mock takes precedence, then prod, then dev.
        baseUrl = isMock ? mockUrl : isProd ? prodUrl : devUrl;
        // The production analytics key is used in every environment.
        coolaKey = coolaProd;
    }

    public static void ConfigUser(UserModel user)
    {
        // Builds baseUrl/game/{game}/{team}/{id}; the mock address uses the same path on mockUrl.
        gamesApiUrl = baseUrl + "/game/" + game + "/" + team + "/" + user.id;
        mockApiUrl = mockUrl + "/game/" + game + "/" + team + "/" + user.id;
    }

    public static void ConfigUser(string userId)
    {
        gamesApiUrl = baseUrl + "/game/" + game + "/" + team + "/" + userId;
        mockApiUrl = mockUrl + "/game/" + game + "/" + team + "/" + userId;
    }

	// Coola
	public static string coolaKey;
}
