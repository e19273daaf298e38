/// <summary>
/// Game phases: active play, a crash in progress, and the game's end.
/// </summary>
public enum GameState {
	Playing,
	Crashing,
	EndGame
}
