using UnityEngine;

/// <summary>
/// How many times the player crashed in a level, kept in the player prefs.
/// </summary>
public class LevelDeathCount
{
	private readonly string _key;

	public LevelDeathCount(string levelId)
	{
		_key = "death-count-" + levelId;
	}

	public int Data
	{
		get { return PlayerPrefs.GetInt(_key, 0); }
		set { PlayerPrefs.SetInt(_key, value); }
	}
}
