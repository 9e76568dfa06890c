using System.Text.RegularExpressions;
using Xunit;

public class MapTests
{
    [Fact]
    public void GuestLoginReachesTheMapWithAMarkerForEachLevel()
    {
        GameServer.Start();
        string output = HostRun.Run(new[] { "wait 2", "click guest", "wait 5", "show", "quit" });
        Assert.Contains("scene: Map", output);
        Assert.Contains("Level1/LevelMarker(Clone)/shirtNumber = 1", output);
        Assert.Contains("Level6/LevelMarker(Clone)/shirtNumber = 6", output);
        Assert.Contains("Level1/LevelMarker(Clone)/Marker(Clone) = marker", output);
        Assert.DoesNotContain("Exception", output);
        string user = Regex.Match(output, @"USER: (\w+)").Groups[1].Value;
        foreach (string call in new[] { "players/cache", "seasons/1/100", "levels/1/101" })
        {
            Assert.Contains("GET /game/sss/fc/" + user + "/" + call, GameServer.Log);
        }
    }
}
