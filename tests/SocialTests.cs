/*
 * Checks the social side of play: signing in and out, filling the leaderboard after a level,
 * submitting a kept time after a later sign-in, achievements and the analytics a level sends. Each
 * test waits half a second first so that the sign-in started with the game has answered before
 * anything else runs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SocialTests
{
    private readonly Game _game = new Game();

    /// <summary>
    /// Plays the level for one second with the throttle held, finishes it and returns everything
    /// printed meanwhile.
    /// </summary>
    private string FinishLevel(string level) => _game.Commands("click Play-" + level, "down Throttle", "wait 1", "touch Bike Finish");

    [Fact]
    public void SignInIsPendingThenAnsweredAndSignOutReturns()
    {
        _game.Run("wait 0.5");
        Assert.Contains("SignInButton animator: Not Authenticated", _game.Run("click SignOut"));
        Assert.Contains("SignInButton animator: Pending", _game.Run("click SignIn"));
        Assert.Contains("SignInButton animator: Authenticated", _game.Run("wait 0.5"));
        // Offline, the sign-in attempt fails, so after the wait the button shows Not Authenticated
        // again.
        Assert.Contains("SignInButton animator: Not Authenticated", _game.Commands("click SignOut", "offline", "click SignIn", "wait 0.5"));
    }

    [Fact]
    public void FinishingSignedInFillsTheBoardWithThePlayerHighlighted()
    {
        _game.Run("wait 0.5");
        var finish = FinishLevel("level-1");
        Assert.Contains("Play Games: loading the Social scores of leaderboard_level_1", finish);
        // One friend cannot fill three cells, so the public board is asked for.
        Assert.Contains("Play Games: loading the Public scores of leaderboard_level_1", finish);
        Assert.Contains("Rank1: 1st (yellow)", finish);
        Assert.Contains("Name1: Player (yellow)", finish);
        // The player is highlighted in yellow on every cell of its row, and the time of a run
        // lasting about a second shows as 00:01.0 followed by milliseconds.
        Assert.Matches(@"Time1: 00:01\.0\d\d \(yellow\)", finish);
        Assert.Contains("Play Games: showing leaderboard leaderboard_level_1", _game.Run("click ShowLeaderboard"));
    }

    [Fact]
    public void SignedOutTheBoardSignsInAndThenSubmitsTheKeptTime()
    {
        _game.Commands("wait 0.5", "click SignOut");
        var finish = FinishLevel("level-2");
        // Signed out, the board shows its sign-in state and fills no rows.
        Assert.Contains("Leaderboard animator: Authenticated=False", finish);
        Assert.DoesNotContain("Rank1", finish);

        var login = _game.Commands("click LeaderboardLogin", "wait 0.5");
        // The score is in milliseconds, so a run of about a second, kept while signed out, is
        // reported as a number from 1000 to 1099 once signing in succeeds.
        Assert.Matches(@"Play Games: score 10\d\d reported to leaderboard_level_2", login);
        Assert.Contains("Rank1: 1st (yellow)", login);
    }

    [Fact]
    public void ALevelWithoutLeaderboardLoadsNothing()
    {
        _game.Run("wait 0.5");
        // Level-3 lies in the second collection, which has to be unlocked before it can be played;
        // it has no leaderboard, so nothing goes to Play Games.
        LevelManager.Instance.UnlockLevelCollection(LevelManager.Instance.LevelCollections[1]);
        Assert.DoesNotContain("Play Games", FinishLevel("level-3"));
    }

    [Fact]
    public void TheLocalRowShowsTheLowerOfTheKeptAndNewTime()
    {
        _game.Run("wait 0.5");
        Social.ReportScore(700, "leaderboard_level_1", _ => { });
        // The kept 700 ms beats the new run of about a second, so the player's row shows
        // 00:00.700.
        Assert.Contains("Time1: 00:00.700 (yellow)", FinishLevel("level-1"));
    }

    [Fact]
    public void RanksTakeTheirSuffixAndTimesDropTheHours()
    {
        _game.Run("wait 0.5");
        FinishLevel("level-1");
        var cell = Play.Find<LeaderboardCellVisuals>("Cell1");
        // Select runs lazily inside Assert.Equal, setting and reading the cell once per rank in
        // turn; 11 to 13 and 111 to 113 take "th", while 21 and 122 take "st" and "nd".
        var ranks = new[] { 1, 2, 3, 4, 11, 12, 13, 21, 111, 112, 113, 122 }.Select(rank => {
            cell.SetScoreData(rank, "Player", 3723000);
            return Play.Text("Rank1");
        });
        Assert.Equal(new[] { "1st", "2nd", "3rd", "4th", "11th", "12th", "13th", "21st", "111th", "112th", "113th", "122nd" }, ranks);
        // 3723000 ms is 1 h 2 min 3 s; the hour is dropped, leaving 02:03.000.
        Assert.Equal("02:03.000", Play.Text("Time1"));
    }

    [Fact]
    public void AchievementsAreReportedOnlyWhileSignedIn()
    {
        _game.Run("wait 0.5");
        var social = SocialServices.Instance;
        void UnlockAll()
        {
            social.UnlockBackflip();
            social.UnlockFrontflip();
            social.UnlockSlowMotionEffect();
            social.UnlockCompletedAllLevels();
            social.UnlockPersistent();
        }

        // Game.Printed returns what the action prints, so each unlock can be checked by its report
        // line.
        var signedIn = Game.Printed(UnlockAll);
        foreach (var id in new[] { "backflip", "frontflip", "slow_motion", "completed_all_levels", "persistent" }) {
            Assert.Contains("Play Games: achievement achievement_" + id + " at 100%", signedIn);
        }
        _game.Run("click SignOut");
        Assert.Empty(Game.Printed(UnlockAll));
    }

    [Fact]
    public void LevelPlaySendsItsAnalytics()
    {
        // The rider dies at the start, and after the restart the level is finished, replayed and
        // left for the menu before level-2 is started.
        var played = _game.Commands("click Play-level-1", "touch Rider Ground", "tap Pause", "down Throttle", "wait 1", "touch Bike Finish", "click Replay", "tap Pause", "click Menu", "click Play-level-2");
        Assert.Contains("GA LevelAction/LevelStart/level-1", played);
        Assert.Contains("GA LevelAction/Death/level-1 = 1", played);
        // The death happens at the spawn, so it is reported at (0.00, 0.00, 0.00).
        Assert.Contains("Analytics Death: levelName=level-1, position=(0.00, 0.00, 0.00)", played);
        // The run lasts about a second after the restart, so both times start with 0 or 1.
        Assert.Matches(@"Analytics LevelPlayed: time=[01]\.\d+, bestTime=[01]\.\d+, action=replay, levelName=level-1, deathCount=1, completed=true", played);
        Assert.Contains("GA LevelTimes/CurrentTime/level-1 = ", played);
        Assert.Contains("GA LevelAction/Replay/level-1", played);
        Assert.Contains("GA LevelAction/GoToMenu/level-1", played);
        // A record sent on a replay or a return to the menu is not sent again when a level starts.
        Assert.DoesNotContain("NextLevel", played);
    }
}
