/*
 * Shows the best recorded time for the level as mm:ss.hh text, or "N/A" when there is none. When
 * an achievement animator is assigned and the level has a reward entry, it also unhides the
 * animator and sets the percentage that the rewards give for that time.
 */
using System;
using VelraVel.Common.Runtime.Utils;
using UnityEngine;

public class BestTimeVisuals : LevelInformation {
    [SerializeField] private TextField _textField;

    [SerializeField] private Animator _achievementAnimator;
    [SerializeField] private string _hiddenStringParam = "hidden";
    [SerializeField] private string _achievementPercentageStringParam = "achievement";

    protected override void UpdateLevelId(string levelId) {
        _levelId = levelId;

        if (_textField == null) {
            return;
        }

        CheckpointTimes times = new CheckpointTimes(_levelId);
        float bestTimeInSeconds = times.GetBestTimeInSeconds();
        // A negative best time means no time is recorded, and the animator is left untouched.
        if (bestTimeInSeconds < 0) {
            _textField.text = "N/A";
            return;
        }

        // Rounds to hundredths before building the TimeSpan, so the display is rounded rather than
        // truncated: 83.456 s becomes 8346 hundredths, then 83460 ms, then "01:23.46".
        TimeSpan time = new TimeSpan((long) Math.Round(bestTimeInSeconds * 100, MidpointRounding.AwayFromZero) * 10 * TimeSpan.TicksPerMillisecond);
        _textField.text = string.Format("{0:00}:{1:00}.{2:00}", time.Minutes, time.Seconds, time.Milliseconds / 10);

        if (_achievementAnimator == null || string.IsNullOrEmpty(_achievementPercentageStringParam)) {
            return;
        }

        var rewards = LevelRewardsSettings.Instance.LevelAchievements;
        if (!rewards.ContainsKey(_levelId)) {
            return;
        }

        var levelReward = rewards[_levelId];
        // The reward lookup gets the best time cut to whole seconds, not the rounded display
        // value: 83.456 is passed as 83.
        float achievementPercentageForTime = levelReward.GetAchievementPercentageForTime((long) bestTimeInSeconds);
        _achievementAnimator.SetBool(_hiddenStringParam, false);
        _achievementAnimator.SetFloat(_achievementPercentageStringParam, achievementPercentageForTime);
    }
}
