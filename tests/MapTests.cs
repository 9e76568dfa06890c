/*
 * Logs in as a guest on the hosted game and checks that the map shows markers numbered 1 to 6. It
 * also checks that pressing next seven times raises no exception and that the startup log reports
 * players, seasons and levels as loaded.
 */
using Xunit;

public class MapTests
{
    [Fact]
    public void GuestLoginReachesTheMapWithAMarkerForEachLevelAndNextStopsAtTheLast()
    {
        GameServer.Start();
        string output = HostRun.Run(new[] { "wait 2", "click guest", "wait 5", "show", "click next", "click next", "click next", "click next",
            "click next", "click next", "click next", "wait 1", "quit" });
        Assert.Contains("scene: Map", output);
        Assert.Contains("Level1/LevelMarker(Clone)/shirtNumber = 1", output);
        Assert.Contains("Level6/LevelMarker(Clone)/shirtNumber = 6", output);
        Assert.Contains("Level1/LevelMarker(Clone)/Marker(Clone) = marker", output);
        Assert.DoesNotContain("Exception", output);
        foreach (string loaded in new[] { "players", "seasons", "levels" })
        {
            Assert.Contains("[SSS_INIT] got " + loaded, output);
        }
    }
}
