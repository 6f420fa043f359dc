/*
 * A resource singleton settings asset, placed under the Settings path, whose dictionary maps each
 * level's UniqueId to the LevelReward holding its target times.
 */
using Rotorz.Extras.Collections;
using UnityEngine;
using VelraVel.Common.Runtime.Attributes;
using VelraVel.Common.Runtime.Utils;

[ResourceSingleton("Assets/Resources/Settings", false)]
public class LevelRewardsSettings : ResourceSingleton<LevelRewardsSettings>
{
	/// <summary>
	/// Maps a level's UniqueId to its reward.
	/// </summary>
	[SerializeField]
	private OrderedDictionary<string, LevelReward> _levelAchievements = null;

	public OrderedDictionary<string, LevelReward> LevelAchievements
	{
		get { return _levelAchievements; }
	}
}
