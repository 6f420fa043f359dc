using System;
using UnityEngine;

/// <summary>
/// A level: its id, its scene, whether it was completed (saved) and whether its collection is locked.
/// </summary>
public class LevelData : ScriptableObject
{
	[SerializeField]
	private string _uniqueId;
	[SerializeField]
	private string _sceneName;

	public string UniqueId
	{
		get { return _uniqueId; }
	}

	public string SceneName
	{
		get { return _sceneName; }
	}

	public bool Completed
	{
		get { return PlayerPrefs.GetInt("level-completed-" + _uniqueId, 0) == 1; }
		set { PlayerPrefs.SetInt("level-completed-" + _uniqueId, value ? 1 : 0); }
	}

	public bool Locked
	{
		get {
			foreach (var levelCollection in LevelManager.Instance.LevelCollections) {
				if (Array.IndexOf(levelCollection.Levels, this) >= 0) {
					return levelCollection.Locked;
				}
			}
			return false;
		}
	}
}
