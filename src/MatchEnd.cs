/// <summary>
/// Ways a match can end: crash, high score, or a player leaving.
/// </summary>
public enum MatchEnd {
	Crash,
	HighScore,
	PlayerLeft
}
