// The Game scene's rides, entered from the title's menu: a ride, a crash and its bill, the end screen, the pause screen and the
// police outrun.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Helpers that drive a ride for RideTests and RulesTests; their waits go through Start.Until, so
/// they count game time in frames rather than wall time.
/// </summary>
public static class Ride
{
	/// <summary>
	/// Read through GameManager.i on every access, so after Ride Again or a restart it gives the
	/// current ride's player rather than an earlier one.
	/// </summary>
	public static Motorcycle Bike { get { return GameManager.i.Player; } }

	// Boots, taps Play and the game type, and waits for the ride to begin (Random seeded again once the Game scene is in).
	public static void Begin(string gameType, int seed = 1)
	{
		Start.Title(seed);
		FromTitle(gameType, seed);
	}

	/// <summary>
	/// Used alone when a test has already booted, changed PlayerPrefs and restarted at the title.
	/// </summary>
	public static void FromTitle(string gameType, int seed = 1)
	{
		Choose("Play");
		Choose(gameType);
		Start.Until(() => Application.loadedLevelName == "Game", 10, "the ride never loaded");
		// Reseeding after the scene change makes the ride start from the same seed however many
		// frames the menus took.
		UnityEngine.Random.seed = seed;
		Start.Until(() => GameManager.i.GameActive, 10, "the ride never began");
	}

	public static void Choose(string word)
	{
		// Waits up to 20 seconds of game time for the screen line "Menu: " plus word, then taps
		// that word.
		Start.UntilShows("Menu: " + word, 20);
		Commands.Tap(word);
	}

	// Tilts the device as a rider would to hold the bike on a line up the highway, for the seconds given or until the ride ends.
	public static void Along(float x, float seconds, Action everyFrame = null)
	{
		// The loop also ends as soon as the state leaves Playing, so a crash or the end of the
		// ride cuts the time short.
		for (float t = 0; t < seconds && GameManager.i.GameState == GameState.Playing; t += Commands.FrameTime) {
			Vector3 velocity = Bike.rigidbody.velocity;
			// wanted is 0.05 per unit of sideways distance to x, clamped to ±0.1; a bike 4 units
			// right of x = 0 gives (0 - 4) * .05 = -.2, clamped to -.1.
			float wanted = Mathf.Clamp((x - Bike.transform.position.x) * .05f, -.1f, .1f);
			// Steers by the gap between the heading (velocity.x / velocity.z) and wanted, times 5,
			// clamped to ±0.3; a straight heading with wanted -.1 gives .5, clamped to .3.
			Host.SetAcceleration(new Vector3(0, Mathf.Clamp((velocity.x / velocity.z - wanted) * 5, -.3f, .3f), 0));
			Commands.Step();
			if (everyFrame != null)
				everyFrame();
		}
		// Zeroed so the last tilt does not carry into later steps.
		Host.SetAcceleration(Vector3.zero);
	}

	// Steers hard left into the rail.
	public static void Crash()
	{
		Commands.Run("tilt 1");
		Start.Until(() => GameManager.i.GameState == GameState.Crashing, 10, "the bike never crashed");
		// The tilt is levelled only once Crashing is seen, so later steps start without it.
		Commands.Run("tilt 0");
	}

	public static void TapToSkipTheBill()
	{
		// (240, 160) is the centre of the 480x320 screen that Start.Restart sets.
		Commands.TapScreen(new Vector3(240, 160, 0));
		Start.UntilShows("Button: Menu Button", 5);
	}
}

public class RideTests
{
	/// <summary>
	/// Indexed by caps - 1 below: a close call worth 3 caps must show "Dangerous! +3".
	/// </summary>
	static readonly string[] closeCalls = { "Close Call! +1", "Showoff! +2", "Dangerous! +3", "Mad Man! +4", "Perfect! +5" };

	[Fact]
	public void ArcadeRideScoresCloseCallsAndAnswersBoostTauntAndTilt()
	{
		Ride.Begin("Arcade");
		// The HUD after the intro: speed, boost tanks, close calls.
		List<string> hud = Commands.Screen();
		// Fails with the whole screen listed if any of the four lines is missing.
		Assert.True(new[] { "Text: 57", "Text: x", "Text: 3", "Text: 0" }.All(hud.Contains), string.Join("\n", hud));

		Start.Until(() => Ride.Bike.Score == 1, 40, "no close call");
		int caps = GameManager.i.EarnedGasCaps;
		// The range 1 to 5 matches the five closeCalls entries, so caps - 1 is always a valid
		// index.
		Assert.InRange(caps, 1, 5);
		Assert.True(Start.Shows("Text: " + closeCalls[caps - 1]));
		Assert.Equal(121f, Ride.Bike.Speed);

		// A short press of Q must start one of the three trick animations.
		Commands.Hold("Q", .1f);
		Assert.Contains(new[] { "whellie", "drive-act-1", "drive-act-2" }, a => Ride.Bike.Animation.IsPlaying(a));

		float speed = Ride.Bike.Speed;
		int tanks = BoostManager.i.Boosts;
		Commands.Hold("right", 1);
		Assert.True(Ride.Bike.Speed > speed + 10, "boosting kept the speed at " + Ride.Bike.Speed);
		// Holding right for one second must use exactly one boost tank.
		Assert.Equal(tanks - 1, BoostManager.i.Boosts);

		float x = Ride.Bike.transform.position.x;
		Commands.Run("tilt .3");
		Commands.Wait(.5f);
		Commands.Run("tilt 0");
		// Half a second at tilt .3 must move the bike more than 1 unit toward smaller x.
		Assert.True(Ride.Bike.transform.position.x < x - 1, "tilting left left the bike at " + Ride.Bike.transform.position.x);
		Assert.Equal(GameState.Playing, GameManager.i.GameState);
	}

	[Fact]
	public void ASavedRiderThatNoLongerExistsRidesAsTheDefaultRider()
	{
		// The first boot makes the fresh data folder; Restart keeps it, so the pref set next is
		// the one the title reads.
		Start.Title();
		PlayerPrefs.SetInt("SelectedCharacterID", 4242);
		Start.Restart("Title");
		Ride.FromTitle("Arcade");
		// 4242 matches no rider, and the test expects both the saved choice and the bike to fall
		// back to rider 1000.
		Assert.Equal(1000, CharacterManager.i.SelectedCharacterID);
		Assert.Equal(1000, Ride.Bike.characterID);
	}

	[Fact]
	public void CrashShowsTheBillThenTheEndScreenAndSavesTheScoresOnce()
	{
		Ride.Begin("Arcade");
		Start.Until(() => Ride.Bike.Score == 1, 40, "no close call");
		int caps = GameManager.i.EarnedGasCaps;
		Ride.Crash();
		// Time.timeScale below 1 is taken as the crash slow motion.
		Start.Until(() => Time.timeScale < 1, 5, "no slow motion");

		// The slide sounds on each ground contact, and stops once the rider lies still.
		Ragdoll rider = Ride.Bike.RiderRagdoll;
		AudioSource slide = rider.bodyRenderer.audio;
		// Two contacts: each waits for the slide sound to stop, then calls Hit as a ground contact
		// and expects slidingClip to play again.
		for (int contact = 0; contact < 2; contact++) {
			Start.Until(() => !slide.isPlaying, 5, "the slide never stopped");
			rider.Hit(8, null, 1);
			Assert.True(slide.isPlaying && slide.clip == RagdollManager.i.slidingClip, "no slide on contact " + contact);
		}
		Start.UntilShows("Text: Estimated Medical Expenses: $", 40);
		Assert.True(ScreenshotManager.i.ScreenshotTaken);
		// One injury line, Broken or Fractured, must be on the bill.
		Assert.Contains(Commands.Screen(), l => l.StartsWith("Text: Broken ") || l.StartsWith("Text: Fractured "));

		// A tap during the bill goes straight to the end screen; the scores were already counted and are not counted again.
		Ride.TapToSkipTheBill();
		List<string> end = Commands.Screen();
		Assert.Contains("Text: 1 Close Call", end);
		Assert.Equal(caps.ToString(), EndGameScreen.i.gasCapsText.text);
		// The first entry of scoreEntries is taken as this ride's, under the default name "Speed
		// Junkie".
		Score newest = Scoreboard.i.scoreEntries[0];
		Assert.Equal(new[] { "Speed Junkie", "1" }, new[] { newest.playerName.text, newest.score.text });
		Assert.Equal(Scoreboard.i.playerColor, newest.playerName.renderer.material.color);
		// The fresh data folder started with no caps, so GasCaps equal to this ride's caps means
		// they were added once.
		Assert.Equal(new[] { caps, 1, 1 }, new[] { PlayerPrefs.GetInt("GasCaps"), PlayerPrefs.GetInt("HighScore"), PlayerPrefs.GetInt("accidents") });

		Commands.Tap("Name 1");
		Commands.TypeText("Ace");
		Assert.True(Start.Shows("Text: Ace"));
		Commands.Tap("Next Type");
		Assert.True(Start.Shows("Text: Road Stats"));
		// stats[1] must show the single close call.
		Assert.Equal("1", Scoreboard.i.stats[1].score.text);

		// Restart keeps the data folder, so the typed name and the caps must have been saved, and
		// the caps must not have been counted again.
		Start.Restart("Title");
		Assert.Equal("Ace", PlayerPrefs.GetString("LocalScore-CLOSE_CALLS0Name"));
		Assert.Equal(caps, PlayerPrefs.GetInt("GasCaps"));
	}

	[Fact]
	public void EndScreenSavesThePhotoRidesAgainShowsAnAdEveryThirdEndAndGoesToTheMenu()
	{
		// Game output is captured for the ad check and removed in finally, so later tests get no
		// stale handler.
		var printed = new List<string>();
		Action<string> print = printed.Add;
		Host.Output += print;
		try {
			Ride.Begin("Arcade");
			for (int end = 1; end <= 3; end++) {
				if (end > 1) {
					Commands.Tap("Ride Again Button");
					Start.Until(() => GameManager.i.GameActive, 10, "no new ride");
				}
				Ride.Crash();
				Ride.TapToSkipTheBill();
				// The check waits until the Menu button takes taps, so the end screen is fully up
				// before the ad is checked.
				Start.Until(() => UIButton.Find("End Game Screen/Menu Button").AcceptsInput, 10, "the end screen never took taps");
				// printed keeps growing, so this requires no interstitial after the first two ends
				// and one by the third.
				Assert.Equal(end == 3, printed.Any(l => l.Contains("interstitial")));
				if (end == 1) {
					Commands.Tap("Screenshot");
					Start.UntilShows("Button: Save Photo Button", 2);
					Commands.Tap("Save Photo Button");
					// Each test gets its own data folder from Start.Scene, so exactly one saved
					// photo is expected.
					Assert.Single(Directory.GetFiles(Host.DataPath, "crashphoto*.png"));
				}
			}
			Commands.Tap("Menu Button");
			Start.Until(() => Application.loadedLevelName == "Title", 5, "Menu never went to the title");
		} finally {
			Host.Output -= print;
		}
	}

	[Fact]
	public void PauseShowsGasCapsResumesSwitchesTheCameraAndRestartsWithTheTutorial()
	{
		Ride.Begin("Arcade");
		Commands.Wait(1);
		// The pause button is the GUI button with empty text.
		Assert.True(Commands.TapGui(""));
		Assert.True(GameManager.i.Paused);
		Start.UntilShows("Button: Resume Button", 1);
		Assert.Equal(CharacterManager.i.GasCaps.ToString(), PauseScreen.i.gasCapCount.text);
		float z = Ride.Bike.transform.position.z;
		Commands.Wait(1);
		// Less than 1 unit in a second of game time means the bike stood still.
		Assert.True(Ride.Bike.transform.position.z - z < 1, "the bike rode on while paused");

		Commands.Tap("Camera Button");
		Commands.Tap("Resume Button");
		Commands.Wait(.5f);
		Assert.False(GameManager.i.Paused);
		Assert.False(Start.Shows("Button: Resume Button"));
		// More than 30 units after resuming means the ride went on.
		Assert.True(Ride.Bike.transform.position.z - z > 30, "the ride did not go on");
		Assert.False(GameCamera.i.ThirdPersonCamera);
		Assert.True((Ride.Bike.firstPersonViewTransform.position - GameCamera.i.CameraTransform.position).magnitude < .01f, "the camera is not at the rider's eyes");

		Commands.Hold("Escape", .1f);
		Assert.True(GameManager.i.Paused);
		Commands.Tap("Tutorial Button");
		// A time since level load under 1 second shows that the Game scene loaded again.
		Start.Until(() => Time.timeSinceLevelLoad < 1, 5, "Tutorial did not start the ride again");
		Start.UntilShows("Text: Tilt to steer", 10);
	}

	[Fact]
	public void PausingDuringACrashDoesNothing()
	{
		Ride.Begin("Arcade");
		Ride.Crash();
		Commands.Hold("Escape", .1f);
		Assert.False(GameManager.i.Paused);
		Assert.False(Start.Shows("Button: Resume Button"));
		Vector2 pauseButton;
		// No empty-text GUI button, so the pause button is not drawn during the crash.
		Assert.False(Host.TryFindGuiButton("", out pauseButton));
	}

	[Fact]
	public void PoliceOutrunChasesWithSirensBlocksTheRoadAndEndsWhenTheClockRunsOut()
	{
		Ride.Begin("Police Outrun");
		bool chased = false, blocked = false, counting = false;
		var passed = new HashSet<RoadBlock>();
		bool litWhenPassed = false;
		// Holds the bike on x = 0 for up to 150 seconds; Along returns early once the state leaves
		// Playing.
		Ride.Along(0, 150, () => {
			chased |= HighwayManager.i.CarsList.OfType<PoliceCar>().Any(p => p.IsAlive() && p.rigidbody.velocity.z > 0 && p.audio.isPlaying && p.audio.clip.name.StartsWith("Siren"));
			blocked |= HighwayManager.i.RoadBlocksList.Any(b => b.IsAlive());
			// "1:3" matches any clock reading from 1:30 to 1:39.
			counting |= Start.Shows("Text: 1:3");
			foreach (RoadBlock block in HighwayManager.i.RoadBlocksList.Where(b => b.IsAlive()))
				passed.Add(block);
			// Among blocks once seen alive that still exist but are no longer alive, no police car
			// may have a top light enabled.
			litWhenPassed |= passed.Where(b => b && !b.IsAlive()).SelectMany(b => b.GetComponentsInChildren<PoliceCar>()).Any(p => p.topLights.Any(l => l.enabled));
		});
		Assert.True(chased && blocked && counting, "chased " + chased + ", blocked " + blocked + ", clock counting " + counting);
		Assert.True(passed.Count > 0 && !litWhenPassed, passed.Count + " road blocks passed, lit after: " + litWhenPassed);
		Assert.Equal(GameState.EndGame, GameManager.i.GameState);
		Start.UntilShows("Button: Menu Button", 5);
		// The fugitive high score must match both the end screen text and the first fugitive local
		// score.
		int score = PlayerPrefs.GetInt("HighScore-Fugitive");
		Assert.True(score > 0);
		Assert.True(Start.Shows("Text: " + score + " Close Calls"));
		Assert.Equal(score, PlayerPrefs.GetInt("LocalScore-CLOSE_CALLS_FUGITIVE0Score"));
	}
}
