/*
 * Plays levels through text commands sent to the Game, such as clicking, tapping, holding and
 * releasing buttons, waiting, touching and placing objects, then checks the screen text, the time
 * scale, saved records and object positions. xUnit builds the class anew for each test, so each
 * test gets its own Game from the field.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelPlayTests
{
    private readonly Game _game = new Game();

    /// <summary>
    /// The screen's first line names the scene in brackets and then its open panels, for example
    /// "[level-1] Stats, InGame".
    /// </summary>
    private string ScreenTitle => _game.Screen().Split('\n')[0].Trim();

    [Fact]
    public void RidingToTheFinishShowsTheTimeFreezesTimeAndKeepsTheBest()
    {
        _game.Commands("click Play-level-1", "down Throttle", "wait 1");
        Assert.Equal("[level-1] Stats, InGame", ScreenTitle);
        // The first finish has no earlier best to compare against, so no Delta text is shown, and
        // the shown run time must equal the best time just saved.
        _game.Commands("touch Bike Checkpoint1", "wait 0.5", "touch Bike Finish");

        Assert.Equal("[level-1] GameOver", ScreenTitle);
        Assert.Equal(0, Time.timeScale);
        Assert.Null(Play.Text("Delta"));
        var best = new CheckpointTimes("level-1").GetBestTimeInSeconds();
        Assert.Equal(best.ToString("0.00"), Play.Text("RunTime"));

        // The replay reaches Checkpoint1 after 0.5 s against 1 s in the best run, giving -0.50s in
        // green; the run after that takes 1.5 s, giving +0.50s in red.
        Assert.Contains("Delta: -0.50s (green)", _game.Commands("click Replay", "down Throttle", "wait 0.5", "touch Bike Checkpoint1"));
        Assert.Contains("Delta: +0.50s (red)", _game.Commands("tap Pause", "click Menu", "click Play-level-1", "down Throttle", "wait 1.5", "touch Bike Checkpoint1"));
        // Neither later run reaches the finish, so the saved best is unchanged.
        Assert.Equal(best, new CheckpointTimes("level-1").GetBestTimeInSeconds());
    }

    [Fact]
    public void ACrashRagdollsTheRiderAndPausesTheTimerUntilTheCheckpointRestart()
    {
        // The rider touching the ground after Checkpoint1 is a crash: it ragdolls the rider,
        // counts one death and stops the timer.
        _game.Commands("click Play-level-1", "down Throttle", "wait 1", "touch Bike Checkpoint1", "place Bike 15 0 0", "touch Rider Ground");
        Assert.Equal("[level-1] Stats, Crashed", ScreenTitle);
        Assert.False(Play.Find<Rigidbody>("Rider").isKinematic);
        Assert.Equal(1, new LevelDeathCount("level-1").Data);
        var crashTime = Play.Text("Time");
        _game.Commands("wait 1");
        Assert.Equal(crashTime, Play.Text("Time"));

        // Tapping Pause while crashed restarts at the checkpoint: the bike goes back to x 10 and
        // the timer runs again from where it stopped.
        _game.Commands("tap Pause", "wait 0.5");
        Assert.Equal("[level-1] Stats, InGame", ScreenTitle);
        Assert.Equal(10, Play.Find<Transform>("Bike").position.x);
        Assert.True(Play.Find<Rigidbody>("Rider").isKinematic);
        Assert.True(float.Parse(Play.Text("Time")) > float.Parse(crashTime));
    }

    [Fact]
    public void OneRestartTapGoesBackToTheCheckpointTwoRestartTheLevel()
    {
        _game.Commands("click Play-level-1", "down Throttle", "wait 1", "touch Bike Checkpoint1", "up Throttle", "wait 1", "place Bike 15 0 0", "place Crate 45 1 0");
        // A single tap restarts at the checkpoint, which moves only the bike, so the crate keeps
        // its moved x of 45.
        _game.Commands("tap Restart");
        Assert.Equal(10, Play.Find<Transform>("Bike").position.x);
        Assert.Equal(45, Play.Find<Transform>("Crate").position.x);

        // Two taps with no wait between them are a full restart: the time is zeroed, the bike and
        // crate return to x 0 and 40, and no checkpoint counts as reached.
        _game.Commands("wait 1", "tap Restart", "tap Restart", "wait 1");
        Assert.Equal("0.00", Play.Text("Time"));
        Assert.Equal((0f, 40f), (Play.Find<Transform>("Bike").position.x, Play.Find<Transform>("Crate").position.x));
        var spawn = Play.Find<SpawnController>("Spawn");
        Assert.Equal(0, spawn.NumberOfCheckpointsActivated);

        // With no checkpoint reached, a checkpoint restart is a full restart.
        _game.Commands("place Bike 5 0 0", "tap Restart");
        Assert.Equal(0, Play.Find<Transform>("Bike").position.x);
        _game.Commands("touch Bike Checkpoint1");
        Assert.Equal(1, spawn.NumberOfCheckpointsActivated);
    }

    [Fact]
    public void PauseStopsTimeUntilItIsPressedAgain()
    {
        _game.Commands("click Play-level-1", "down Throttle", "wait 0.5", "tap Pause");
        Assert.Equal(("[level-1] Stats, PauseMenu", 0f), (ScreenTitle, Time.timeScale));
        var pausedAt = Play.Text("Time");
        // While paused the time scale is 0, so a wait of a second leaves the shown time where it
        // stopped.
        _game.Commands("wait 1");
        Assert.Equal(pausedAt, Play.Text("Time"));

        _game.Commands("tap Pause", "wait 0.5");
        Assert.Equal(("[level-1] Stats, InGame", 1f), (ScreenTitle, Time.timeScale));
        Assert.True(float.Parse(Play.Text("Time")) > float.Parse(pausedAt));
    }

    [Fact]
    public void SkipLoadsTheNextLevelOrShowsThatItIsLocked()
    {
        // Skipping from level-1 loads level-2; level-2's next level is locked, so skipping there
        // shows the SkipLevel panel and stays on level-2.
        _game.Commands("click Play-level-1", "tap Pause", "click Skip", "wait 0.1");
        Assert.Equal("[level-2] InGame", ScreenTitle);
        _game.Commands("tap Pause", "click Skip");
        Assert.Equal("[level-2] SkipLevel", ScreenTitle);
    }

    [Fact]
    public void TheMenuShowsTheBestTimeWithItsAchievementAndTheDeaths()
    {
        Assert.Contains("BestTime: N/A", _game.Screen());
        // One death on the ground, a restart, then a finish after about 3.5 s; an achievement of
        // 0.67 is the 2/3 share that the test of LevelAchievements below gives for 3.
        _game.Commands("click Play-level-1", "touch Rider Ground", "tap Pause", "down Throttle", "wait 3.5", "touch Bike Finish", "click Menu");

        var menu = _game.Screen();
        Assert.Matches(@"BestTime: 00:03\.5\d", menu);
        Assert.Contains("BestTimeAchievement animator: achievement=0.67 hidden=False", menu);
        Assert.Contains("Deaths: 1", menu);
    }

    [Fact]
    public void TheRiderFollowsTheActiveHipBetweenItsMarkers()
    {
        _game.Commands("click Play-level-1");
        // Placing the active hip returns the printed target position, which differs from the
        // placed one, so the target is not simply copied from the hip.
        Assert.Contains("HipTarget at (-0.25, 1.50, 0.00)", _game.Run("place ActiveHip -0.5 1 0"));
    }

    [Fact]
    public void TheConveyorCarriesTheCrateAndPushesTheBike()
    {
        _game.Commands("click Play-level-1");
        var offset = Play.Find<Renderer>("Conveyor").materials[0].GetTextureOffset("_MainTex").x;
        // Half a second on the conveyor must scroll its texture, carry the crate from x 40 to 40.2
        // and push the bike forward.
        _game.Commands("touch Conveyor Crate", "wait 0.5");

        Assert.True(Play.Find<Renderer>("Conveyor").materials[0].GetTextureOffset("_MainTex").x > offset);
        Assert.Equal(40.2f, Play.Find<Transform>("Crate").position.x, 3);
        Assert.True(Play.Find<Transform>("Bike").position.x > 0);
    }

    [Fact]
    public void TouchAxesRampUpAndBackAndSumOnTheirElement()
    {
        // Held buttons ramp the axis instead of jumping: 0.1 s in, the value lies strictly between
        // 0 and 1, and after more than a second it reaches 1.
        _game.Commands("click Play-level-1", "down Throttle", "wait 0.1");
        var player = GameInputManager.Instance.MainPlayer;
        Assert.InRange(player.GetAxis(0), 0.1f, 0.9f);
        _game.Commands("wait 1");
        Assert.Equal(1, player.GetAxis(0));

        // Throttle and brake both feed axis 0, so pressing the brake while the throttle is held
        // brings the sum back below 1; releasing both lets it ramp back to 0.
        _game.Commands("down Brake", "wait 0.1");
        Assert.InRange(player.GetAxis(0), 0.1f, 0.9f);
        _game.Commands("up Brake", "up Throttle", "wait 0.5");
        Assert.Equal(0, player.GetAxis(0));
    }

    [Fact]
    public void AButtonRegisteredTwiceCountsOnce()
    {
        _game.Commands("click Play-level-1");
        // Adding the same button a second time must not double its input, so a full throttle still
        // reads 1 and not 2.
        GameInputManager.Instance.AddAxisButton(Play.Find<RewiredAxisButton>("Throttle"));
        _game.Commands("down Throttle", "wait 1");
        Assert.Equal(1, GameInputManager.Instance.MainPlayer.GetAxis(0));
    }

    [Fact]
    public void OnlyAContactOutsideTheBikeCrashesItAndOnlyOnceUntilItRespawns()
    {
        _game.Commands("click Play-level-1");
        var bike = Play.Find<BikeController>("Bike");
        // HandleCollision reports through its ref flag whether the contact crashed the bike; the
        // flag starts false for each call.
        bool Crashes(string name)
        {
            var result = false;
            bike.HandleCollision(Play.Find<Collider>(name), ref result);
            return result;
        }

        Assert.False(Crashes("Checkpoint1"));
        Assert.False(Crashes("Bike"));
        Assert.True(Crashes("Ground"));
        // A second ground contact while already crashed does not crash again; the tap of Pause
        // restarts the bike, after which the ground crashes it once more.
        Assert.False(Crashes("Ground"));
        _game.Commands("tap Pause");
        Assert.True(Crashes("Ground"));
    }

    [Fact]
    public void TheAchievementIsTheShareOfTargetTimesMet()
    {
        var reward = LevelRewardsSettings.Instance.LevelAchievements["level-1"];
        // Times 1 and 2 meet every target time, 3 meets two of three, 5 one of three and 6 none,
        // giving 1, 1, 2/3, 1/3 and 0.
        Assert.Equal(new[] { 1f, 1f, 2 / 3f, 1 / 3f, 0f }, new long[] { 1, 2, 3, 5, 6 }.Select(reward.GetAchievementPercentageForTime));
    }

    [Fact]
    public void AResetPutsTheWholeHierarchyBackBreadthFirst()
    {
        _game.Commands("click Play-level-1");
        var root = new GameObject("Root").transform;
        var children = new[] { "A", "B", "A1" }.Select(n => new GameObject(n).transform).ToArray();
        children[0].SetParent(root);
        children[1].SetParent(root);
        children[2].SetParent(children[0]);
        for (var i = 0; i < children.Length; i++) {
            children[i].localPosition = new Vector3(i + 1, 0, 0);
        }
        var resetable = root.gameObject.AddComponent<ResetableGameobject>();
        // A frame must pass so the component records the positions before they are moved.
        _game.Run("wait 0.1");

        foreach (var t in children.Append(root)) {
            t.localPosition = new Vector3(9, 9, 9);
        }
        resetable.ResetGameobject();
        // After the reset A, B and A1 are back at their local x of 1, 2 and 3, and the root at 0.
        Assert.Equal(new[] { 1f, 2f, 3f, 0f }, children.Append(root).Select(t => t.localPosition.x));
    }
}
