using System;
using UnityEngine;

/// <summary>
/// A level's target times in seconds, best first.
/// </summary>
[Serializable]
public class LevelReward
{
	[SerializeField]
	private long[] _targetTimes;

	/// <summary>
	/// The share of the target times that a finish in that many seconds meets, from 0 to 1.
	/// </summary>
	public float GetAchievementPercentageForTime(long seconds)
	{
		var met = 0;
		foreach (var targetTime in _targetTimes) {
			if (seconds <= targetTime) {
				met++;
			}
		}
		return (float)met / _targetTimes.Length;
	}
}
