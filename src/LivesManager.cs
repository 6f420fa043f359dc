using UnityEngine;
using VelraVel.Common.Runtime.Utils;

/// <summary>
/// The player's lives, kept in the player prefs.
/// </summary>
public class LivesManager : SingletonMonoBehaviour<LivesManager>
{
	private const string LivesKey = "lives";

	[SerializeField]
	private int _lives = 3;

	public int Lives
	{
		get { return _lives; }
	}

	protected override void Initialise()
	{
		_lives = PlayerPrefs.GetInt(LivesKey, _lives);
	}

	/// <summary>
	/// False, and nothing consumed, when the player has fewer lives than the amount.
	/// </summary>
	public bool ConsumeLives(int amount, bool save)
	{
		if (amount > _lives) {
			return false;
		}

		_lives -= amount;
		if (save) {
			PlayerPrefs.SetInt(LivesKey, _lives);
			PlayerPrefs.Save();
		}
		return true;
	}
}
