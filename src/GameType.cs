/// <summary>
/// Game modes: arcade, multiplayer arcade, and fugitive play.
/// </summary>
public enum GameType {
	Arcade,
	ArcadeMultiplayer,
	Fugitive
}
