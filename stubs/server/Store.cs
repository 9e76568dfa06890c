// Stand-in for the game's server (not available here): data files, players' state and the game rules.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

public class ApiError : Exception
{
    public int status;

    public ApiError(int status, string message) : base(message)
    {
        this.status = status;
    }
}

public static class Store
{
    public static readonly object Lock = new object();
    public static double secsPerLife = 20 * 60;

    static Dictionary<int, JObject> levels = new Dictionary<int, JObject>();
    static JArray seasons, players, shopItems, leaderboard;
    static List<User> users = new List<User>();

    public static void Load(string dir)
    {
        foreach (var file in Directory.GetFiles(Path.Combine(dir, "levels"), "*.json"))
        {
            var level = JObject.Parse(File.ReadAllText(file));
            levels[(int)level["number"]] = level;
        }
        seasons = JArray.Parse(File.ReadAllText(Path.Combine(dir, "seasons.json")));
        players = JArray.Parse(File.ReadAllText(Path.Combine(dir, "players.json")));
        shopItems = JArray.Parse(File.ReadAllText(Path.Combine(dir, "shop.json")));
        leaderboard = JArray.Parse(File.ReadAllText(Path.Combine(dir, "leaderboard.json")));
    }

    public static User Find(string id)
    {
        return users.Find(u => u.id == id) ?? throw new ApiError(404, "unknown user " + id);
    }

    // A login makes a user, or finds the one its fb token or access token belongs to.
    public static object Login(JObject body)
    {
        string platform = (string)body?["platform"];
        string fb = (string)body?["fbAccessToken"];
        string token = (string)body?["dramenoAccessToken"];
        bool tokenLogin = platform == "drameno" || platform == "fabula";
        if (platform != "guest" && platform != "fb" && !tokenLogin)
        {
            throw new ApiError(400, "unknown platform " + platform);
        }
        if ((platform == "fb" && string.IsNullOrEmpty(fb)) || (tokenLogin && string.IsNullOrEmpty(token)))
        {
            throw new ApiError(400, "missing access token");
        }
        User u = platform == "fb" ? users.Find(x => x.fbToken == fb) : null;
        if (u == null && !string.IsNullOrEmpty(token))
        {
            u = users.Find(x => x.token == token);
        }
        bool signup = u == null;
        if (signup)
        {
            int n = users.Count + 1;
            u = new User { id = "u" + n, token = tokenLogin ? token : Guid.NewGuid().ToString("N") };
            u.name = (platform == "fb" ? "Facebook Player " : platform == "guest" ? "Guest " : "Player ") + n;
            users.Add(u);
        }
        if (platform == "fb")
        {
            u.fbToken = fb;
        }
        return UserJson(u, signup: signup);
    }

    public static object UpdateUser(User u, JObject body)
    {
        string name = (string)body?["name"];
        if (!string.IsNullOrEmpty(name))
        {
            u.name = name;
        }
        var fb = body?["platforms"]?.FirstOrDefault(p => (string)p["platform"] == "fb");
        if (fb != null)
        {
            u.fbToken = (string)fb["token"];
        }
        return UserJson(u);
    }

    public static object UserJson(User u, string purchaseResult = null, string failure = null, bool signup = false)
    {
        u.Regen(secsPerLife);
        double next = Math.Ceiling(u.SecondsToNextLife(secsPerLife));
        double first = u.lives == 0 ? next : 0;
        double full = u.lives >= User.MaxLives ? 0 : next + (User.MaxLives - u.lives - 1) * secsPerLife;
        return new
        {
            id = u.id,
            name = u.name,
            isTester = (Environment.GetEnvironmentVariable("SERVER_STANDIN_TESTERS") ?? "").Split(',').Contains(u.id),
            dramenoAccessToken = u.token,
            platforms = u.fbToken == null ? null : new[] { new { platform = "fb", token = u.fbToken } },
            isSignup = signup,
            purchaseResult,
            purchaseFailureError = failure,
            gameState = new
            {
                currentLives = u.lives,
                maxLives = User.MaxLives,
                levelCompleted = u.levelCompleted,
                chips = u.chips,
                refillLivesCost = User.RefillLivesCost,
                secondsToNextLife = next,
                secondsToFirstLife = first,
                secondsToFullLife = full,
                timeToNextLife = MMSS(next),
                timeToFirstLife = MMSS(first),
                mapType = "A",
                tutorialType = "default",
                retentionPushType = "default",
                retentionPushIntervals = new[] { 1440 },
                monetization = new { ext1Incent = true, ext2Incent = false, livesIncent = true, breakingEntryFreq = 2, breakingExitFreq = 2, type = "default" }
            }
        };
    }

    static string MMSS(double secs)
    {
        int s = (int)secs;
        return s / 60 + ":" + (s % 60).ToString("00");
    }

    static JObject LevelData(int n)
    {
        return levels.TryGetValue(n, out var level) ? level : throw new ApiError(404, "no level " + n);
    }

    static JObject PlayableLevel(User u, int n)
    {
        var level = LevelData(n);
        if (n > u.levelCompleted + 1)
        {
            throw new ApiError(403, "level " + n + " is locked");
        }
        return level;
    }

    // A level as the data file has it, with this user's best outcome once completed.
    public static JObject Level(User u, int n)
    {
        var level = (JObject)LevelData(n).DeepClone();
        if (u.best.TryGetValue(n, out var outcome))
        {
            level["levelOutcome"] = JObject.FromObject(outcome);
        }
        return level;
    }

    public static object Levels(User u, int from, int to)
    {
        return new { levels = levels.Keys.Where(n => n >= Math.Max(1, from) && n <= to).OrderBy(n => n).Select(n => Level(u, n)) };
    }

    public static object Seasons(User u, int from, int to)
    {
        int current = u.levelCompleted + 1;
        int currentSeason = levels.Where(l => l.Key <= current).OrderBy(l => l.Key).Select(l => (int)l.Value["season"]).LastOrDefault();
        var list = seasons.Where(s => (int)s["number"] >= from && (int)s["number"] <= to).Select(s =>
        {
            var season = (JObject)s.DeepClone();
            int number = (int)s["number"];
            season["isUnlocked"] = levels.Any(l => (int)l.Value["season"] == number && l.Key <= current);
            season["isCurrent"] = number == currentSeason;
            return season;
        });
        return new { seasons = list };
    }

    static object Interaction(User u, int n, Outcome outcome = null, string purchaseResult = null, object rewards = null)
    {
        var level = Level(u, n);
        if (outcome != null)
        {
            level["levelOutcome"] = JObject.FromObject(outcome);
        }
        return new { user = UserJson(u), level, purchaseResult, rewards };
    }

    public static object StartLevel(User u, int n)
    {
        PlayableLevel(u, n);
        u.coinsThisAttempt.Clear();
        return Interaction(u, n);
    }

    // A win scores stars from what is left of the moves (or time); a loss costs a life.
    public static object EndLevel(User u, int n, JObject body)
    {
        var level = PlayableLevel(u, n);
        u.coinsThisAttempt.Clear();
        u.best.TryGetValue(n, out var prev);
        if ((string)body?["result"] != "success")
        {
            u.AddLives(-1, secsPerLife);
            return Interaction(u, n, prev ?? new Outcome());
        }
        int movesLimit = (int?)level["loseCond"]?["moves"] ?? 0;
        int timeLimit = (int?)level["loseCond"]?["time"] ?? 0;
        double.TryParse(((string)body["time"] ?? "0").Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double time);
        int limit = movesLimit > 0 ? movesLimit : timeLimit;
        int left = Math.Max(0, movesLimit > 0 ? movesLimit - ((int?)body["moves"] ?? 0) : (int)(timeLimit - time));
        var outcome = new Outcome();
        outcome.stars = left * 2 >= limit ? 3 : left > 0 ? 2 : 1;
        outcome.points = 1000 + left * (movesLimit > 0 ? 200 : 20) + 50 * ((int?)body["collectibles"] ?? 0);
        outcome.xpAwarded = prev == null ? (int?)level["xpReward"] ?? 0 : 0;
        outcome.chipsAwarded = 5 * Math.Max(0, outcome.stars - (prev?.stars ?? 0));
        u.chips += outcome.chipsAwarded;
        u.best[n] = new Outcome
        {
            stars = Math.Max(outcome.stars, prev?.stars ?? 0),
            points = Math.Max(outcome.points, prev?.points ?? 0),
            xpAwarded = (prev?.xpAwarded ?? 0) + outcome.xpAwarded,
            chipsAwarded = (prev?.chipsAwarded ?? 0) + outcome.chipsAwarded
        };
        var rewards = players.Where(p => (int)p["availableFromLevel"] - 1 > u.levelCompleted && (int)p["availableFromLevel"] - 1 <= n)
            .Select(p => new Dictionary<string, string> { ["rewardType"] = "playerUnlocked", ["playerId"] = (string)p["playerId"] }).ToArray();
        u.levelCompleted = Math.Max(u.levelCompleted, n);
        return Interaction(u, n, outcome, null, rewards.Length > 0 ? rewards : null);
    }

    // idx is one-based: the idx-th offer of the level's moreMoves (type "moves") or moreTime ("time").
    public static object BuyExtender(User u, int n, string type, int idx)
    {
        var level = PlayableLevel(u, n);
        var offers = type == "moves" ? level["moreMoves"] : type == "time" ? level["moreTime"] : throw new ApiError(404, "no extender " + type);
        bool infinite = (bool?)level[type == "moves" ? "allowInfiniteMoreMoves" : "allowInfiniteMoreTime"] ?? false;
        int count = offers?.Count() ?? 0;
        if (idx < 1 || count == 0 || (idx > count && !infinite))
        {
            return Interaction(u, n, null, "NO_OFFER");
        }
        int cost = (int)offers[Math.Min(idx, count) - 1]["cost"];
        if (u.chips < cost)
        {
            return Interaction(u, n, null, "OUT_OF_CHIPS");
        }
        u.chips -= cost;
        return Interaction(u, n, null, "success");
    }

    // Each coin of the level pays its chips once per attempt.
    public static object Collect(User u, int n, JArray items)
    {
        var level = PlayableLevel(u, n);
        foreach (var item in items ?? new JArray())
        {
            int id = (int?)item["collectibleId"] ?? -1;
            var coin = level["structure"]?["objects"]?.FirstOrDefault(o => (string)o["objectType"] == (string)item["objectType"]
                && (string)o["objectType"] == "CollectibleCoin" && (int?)o["properties"]?["collectibleId"] == id);
            if (coin != null && u.coinsThisAttempt.Add(id))
            {
                u.chips += Math.Max(1, (int?)coin["properties"]["chips"] ?? 1);
            }
        }
        return Interaction(u, n);
    }

    public static object Leaderboard(User u, int n)
    {
        LevelData(n);
        var rows = users.Where(x => x.best.ContainsKey(n))
            .Select(x => new { id = x.id, name = x.name, me = x == u, points = x.best[n].points, stars = x.best[n].stars })
            .Concat(leaderboard.Select(r => new { id = (string)r["id"], name = (string)r["name"], me = false, points = (int)r["points"], stars = (int)r["stars"] }))
            .OrderByDescending(r => r.points).ToList();
        return rows.Select((r, i) => new { r.id, r.name, playingUser = r.me, leaderInfo = new { rank = i + 1, r.points, r.stars } });
    }

    static JObject PlayerData(int playerId)
    {
        return (JObject)players.FirstOrDefault(p => (int)p["playerId"] == playerId) ?? throw new ApiError(404, "no player " + playerId);
    }

    static JToken Upgrade(JObject p, int lvl)
    {
        return p["upgrades"]?["lvl" + lvl];
    }

    static int TrainingLeft(User u)
    {
        return Math.Max(0, (int)Math.Ceiling((u.trainingEnds - DateTime.UtcNow).TotalSeconds));
    }

    // Finishing now costs the upgrade's chips in proportion to the time left.
    static int FinishCost(User u, JObject p)
    {
        var up = Upgrade(p, u.PlayerLevel((int)p["playerId"]));
        return (int)Math.Ceiling((int)up["trainingChipsCost"] * TrainingLeft(u) / Math.Max(1.0, (int)up["trainingTimeInSec"]));
    }

    static JObject PlayerJson(User u, JObject data)
    {
        var p = (JObject)data.DeepClone();
        int id = (int)p["playerId"];
        int lvl = u.PlayerLevel(id);
        if (id == 0)
        {
            p["name"] = u.name;
        }
        p["level"] = lvl;
        p["power"] = Upgrade(p, lvl)["power"];
        p["accuracy"] = Upgrade(p, lvl)["accuracy"];
        p["locked"] = u.levelCompleted + 1 < (int)p["availableFromLevel"];
        if (u.trainingPlayer == id)
        {
            p["training"] = new JObject { ["active"] = true, ["completionToken"] = false, ["trainingTimeLeftInSec"] = TrainingLeft(u), ["completeNowChipsCost"] = FinishCost(u, data) };
        }
        return p;
    }

    public static object Players(User u)
    {
        return players.Select(p => PlayerJson(u, (JObject)p));
    }

    // One player trains at a time; training ends when its time is up ("finished") or now, for chips ("finish").
    public static object Training(User u, int playerId, string action)
    {
        var p = PlayerData(playerId);
        int lvl = u.PlayerLevel(playerId);
        string result = "success";
        if (action == "start")
        {
            if (u.levelCompleted + 1 < (int)p["availableFromLevel"])
            {
                result = "LOCKED";
            }
            else if (u.trainingPlayer >= 0)
            {
                result = "ALREADY_TRAINING";
            }
            else if (Upgrade(p, lvl + 1) == null)
            {
                result = "MAX_LEVEL";
            }
            else
            {
                u.trainingPlayer = playerId;
                u.trainingEnds = DateTime.UtcNow.AddSeconds((int)Upgrade(p, lvl)["trainingTimeInSec"]);
            }
        }
        else if (action == "finish" || action == "finished")
        {
            int cost = u.trainingPlayer == playerId && action == "finish" ? FinishCost(u, p) : 0;
            if (u.trainingPlayer != playerId)
            {
                result = "NOT_TRAINING";
            }
            else if (action == "finished" && DateTime.UtcNow < u.trainingEnds.AddSeconds(-2))
            {
                result = "NOT_FINISHED";
            }
            else if (u.chips < cost)
            {
                result = "OUT_OF_CHIPS";
            }
            else
            {
                u.chips -= cost;
                u.playerLevels[playerId] = lvl + 1;
                u.trainingPlayer = -1;
            }
        }
        else
        {
            throw new ApiError(404, "no training call " + action);
        }
        return new { result, user = UserJson(u), player = PlayerJson(u, p) };
    }

    // Without a count: all lives back for chips. With a count (after a watched video): that many lives.
    public static object RefillLives(User u, int count)
    {
        u.Regen(secsPerLife);
        string result = "success";
        if (count > 0)
        {
            u.AddLives(count, secsPerLife);
        }
        else if (u.lives >= User.MaxLives)
        {
            result = "LIVES_FULL";
        }
        else if (u.chips < User.RefillLivesCost)
        {
            result = "OUT_OF_CHIPS";
        }
        else
        {
            u.chips -= User.RefillLivesCost;
            u.AddLives(User.MaxLives, secsPerLife);
        }
        return new { user = UserJson(u), purchaseResult = result };
    }

    public static object ShopItems()
    {
        return shopItems;
    }

    // A paid store purchase comes with its receipt; a chip pack adds its quantity.
    public static object BuyItem(User u, string productId, JObject receipt)
    {
        var item = shopItems.FirstOrDefault(i => (string)i["productId"] == productId) ?? throw new ApiError(404, "no shop item " + productId);
        if (string.IsNullOrEmpty((string)receipt?["receipt"]))
        {
            return UserJson(u, "failure", "INVALID_RECEIPT");
        }
        if ((string)item["item"] == "chip")
        {
            u.chips += (int)item["quantity"];
        }
        return UserJson(u, "success");
    }

    public static object Tutorial(User u, string tutorialId, bool log)
    {
        if (log && !u.tutorialsSeen.ContainsKey(tutorialId))
        {
            u.tutorialsSeen[tutorialId] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
        bool seen = u.tutorialsSeen.TryGetValue(tutorialId, out double ts);
        return new { tutorialId, seen, seenTs = ts };
    }
}
