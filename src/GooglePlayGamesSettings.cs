/*
 * Settings asset holding the map from level unique id to leaderboard id that
 * SocialServices.IsLeaderboardAvailable reads.
 */
using VelraVel.Common.Runtime.Attributes;
using VelraVel.Common.Runtime.Utils;
using UnityEngine;

[ResourceSingleton("Assets/Resources/Settings", false)]
public class GooglePlayGamesSettings : ResourceSingleton<GooglePlayGamesSettings>
{
    [SerializeField]
    private StringStringDictionary _leaderboardIds = null;

    public StringStringDictionary LeaderboardIds
    {
        get => _leaderboardIds;
        set => _leaderboardIds = value;
    }
}
