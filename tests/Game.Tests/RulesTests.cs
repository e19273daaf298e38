// The rules the ride's jobs rest on: what a close call is worth, and which local scores are kept.
using System.Linq;
using UnityEngine;
using Xunit;

public class RulesTests
{
	[Fact]
	public void CloseCallsAreWorthMoreTheCloserTheyPassAndNothingOnceCrashed()
	{
		Ride.Begin("Arcade");
		// Paired with worth by index: 1.5 units earns 5 caps and 3.5 earns 1.
		float[] distances = { 1.5f, 1.8f, 2f, 2.4f, 3.5f };
		int[] worth = { 5, 4, 3, 2, 1 };
		for (int i = 0; i < distances.Length; i++) {
			int caps = GameManager.i.EarnedGasCaps;
			GameManager.i.Score(Ride.Bike, distances[i]);
			Assert.Equal(worth[i], GameManager.i.EarnedGasCaps - caps);
		}
		Ride.Crash();
		int before = Ride.Bike.Score;
		// After the crash a close call at the best distance must leave the score unchanged.
		GameManager.i.Score(Ride.Bike, 1.5f);
		Assert.Equal(before, Ride.Bike.Score);
	}

	[Fact]
	public void LocalScoresKeepTheBestThreeInOrderWithoutTies()
	{
		Ride.Begin("Arcade");
		foreach (int score in new[] { 10, 30, 20, 5, 25, 25 })
			LocalHighScoreManager.i.ReportScore("Rider " + score, score, "1000", "CLOSE_CALLS");
		Assert.Equal(new[] { 30, 25, 20 }, LocalHighScoreManager.i.LocalScoresDict["CLOSE_CALLS"].Select(s => s.score));
		Assert.Equal(new[] { 30, 25, 20 }, Enumerable.Range(0, 3).Select(i => PlayerPrefs.GetInt("LocalScore-CLOSE_CALLS" + i + "Score")));
		Assert.Empty(LocalHighScoreManager.i.LocalScoresDict["CLOSE_CALLS_FUGITIVE"]);
	}
}
