using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// At the finish: shows the run's time, loads the leaderboard with it, then freezes time.
/// </summary>
public class GameOverSequence : MonoBehaviour
{
	[SerializeField]
	private TextField _timeText;
	[SerializeField]
	private Leaderboard _leaderboard;

	public void TriggerSequence(LevelController levelController)
	{
		if (_timeText != null) {
			_timeText.text = levelController.CurrentTime.ToString("0.00", CultureInfo.InvariantCulture);
		}

		if (_leaderboard != null) {
			_leaderboard.LoadLeaderboard((long)Math.Round(levelController.CurrentTime * 1000));
		}

		Time.timeScale = 0;
	}
}
