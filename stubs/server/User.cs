// Stand-in for the game's server (not available here): one player's state, kept in memory.
using System;
using System.Collections.Generic;

public class User
{
    public const int MaxLives = 6;
    public const int RefillLivesCost = 60;

    public string id;
    public string token;
    public string name;
    public string fbToken;
    public int chips = 100;
    public int lives = MaxLives;
    public DateTime regenFrom = DateTime.UtcNow;
    public int levelCompleted;
    public Dictionary<int, Outcome> best = new Dictionary<int, Outcome>();
    public Dictionary<int, int> playerLevels = new Dictionary<int, int>();
    public int trainingPlayer = -1;
    public DateTime trainingEnds;
    public Dictionary<string, double> tutorialsSeen = new Dictionary<string, double>();
    public HashSet<int> coinsThisAttempt = new HashSet<int>();

    // Lives come back one every secsPerLife seconds, counted from regenFrom, up to MaxLives.
    public void Regen(double secsPerLife)
    {
        var now = DateTime.UtcNow;
        if (lives < MaxLives)
        {
            int gained = (int)((now - regenFrom).TotalSeconds / secsPerLife);
            lives = Math.Min(MaxLives, lives + gained);
            regenFrom = regenFrom.AddSeconds(gained * secsPerLife);
        }
        if (lives >= MaxLives)
        {
            regenFrom = now;
        }
    }

    public void AddLives(int n, double secsPerLife)
    {
        Regen(secsPerLife);
        lives = Math.Max(0, Math.Min(MaxLives, lives + n));
        Regen(secsPerLife);
    }

    public double SecondsToNextLife(double secsPerLife)
    {
        if (lives >= MaxLives)
        {
            return 0;
        }
        return Math.Max(0, secsPerLife - (DateTime.UtcNow - regenFrom).TotalSeconds);
    }

    public int PlayerLevel(int playerId)
    {
        return playerLevels.TryGetValue(playerId, out int lvl) ? lvl : 1;
    }
}

public class Outcome
{
    public int stars;
    public int points;
    public int xpAwarded;
    public int chipsAwarded;
}
