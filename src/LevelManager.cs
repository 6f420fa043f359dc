/*
 * Holds the level collections, the level being played, and the scene changes between levels and
 * the menu. LoadLevel walks the collections in order and stops at the first level whose UniqueId
 * matches. If that level is already current it reports a replay to LevelAnalytics; it then records
 * the level and requests its scene. An id that matches nothing changes nothing. CompleteLevel and
 * UnlockLevelCollection only set the saved flags on LevelData and LevelCollection.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using VelraVel.Common.Runtime.Utils;

/// <summary>
/// The level collections, the level being played, and the scene loads between the menu and levels.
/// </summary>
public class LevelManager : SingletonMonoBehaviour<LevelManager>
{
	[SerializeField]
	private List<LevelCollection> _levelCollections = new List<LevelCollection>();
	[SerializeField]
	private string _mainMenuSceneName = "Menu";

	private LevelData _currentLevelData;

	public List<LevelCollection> LevelCollections
	{
		get { return _levelCollections; }
	}

	/// <summary>
	/// The first level until one is loaded.
	/// </summary>
	public LevelData CurrentLevelData
	{
		// Before any LoadLevel this is the first level of the first collection, so CompleteLevel
		// would mark that level; an empty list or an empty first collection throws here.
		get { return _currentLevelData != null ? _currentLevelData : _levelCollections[0].Levels[0]; }
	}

	public void LoadLevel(string levelId)
	{
		foreach (var levelCollection in _levelCollections) {
			foreach (var levelData in levelCollection.Levels) {
				if (levelData.UniqueId != levelId) {
					continue;
				}

				if (levelData == _currentLevelData) {
					LevelAnalytics.Instance.LogLevelReplay(levelData);
				}

				_currentLevelData = levelData;
				SceneManager.LoadScene(levelData.SceneName);
				return;
			}
		}
	}

	public void LoadMainMenu()
	{
		LevelAnalytics.Instance.LogReturnToMenu();
		SceneManager.LoadScene(_mainMenuSceneName);
	}

	public void CompleteLevel()
	{
		CurrentLevelData.Completed = true;
	}

	public void UnlockLevelCollection(LevelCollection levelCollection)
	{
		levelCollection.Locked = false;
	}
}
