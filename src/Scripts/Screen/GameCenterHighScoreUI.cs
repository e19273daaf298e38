/*
 * Holds text lines and score data for a high-score display, but destroys its own component in
 * Awake, so the rest of it has no effect in the scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameCenterHighScoreUI : SingletonScript<GameCenterHighScoreUI>
{
	public TextMesh[] textLines;
	public Transform containerTransform;
	
	List<GameCenterScore> scoresList;
	GameCenterScore playerScore;
	
	void Awake()
	{
		Destroy(this);	// disable the game center score uis for now
	}
	
	void retrieveScoresFailed( string error )
	{
		Debug.Log("retrieveScoresFailed: " + error);
	}
	
	string CloseCallsString(long forScore)
	{
		// Only exactly one gets the singular wording; zero and all other counts get the plural.
		if(forScore == 1)
		{
			return "Close Call";
		}
		else
		{
			return "Close Calls";
		}
	}
	
	public void UpdateUI()
	{
	}
}
