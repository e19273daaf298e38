/*
 * Shows either a local leaderboard or road stats on one screen, cycling between the pages and
 * remembering the last one in PlayerPrefs. Show pulls each named leaderboard's score list from
 * LocalHighScoreManager into a local dictionary. SetType then redraws: it hides every row, stat
 * and indicator first, and turns on only what the chosen page needs. The local page picks its
 * leaderboard by game type, fills rows in list order and highlights the row matching the most
 * recent score so its name can be edited. ScoreNameEdited sends an edited name back to the manager
 * and reloads the lists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Scoreboard : UIScreen {
	/// <summary>
	/// Leaderboard keys; index 0 is read in Arcade and index 1 in every other game type.
	/// </summary>
	public string[] leaderboardNames;
	
	public TextMesh titleText;
	
	/// <summary>
	/// Display rows, filled top to bottom; the row count caps how many local scores appear.
	/// </summary>
	public Score[] scoreEntries;
	
	/// <summary>
	/// Stat rows; SetStats writes distance into index 0 and accidents into index 1, so at least two
	/// are needed.
	/// </summary>
	public Stat[] stats;
	
	public Renderer loadingRenderer;
	public Renderer signInToGameCenterRenderer;
	
	public Texture2D friendIcon;
	public Color playerColor;
	
	public AudioCrumb clickCrumb;
	
	private static Scoreboard s_Instance = null;
 
 	/// <summary>
 	/// Returns the cached instance, or searches the scene when none is cached; logs and returns
 	/// null if the search finds nothing.
 	/// </summary>
 	public static Scoreboard i {
 		get {
	        if(s_Instance == null) {
	            s_Instance = (Scoreboard) FindObjectOfType(typeof(Scoreboard));
				if (s_Instance == null)
					Debug.Log("Error: There needs to be exactly one " + "Scoreboard" + " in the scene.");
			}
	        return s_Instance;
	    }
 	}
	
	private ScoreboardType currentType;
	/// <summary>
	/// Leaderboard name to score list; rebuilt empty on each enable and filled in Show.
	/// </summary>
	private Dictionary<string, List<LocalScore>> topLocalScorersDict;
	
	override public void Awake() {
		base.Awake();
		// Restores the page shown last; a missing key gives 0, the local leaderboard.
		currentType = (ScoreboardType) PlayerPrefs.GetInt("lastScoreboardType", 0);
	}
	
	override public void OnEnable() {
		s_Instance = this;
		topLocalScorersDict = new Dictionary<string, List<LocalScore>>();
	}
	
	
	override public void OnDisable() {
		s_Instance = null;
	}
	
	override public void Show() {
		base.Show();
		
		//go after local scores
		foreach( string leaderboardName in leaderboardNames) {
			//update the best local scores
			if(SingletonScript<LocalHighScoreManager>.i.LocalScoresDict.ContainsKey(leaderboardName)) {
				// Assigns the manager's list; a leaderboard the manager lacks keeps whatever entry
				// the dictionary already held.
				this.topLocalScorersDict[leaderboardName] = SingletonScript<LocalHighScoreManager>.i.LocalScoresDict[leaderboardName];
			}
		}
		
		// Redraws only after the lists are loaded, since the local page reads them.
		SetType(currentType);
	}
	
	override public void Hide() {
		base.Hide();
		
		// Hides every row, stat and indicator so nothing stays visible once the screen closes.
		for(int i=0;i<scoreEntries.Length;i++) {
			scoreEntries[i].score.renderer.enabled = false;
			scoreEntries[i].playerName.renderer.enabled = false;
			scoreEntries[i].editableText.Editable = false;
			scoreEntries[i].icon.enabled = false;
		}
		
		for(int i=0;i<stats.Length;i++) {
			stats[i].score.renderer.enabled = false;
			stats[i].label.renderer.enabled = false;
		}
		
		loadingRenderer.enabled = false;
		signInToGameCenterRenderer.enabled = false;
	}
	
	void PreviousTypePressed() {
		// Steps the page index back by one and passes it with the page count to Mathfx.Repeat;
		// from page 0 with two pages it passes -1 and 2.
		SetType((ScoreboardType)Mathfx.Repeat((int)currentType-1, Enum.GetNames(typeof(ScoreboardType)).Length));
		clickCrumb.Play();
	}
	
	void NextTypePressed() {
		SetType((ScoreboardType)Mathfx.Repeat((int)currentType+1, Enum.GetNames(typeof(ScoreboardType)).Length));
		clickCrumb.Play();
	}
	
	public void SetType(ScoreboardType type) {
		currentType = type;
		// Saved here so that Awake restores this page next time.
		PlayerPrefs.SetInt("lastScoreboardType", (int)currentType);
		
		//turn everything off
		for(int i=0;i<scoreEntries.Length;i++) {
			scoreEntries[i].score.renderer.enabled = false;
			scoreEntries[i].playerName.renderer.enabled = false;
			scoreEntries[i].editableText.Editable = false;
			scoreEntries[i].icon.enabled = false;
		}
		
		for(int i=0;i<stats.Length;i++) {
			stats[i].score.renderer.enabled = false;
			stats[i].label.renderer.enabled = false;
		}
		
		loadingRenderer.enabled = false;
		signInToGameCenterRenderer.enabled = false;
		
		// Every page starts from the all-hidden state above, so rows left over from the other page
		// never show.
		switch (currentType) {
			
		case ScoreboardType.Stats:
			titleText.text = "Road Stats";
			
			for(int i=0;i<stats.Length;i++) {
				// Shows the stat rows; their values come from SetStats, not from here.
				stats[i].score.renderer.enabled = true;
				stats[i].label.renderer.enabled = true;
			}
			
			break;
			
		case ScoreboardType.LocalLeaderboard:
			// Arcade reads the first leaderboard; ArcadeMultiplayer and Fugitive read the second.
			string leaderboardName = SingletonScript<GameManager>.i.GameType == GameType.Arcade ? leaderboardNames[0] : leaderboardNames[1];
			
			titleText.text = "Local Scores";
			
			if(topLocalScorersDict != null && topLocalScorersDict.ContainsKey(leaderboardName)) {
				// Fills rows until either rows or scores run out; with 10 rows and 3 scores, rows
				// 3 to 9 stay hidden from the reset above.
				for (int i=0;i<scoreEntries.Length;i++) {
					if(i >= topLocalScorersDict[leaderboardName].Count) {
						break;
					}

					LocalScore localScore = topLocalScorersDict[leaderboardName][i];
					
					//highlight most recent best score
					if(localScore.score != SingletonScript<LocalHighScoreManager>.i.MostRecentScore.score) {
						scoreEntries[i].score.renderer.material.color = Color.white;
						scoreEntries[i].playerName.renderer.material.color = Color.white;
						scoreEntries[i].editableText.Editable = false;
					} else {
						scoreEntries[i].score.renderer.material.color = playerColor;
						scoreEntries[i].playerName.renderer.material.color = playerColor;
						scoreEntries[i].editableText.Editable = true;
					}
					
					scoreEntries[i].score.renderer.enabled = true;
					scoreEntries[i].playerName.renderer.enabled = true;
					scoreEntries[i].icon.enabled = true;
					
					scoreEntries[i].playerName.text = localScore.name;
					// "n0" adds group separators and drops decimals, so 12345 shows as 12,345 in
					// an English culture.
					scoreEntries[i].score.text = localScore.score.ToString("n0");
					
					// Metadata holds a character id as text; null or empty metadata uses 1000.
					int characterId = localScore.metadata != null && localScore.metadata != string.Empty ? int.Parse(localScore.metadata) : 1000;
					Texture2D characterIcon = CharacterManager.i.IconTexture(characterId);
					scoreEntries[i].icon.material.mainTexture = characterIcon;
				}
			}
			
			break;
			
		}
	}
	
	/// <summary>
	/// Writes values only; the rows become visible when the Stats page is chosen.
	/// </summary>
	public void SetStats(int distanceTraveled, int accidents) {
		stats[0].score.text = distanceTraveled.ToString("n0");
		stats[1].score.text = accidents.ToString("n0");
	}
	
	void ScoreNameEdited(string nameEntered) {
		// Renames the most recent score on its own leaderboard in the manager before the lists are
		// reloaded below.
		SingletonScript<LocalHighScoreManager>.i.UpdateScoreName(nameEntered, SingletonScript<LocalHighScoreManager>.i.MostRecentScore.score, SingletonScript<LocalHighScoreManager>.i.MostRecentScoreLeaderboard);
		
		//refresh the localScoreDict in case the noobName was applied
		foreach( string leaderboardName in leaderboardNames) {
			//update the best local scores
			if(SingletonScript<LocalHighScoreManager>.i.LocalScoresDict.ContainsKey(leaderboardName)) {
				this.topLocalScorersDict[leaderboardName] = SingletonScript<LocalHighScoreManager>.i.LocalScoresDict[leaderboardName];
			}
		}
	}
	
	void scoresUpdated() {}
}
