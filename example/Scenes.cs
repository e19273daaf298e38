// The scenes the game loads by name, and the assets it loads, registered with the engine's host.
using UnityEngine;

public static class Scenes
{
	static bool registered;

	public static void Register()
	{
		if (registered)
			return;
		registered = true;
		Assets.Register();
		Host.RegisterScene("Warning", BootScenes.Warning);
		Host.RegisterScene("WhatsNew", BootScenes.WhatsNew);
		Host.RegisterScene("Intro", BootScenes.Intro);
		Host.RegisterScene("Title", TitleScene.Build);
		Host.RegisterScene("Game", GameScene.Build);
	}
}
