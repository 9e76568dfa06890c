/*
 * Checks Utils helpers: time formatting, JSON that omits nulls and keeps a field non-null when
 * given null, and colon-separated settings read from Resources.Folder.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class UtilsTests
{
    [Fact]
    public void MMSSGivesWholeMinutesAndTwoDigitSeconds()
    {
        // 125.7 seconds gives 2:05, not 2:06, so the fraction is dropped rather than rounded.
        Assert.Equal("2:05", Utils.MMSS(125.7f));
        Assert.Equal("10:05", Utils.MMSS(605f));
        Assert.Equal("0:00", Utils.MMSS(0f));
    }

    [Fact]
    public void JsonLeavesNullsOutBothWays()
    {
        var login = new LoginModel().SetPlatform("guest");
        var json = Utils.ToJson(login);
        Assert.Contains("\"platform\":\"guest\"", json);
        Assert.DoesNotContain("null", json);

        var user = Utils.FromJson<UserModel>("{\"id\":\"u1\",\"gameState\":null}");
        Assert.Equal("u1", user.id);
        Assert.NotNull(user.gameState);
    }

    [Fact]
    public void IniTakesBlankLinesAndTheLastOfARepeatedKey()
    {
        string file = Path.Combine(Resources.Folder, "iniTest.txt");
        // The value of b contains colons, so only the first colon splits key from value; the later
        // a:2 wins.
        File.WriteAllText(file, "a:1\n\nb:http://127.0.0.1:1\na:2\n");
        var ini = Utils.ReadINI("iniTest");
        File.Delete(file);
        Assert.Equal("2", ini["a"]);
        Assert.Equal("http://127.0.0.1:1", ini["b"]);
    }
}
