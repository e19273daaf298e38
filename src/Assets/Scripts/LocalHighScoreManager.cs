/*
 * Keeps a local top-three score list for each leaderboard, loaded from player prefs in Awake and
 * saved back after each change. ReportScore admits a new score value that beats or ties the lowest
 * kept score, then sorts the board from high to low and trims it. UpdateScoreName renames the
 * entry holding a given score and makes that name the default.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Score entry with a display name, a value and a metadata string; the empty constructor lets Awake
/// fill the fields one at a time.
/// </summary>
public class LocalScore
{
	public string name;
	public int score;
	public string metadata;

	public LocalScore()
	{

	}

    public LocalScore(string n, int s, string md)
    {
        name = n;
        score = s;
        metadata = md;
    }
}

public class LocalHighScoreManager : SingletonScript<LocalHighScoreManager>
{
	public string defaultName = "Speed Junkie";
	string[] leaderboardNames = new string[]{"CLOSE_CALLS","CLOSE_CALLS_FUGITIVE"};
	/// <summary>
	/// Holds each board's entries, highest first after any insert and never more than three.
	/// </summary>
	Dictionary<string, List<LocalScore>> localScoresDict;

	/// <summary>
	/// Set by every ReportScore call, whether or not the score was kept.
	/// </summary>
	LocalScore mostRecentScore;
	string mostRecentScoreLeaderboard;
	
	public Dictionary<string, List<LocalScore>> LocalScoresDict 
	{
		get { return localScoresDict; }
	}

	public LocalScore MostRecentScore
	{
		get { return mostRecentScore; }
	}

	public string MostRecentScoreLeaderboard
	{
		get { return mostRecentScoreLeaderboard; }
	}

    void Awake()
	{
		// initialize dictionary
		localScoresDict = new Dictionary<string, List<LocalScore>>();
		
        for (int j = 0; j < leaderboardNames.Length; j++)
        {
            localScoresDict[leaderboardNames[j]] = new List<LocalScore>();

            for (int i = 0; i < 3; i++) // leaderboard server only keeps top 3
            {
                if (PlayerPrefs.HasKey("LocalScore-" + leaderboardNames[j] + i + "Name"))
                {
                    LocalScore newScore = new LocalScore();
                    newScore.name = PlayerPrefs.GetString("LocalScore-" + leaderboardNames[j] + i + "Name");
                    newScore.score = PlayerPrefs.GetInt("LocalScore-" + leaderboardNames[j] + i + "Score");

                    if (PlayerPrefs.HasKey("LocalScore-" + leaderboardNames[j] + i + "Metadata"))
                        newScore.metadata = PlayerPrefs.GetString("LocalScore-" + leaderboardNames[j] + i + "Metadata");

                    localScoresDict[leaderboardNames[j]].Add(newScore);
                }
            }
        }

        // Without a saved default name, stored high scores are imported into the boards. This
        // needs the dictionary built above, and it takes CharacterManager's selected character as
        // metadata.
        if (PlayerPrefs.HasKey("DefaultName"))
        {
            defaultName = PlayerPrefs.GetString("DefaultName");
        }
        else
        {
            // update the default high scores with the defaultName
            if (PlayerPrefs.HasKey("HighScore"))
                ReportScore(defaultName, PlayerPrefs.GetInt("HighScore"), SingletonScript<CharacterManager>.i.SelectedCharacterID.ToString(), "CLOSE_CALLS");

            if (PlayerPrefs.HasKey("HighScore-Fugitive"))
                ReportScore(defaultName, PlayerPrefs.GetInt("HighScore-Fugitive"), SingletonScript<CharacterManager>.i.SelectedCharacterID.ToString(), "CLOSE_CALLS_FUGITIVE");
        }
    }

	/// <summary>
	/// Writes entries to slots 0 to Count-1 with the same keys Awake reads, for example
	/// LocalScore-CLOSE_CALLS0Score.
	/// </summary>
	void SaveScores()
	{
		for (int j=0; j<leaderboardNames.Length; j++)
		{
			string leaderboardName = leaderboardNames[j];
			List<LocalScore> leaderboard = localScoresDict[leaderboardName];

			for (int i=0; i<leaderboard.Count; i++)
			{
				PlayerPrefs.SetString("LocalScore-"+leaderboardName+i+"Name", leaderboard[i].name);
				PlayerPrefs.SetInt("LocalScore-"+leaderboardName+i+"Score", leaderboard[i].score);
				PlayerPrefs.SetString("LocalScore-"+leaderboardName+i+"Metadata", leaderboard[i].metadata);
			}
		}
	}

	public void ReportScore(string name, int score, string metadata, string leaderboardName)
	{
		ReportScore(new LocalScore(name, score, metadata), leaderboardName);
	}

	/// <summary>
	/// An unknown leaderboard name throws from the dictionary lookup.
	/// </summary>
	public void ReportScore(LocalScore score, string leaderboardName)
	{
		List<LocalScore> leaderboard = localScoresDict[leaderboardName];

		// A value already on the board is skipped, which keeps values unique so that
		// UpdateScoreName can match entries by score.
		if (leaderboard.Find( a => ( a.score == score.score )) == null) {
			// A board with fewer than three entries always admits the score; otherwise the score
			// must be at least the lowest. Example: [500, 300, 100] plus 200 becomes [500, 300,
			// 200], while 50 is rejected.
			if (leaderboard.Count != 3 || score.score >= leaderboard[leaderboard.Count-1].score) {
				leaderboard.Add(score);
				
				// An ascending sort followed by a reverse puts the highest first, so the last
				// index holds the lowest score for the check above.
				leaderboard.Sort((a, b) => a.score.CompareTo(b.score));
				leaderboard.Reverse();
				
				if (leaderboard.Count > 3) 
				{
					leaderboard.RemoveRange(3,leaderboard.Count-3);
				}
	
				localScoresDict[leaderboardName] = leaderboard;
				SaveScores();
            }
		}

		mostRecentScore = score;
		mostRecentScoreLeaderboard = leaderboardName;
    }

    /// <summary>
    /// Renames the first entry with this score, saves, and stores the name as DefaultName, which
    /// also stops the high-score import on later loads.
    /// </summary>
    public void UpdateScoreName(string name, int score, string leaderboardName)
    {
        List<LocalScore> leaderboard = localScoresDict[leaderboardName];

        LocalScore localScore = leaderboard.Find(a => a.score == score);

        if (localScore == null)
        {
            Debug.Log("Didn't find match for score: " + score + " " + leaderboardName);
            return;
        }
        
        for (int i = 0; i<leaderboard.Count; i++)
        {
            if (leaderboard[i].score == score)
            {
                leaderboard[i].name = name;

                localScoresDict[leaderboardName] = leaderboard;
                SaveScores();

                defaultName = name;
                PlayerPrefs.SetString("DefaultName", defaultName);
                return;
            }
        }
    }
}
