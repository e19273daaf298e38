// The boot scenes: Warning (a ragdoll falls, then the intro), WhatsNew (a background, then the intro) and Intro (a bike
// rides under a speech bubble, then the title). The boot scenes make the managers that live across scenes.
using UnityEngine;

public static class BootScenes
{
	public static void Warning()
	{
		Lasting();
		Camera();
		GameObject managers = new GameObject("Managers");
		Assets.AddCharacterManager(managers);
		Assets.AddVOManager(managers);
		Fade(managers);
		Assets.AddRagdollManager(managers);

		GameObject spawn = new GameObject("Ragdoll Spawn");
		spawn.transform.position = new Vector3(0, 3, 10);
		managers.AddComponent<WarningManager>().ragdollSpawnTransform = spawn.transform;
	}

	public static void WhatsNew()
	{
		Lasting();
		Camera();
		GameObject managers = new GameObject("Managers");
		Fade(managers);
		GameObject background = new GameObject("Background");
		background.AddComponent<Renderer>();
		background.transform.position = new Vector3(0, 0, 10);
		WhatsNewManager whatsNew = managers.AddComponent<WhatsNewManager>();
		whatsNew.background = background;
		whatsNew.introCrumb = Assets.Crumb("Whats New Intro");
	}

	public static void Intro()
	{
		Camera();
		GameObject managers = new GameObject("Managers");
		Fade(managers);
		GameObject bike = new GameObject("Motorcycle");
		bike.AddComponent<Renderer>();
		bike.transform.position = new Vector3(5, 0, 20);
		GameObject bubble = new GameObject("Intro Bubble");
		bubble.transform.position = new Vector3(0, 2, 10);
		IntroBubbleUI bubbleUI = bubble.AddComponent<IntroBubbleUI>();
		bubbleUI.bubbleRenderer = bubble.AddComponent<Renderer>();
		bubbleUI.bubbleRenderer.enabled = false;
		IntroManager intro = managers.AddComponent<IntroManager>();
		intro.motorcycleTransform = bike.transform;
		intro.introCrumb = Assets.Crumb("Intro VO", 2);
	}

	// The managers that keep themselves across scene loads (DontDestroyOnLoad in their Awake).
	public static void Lasting()
	{
		new GameObject("Device Manager").AddComponent<DeviceManager>();
		GameObject multiplayer = new GameObject("Multiplayer Manager");
		multiplayer.AddComponent<MultiplayerManager>();
		multiplayer.AddComponent<NetworkTime>();
	}

	static void Camera()
	{
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
	}

	public static FadeManager Fade(GameObject go)
	{
		FadeManager fade = go.AddComponent<FadeManager>();
		fade.whiteTexture = Assets.Texture("White");
		return fade;
	}
}
