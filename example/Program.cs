// The start: plays the engine's host. It registers the scenes and assets, loads the first scene,
// runs frames in real time and takes typed commands from stdin (see README.md).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
	static int Main(string[] args)
	{
		Host.DataPath = Environment.GetEnvironmentVariable("GAME_DATA") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".motorcycle-game");
		Scenes.Register();
		Commands.RealTime = true;
		string first = args.Length > 0 ? args[0] : "Warning";
		if (first != "Warning" && first != "WhatsNew")
			Host.Build(BootScenes.Lasting);	// what the boot scenes would have left
		Host.LoadScene(first);

		var lines = new BlockingCollection<string>();
		var reader = new Thread(() => {
			string line;
			while ((line = Console.ReadLine()) != null)
				lines.Add(line);
			lines.CompleteAdding();
		});
		reader.IsBackground = true;
		reader.Start();

		while (!Host.QuitRequested) {
			string line;
			if (lines.TryTake(out line))
				Commands.Run(line);
			else if (lines.IsCompleted)
				break;
			else
				Commands.Step();
		}
		return 0;
	}
}
