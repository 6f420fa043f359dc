/*
 * Starts the test assembly itself as a program under dotnet, feeds it commands on standard input,
 * then checks its exit code and what it printed: the menu at start, the automatic sign-in, the
 * loaded level and the analytics that quitting sends.
 */
using System.Diagnostics;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheStartShowsTheMenuRunsCommandsAndQuits()
    {
        var start = new ProcessStartInfo("dotnet", typeof(Game).Assembly.Location) { RedirectStandardInput = true, RedirectStandardOutput = true };
        using var process = Process.Start(start);
        process.StandardInput.Write("wait 1\nclick Play-level-1\nquit\n");
        process.StandardInput.Close();
        // All output is read before WaitForExit, so a full output pipe cannot leave the child
        // process blocked while the test waits for it.
        var output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();

        Assert.Equal(0, process.ExitCode);
        Assert.Contains("Coins: 0", output);
        Assert.Contains("CoinPackName: Coin pack", output);
        Assert.Contains("SignInButton animator: Authenticated", output);
        Assert.Contains("[level-1] InGame", output);
        // Quitting sends the exit of the level being played.
        Assert.Contains("Analytics LevelPlayed: action=exit, levelName=level-1", output);
        Assert.Contains("GA LevelAction/ExitApp/level-1", output);
    }
}
