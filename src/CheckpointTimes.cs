using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The best run's time at each checkpoint of a level, in seconds, kept in the player prefs; the last
/// is the finish.
/// </summary>
public class CheckpointTimes
{
	private readonly string _key;

	public CheckpointTimes(string levelId)
	{
		_key = "checkpoint-times-" + levelId;
		var saved = PlayerPrefs.GetString(_key, string.Empty);
		Times = saved.Length == 0 ? new float[0] : saved.Split(';').Select(t => float.Parse(t, CultureInfo.InvariantCulture)).ToArray();
	}

	public float[] Times { get; private set; }

	/// <summary>
	/// The best finish time, or -1 when the level was never finished.
	/// </summary>
	public float GetBestTimeInSeconds()
	{
		return Times.Length == 0 ? -1 : Times[Times.Length - 1];
	}

	public void Save(float[] times)
	{
		Times = times;
		PlayerPrefs.SetString(_key, string.Join(";", Array.ConvertAll(times, t => t.ToString("R", CultureInfo.InvariantCulture))));
		PlayerPrefs.Save();
	}
}
