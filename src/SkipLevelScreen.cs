using System.Linq;

public class SkipLevelScreen : BaseScreen
{
	/// <summary>
	/// The level after the current one, across collections, or null after the last.
	/// </summary>
	public LevelData NextLevel
	{
		get {
			var levelManager = LevelManager.Instance;
			var levels = levelManager.LevelCollections.SelectMany(levelCollection => levelCollection.Levels).ToList();
			var index = levels.IndexOf(levelManager.CurrentLevelData);
			return index >= 0 && index + 1 < levels.Count ? levels[index + 1] : null;
		}
	}
}
