/*
 * Runs the hosted game without input and checks that the splash leads to the login scene, with
 * guest and fb buttons and no exception.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void SplashGoesToLoginWithGuestAndFacebookButtons()
    {
        string output = HostRun.Run(new[] { "wait 2", "show", "quit" });
        Assert.Contains("scene: Login", output);
        Assert.Contains("button: guest", output);
        Assert.Contains("button: fb", output);
        Assert.DoesNotContain("Exception", output);
    }
}
