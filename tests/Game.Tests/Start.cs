// Starts the game's scenes as the start does, with fixed frames, a seeded Random and a fresh data folder.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Start
{
	public static void Scene(string name, int seed = 1)
	{
		// A fresh folder per test, so saved prefs and photos never leak between tests.
		Host.DataPath = Path.Combine(Path.GetTempPath(), "motorcycle-game-tests", Guid.NewGuid().ToString("N"));
		Restart(name, seed);
	}

	// Loads a scene again, keeping the data folder (a restart of the game).
	public static void Restart(string name, int seed = 1)
	{
		// Host.Reset clears the data path, so it is put back for the restarted game.
		string data = Host.DataPath;
		Host.Reset();
		Host.DataPath = data;
		Scenes.Register();
		Commands.RealTime = false;
		UnityEngine.Random.seed = seed;
		CameraUtilities.panning = CameraUtilities.zooming = false;	// a new process starts without the last one's pan
		UnityEngine.Screen.SetResolution(480, 320, false);
		// These two are themselves boot scenes, so they run without the built boot state.
		if (name != "Warning" && name != "WhatsNew")
			Host.Build(BootScenes.Lasting);	// what the boot scenes would have left
		Host.LoadScene(name);
	}

	// Boots as a player does: the Warning scene, then a tap that skips to the title.
	public static void Title(int seed = 1)
	{
		Scene("Warning", seed);
		Commands.Wait(.5f);
		Commands.TapScreen(new Vector3(240, 160, 0));
		Until(() => Application.loadedLevelName == "Title", 5, "the title never loaded");
	}

	public static bool Shows(string text)
	{
		return Commands.Screen().Any(l => l.Contains(text));
	}

	// Runs frames until the condition holds; fails after the given seconds of game time.
	public static void Until(Func<bool> condition, float seconds, string what)
	{
		for (float t = 0; t < seconds; t += Commands.FrameTime) {
			if (condition())
				return;
			Commands.Step();
		}
		// Checked once more after the time runs out, so a condition met on the last frame still
		// passes.
		Assert.True(condition(), what + "\n" + string.Join("\n", Commands.Screen()));
	}

	public static void UntilShows(string text, float seconds)
	{
		Until(() => Shows(text), seconds, "never showed \"" + text + "\"");
	}
}
