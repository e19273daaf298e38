/// <summary>
/// Stored as an int in PlayerPrefs, so reordering changes which view is restored.
/// </summary>
public enum ScoreboardType {
	LocalLeaderboard,
	Stats
}
