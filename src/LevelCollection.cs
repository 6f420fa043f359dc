using UnityEngine;

/// <summary>
/// A chapter of levels. One that starts locked stays locked until it is unlocked, which is saved.
/// </summary>
public class LevelCollection : ScriptableObject
{
	[SerializeField]
	private string _uniqueId;
	[SerializeField]
	private LevelData[] _levels;
	[SerializeField]
	private bool _locked;

	public string UniqueId
	{
		get { return _uniqueId; }
	}

	public LevelData[] Levels
	{
		get { return _levels; }
	}

	public bool Locked
	{
		get { return _locked && PlayerPrefs.GetInt(UnlockedKey, 0) == 0; }
		set { PlayerPrefs.SetInt(UnlockedKey, value ? 0 : 1); }
	}

	private string UnlockedKey
	{
		get { return "level-collection-unlocked-" + _uniqueId; }
	}
}
