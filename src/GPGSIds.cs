/// <summary>
/// Play Games resource ids. These are placeholders until the game's own ids are generated.
/// </summary>
public static class GPGSIds
{
	public const string achievement_backflip = "achievement_backflip";
	public const string achievement_frontflip = "achievement_frontflip";
	public const string achievement_slow_motion = "achievement_slow_motion";
	public const string achievement_completed_all_levels = "achievement_completed_all_levels";
	public const string achievement_persistent = "achievement_persistent";
}
