/// <summary>
/// Names the menu buttons, from starting a new game to quitting.
/// </summary>
public enum ButtonType {
	NewGame,
	Customize,
	LocalScores,
	Singleplayer,
	PoliceOutrun,
	Multiplayer,
	Quit
}
