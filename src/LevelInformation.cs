using UnityEngine;

/// <summary>
/// Shows something about a level: its own level, or the current one when none is set.
/// </summary>
public abstract class LevelInformation : MonoBehaviour
{
	[SerializeField]
	protected string _levelId;

	private void OnEnable()
	{
		UpdateLevelId(string.IsNullOrEmpty(_levelId) ? LevelManager.Instance.CurrentLevelData.UniqueId : _levelId);
	}

	protected abstract void UpdateLevelId(string levelId);
}
