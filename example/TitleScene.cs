// The Title scene: the rider on the highway behind a truck, the menu words (layer 29, seen by the main camera), the title's
// buttons and the customize screen (on the UI layer, seen by the UI camera), and the managers they call.
using UnityEngine;

public static class TitleScene
{
	const int MenuLayer = 29;

	public static void Build()
	{
		// All managers share this one object, and Customize later hands it to the pack manager as
		// well.
		GameObject managers = new GameObject("Managers");
		BootScenes.Fade(managers);
		Assets.AddCharacterManager(managers);
		Assets.AddVOManager(managers);
		Assets.AddMusicManager(managers);
		Assets.AddLeaderboardManager(managers);
		managers.AddComponent<BoostManager>();
		managers.AddComponent<SocialManager>();
		managers.AddComponent<SessionMManager>();
		managers.AddComponent<PocketChangeManager>();

		// The camera rig: TitleManager and CameraUtilities move the rig, CameraSway sways the camera under it.
		GameObject rig = new GameObject("Camera Rig");
		GameObject cameraObject = Child(rig.transform, "Main Camera", Vector3.zero);
		cameraObject.tag = "MainCamera";
		// The main camera draws every layer but the UI layer. The UI camera below draws only that
		// layer, so each object is seen by just one of the two cameras.
		cameraObject.AddComponent<Camera>().cullingMask = ~(1 << Assets.UILayer);
		cameraObject.AddComponent<CameraUtilities>().cameraTransform = rig.transform;
		// CameraSway takes the camera's local rotation in its Awake as its rest. Here that is the
		// identity of a freshly made child, so the sway tilts about looking straight along the
		// rig.
		CameraSway sway = cameraObject.AddComponent<CameraSway>();

		GameObject title = new GameObject("Title Manager");
		TitleManager t = title.AddComponent<TitleManager>();
		t.mainSkin = new GUISkin();
		t.cameraTransform = rig.transform;
		t.cameraSway = sway;
		// Each view is an empty root object whose world position and rotation serve as a camera
		// pose. The start view sits 8 up and 30 back, pitched 15 degrees down. Main View and Main
		// View Alt share one pose.
		t.startTransform = Place("Start View", new Vector3(0, 8, -30), Quaternion.Euler(15, 0, 0));
		t.mainTransform = Place("Main View", new Vector3(0, 2, -12), Quaternion.identity);
		t.mainTransformAlt = Place("Main View Alt", new Vector3(0, 2, -12), Quaternion.identity);
		t.customizeTransform = Place("Customize View", new Vector3(-4, 2.5f, -9), Quaternion.identity);
		// The bike's front is its -Z: turned around, it faces up the highway, away from the camera.
		t.motorcycleTransform = Place("Motorcycle Spot", Vector3.zero, Quaternion.Euler(0, 180, 0));
		t.whiteTexture = Assets.Texture("White");

		GameObject truck = new GameObject("Title Truck");
		truck.AddComponent<Renderer>();
		truck.transform.position = new Vector3(-3, 0, 8);
		t.titleTruck = truck.AddComponent<TitleTruck>();
		// The truck has no wheel or light objects; each list is given as an empty array.
		t.titleTruck.wheelTransforms = new Transform[0];
		t.titleTruck.rearLights = new Renderer[0];
		t.titleTruck.signalLights = new Renderer[0];

		// Two stretches of highway run toward the camera (-Z); each reaches 100 up the road (+Z) to its end.
		t.highway = Highway("Highway", new Vector3(0, 0, -50));
		// Highway Alt begins where the first stretch ends. The first stretch's End lies at z -50 +
		// 100 = 50, so together the two cover z -50 to 150 with no gap.
		t.highwayAlt = Highway("Highway Alt", new Vector3(0, 0, 50));
		t.darkenRenderers = new Renderer[] { t.highway.renderer, t.highwayAlt.renderer };

		// Rows 0 to 3 put the words at y 6, 5, 4 and 3, all at x 5. The game menu reuses rows 0 to
		// 2, so its words take the places of Play, Customize and Local Scores.
		t.mainMenuButtons = new MenuText[] {
			Word("Play", ButtonType.NewGame, 0), Word("Customize", ButtonType.Customize, 1),
			Word("Local Scores", ButtonType.LocalScores, 2), Word("Quit", ButtonType.Quit, 3),
		};
		t.gameMenuButtons = new MenuText[] {
			Word("Arcade", ButtonType.Singleplayer, 0), Word("Police Outrun", ButtonType.PoliceOutrun, 1),
			Word("Multiplayer", ButtonType.Multiplayer, 2),
		};

		t.engineRevCrumb = Assets.Crumb("Engine Rev", 2);
		t.showCrumb = Assets.Crumb("Show", .3f);
		t.clickCrumb = Assets.Crumb("Click", .2f);
		t.wooshCrumb = Assets.Crumb("Woosh", 1);
		t.hornCrumb = Assets.Crumb("Horn", 1);
		t.backCrumb = Assets.Crumb("Back", .3f);

		// The UI camera looks up +Z from far below the world; UI things sit 10 in front of it (the screen spans x -8.66..8.66, y -5.77..5.77).
		GameObject uiCamera = new GameObject("UI Camera");
		uiCamera.tag = "UICamera";
		uiCamera.layer = Assets.UILayer;
		uiCamera.transform.position = new Vector3(0, -1000, 0);
		uiCamera.AddComponent<Camera>().cullingMask = 1 << Assets.UILayer;

		// The Twitter and Mute buttons have their renderers turned off, but their box colliders
		// stay.
		Button<TwitterButtonUI>("Twitter Button", -7.5f, -4.8f, title).renderer.enabled = false;
		Button<FacebookButtonUI>("Facebook Button", -6, -4.8f, title);
		Button<MuteButtonUI>("Mute Button", -4.5f, -4.8f, title).renderer.enabled = false;
		// PocketChange gets no target, while the other title buttons all target the Title Manager
		// object.
		Button<PocketChangeButtonUI>("PocketChange Button", -3, -4.8f, null);
		Button<FullscreenButtonUI>("Fullscreen Button", 7.5f, -4.8f, title);
		GasCapsUI gasCaps = Button<GasCapsUI>("Gas Caps", 7.5f, 4.8f, title);
		gasCaps.message = "BoostPressed";
		// The count is a child at local x -1.5, so it sits just left of the icon, and it takes the
		// UI layer from its parent.
		gasCaps.countText = Text(gasCaps.transform, "Count", -1.5f, 0);
		gasCaps.shimmer = gasCaps.gameObject.AddComponent<Shimmer>();

		WaitingForOpponentUI waiting = UI(null, "Waiting For Opponent", 0, 0).AddComponent<WaitingForOpponentUI>();
		waiting.background = waiting.gameObject.AddComponent<Renderer>();
		waiting.text = Text(waiting.transform, "Text", 0, 0);
		waiting.text.text = "Waiting for opponent...";

		GameObject customize = UI(null, "Customize Screen", 0, 0);
		customize.AddComponent<UIScreen>();
		Customize(customize, managers);
	}

	static void Customize(GameObject go, GameObject managers)
	{
		CustomizeScreen c = go.AddComponent<CustomizeScreen>();
		Transform root = go.transform;

		// The icons sit at local x 0, 2 and 4 under a row at (-2, 2), which puts them at screen x
		// -2, 0 and 2. Every icon sends the same IconPressed message to the customize screen.
		GameObject riders = UI(root, "Rider Icons", -2, 2);
		c.playerIconTransforms = new Transform[3];
		for (int i = 0; i < c.playerIconTransforms.Length; i++)
			c.playerIconTransforms[i] = Button<UIButton>("Rider Icon " + (i + 1), i * 2, 0, go, riders.transform, "IconPressed").transform;
		GameObject tanks = UI(root, "Boost Icons", -1, 2);
		c.boostIconTransforms = new Transform[2];
		for (int i = 0; i < c.boostIconTransforms.Length; i++)
			c.boostIconTransforms[i] = Button<UIButton>("Boost Icon " + (i + 1), i * 2, 0, go, tanks.transform, "IconPressed").transform;
		c.boostIconTransforms[0].gameObject.AddComponent<TextMesh>().text = "10 Tanks";
		c.boostIconTransforms[1].gameObject.AddComponent<TextMesh>().text = "100 Tanks";

		GameObject check = UI(root, "Checkmark", .6f, .6f);
		check.AddComponent<Renderer>();
		check.AddComponent<TextMesh>().text = "checked";
		// UI objects sit at z 10, in front of a camera at z 0 that looks up +Z. Pulling the
		// checkmark 0.1 toward the camera puts it in front of anything at the same x and y.
		check.transform.localPosition += new Vector3(0, 0, -.1f);
		c.checkmarkTransform = check.transform;

		c.groupText = Text(root, "Group", 0, 4);
		// The type arrows flank the group title at the top, at x ±7.5 and y 4. Their messages are
		// left null.
		Button<UIButton>("Previous Type", -7.5f, 4, go, root);
		Button<UIButton>("Next Type", 7.5f, 4, go, root);
		c.unlockNowButton = Button<UIButton>("Unlock", 0, -2, go, root);
		c.unlockCostTransform = UI(root, "Unlock Cost", 0, -3).transform;
		Text(c.unlockCostTransform, "Cost Label", -1.5f, 0).text = "Cost:";
		c.unlockCostText = Text(c.unlockCostTransform, "Cost", 0, 0);
		Button<UIButton>("Customize Bike", -4, -4.5f, go, root);
		Button<UIButton>("Customize Biker", 4, -4.5f, go, root);

		Text(root, "Gas Caps Label", 4, 3.5f).text = "Gas Caps:";
		c.gasCapsText = Text(root, "Gas Caps", 6, 3.5f);
		Text(root, "Boost Tanks Label", 4, 2.8f).text = "Boost Tanks:";
		c.boostTanksText = Text(root, "Boost Tanks", 6, 2.8f);
		// The tank icon sits just right of the tank count, at x 7 against the count's 6.
		c.boostsCountUITransform = UI(root, "Boost Tank Icon", 7, 2.8f).transform;
		c.boostsCountUITransform.gameObject.AddComponent<Renderer>();

		c.noIconTexture = Assets.Texture("No Icon");
		c.clickCrumb = Assets.Crumb("Click", .2f);
		c.unlockCrumb = Assets.Crumb("Unlock", 1);
		c.buyCrumb = Assets.Crumb("Buy", 1);
		c.unlockEffectPrefab = Host.Prefab(new GameObject("Unlock Effect"));
		Assets.AddPackManager(managers, go);
	}

	static Transform Place(string name, Vector3 position, Quaternion rotation)
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		go.transform.rotation = rotation;
		return go.transform;
	}

	/// <summary>
	/// Each stretch gets a material of its own rather than a shared one.
	/// </summary>
	static Highway Highway(string name, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		go.transform.rotation = Quaternion.Euler(0, 180, 0);
		go.AddComponent<Renderer>().sharedMaterial = new Material();
		Highway highway = go.AddComponent<Highway>();
		highway.end = Child(go.transform, "End", new Vector3(0, 0, -100)).transform;
		return highway;
	}

	// A menu word, in front of the main view, one line per row.
	static MenuText Word(string word, ButtonType type, int row)
	{
		GameObject go = new GameObject(word);
		go.layer = MenuLayer;
		go.transform.position = new Vector3(5, 6 - row, 0);
		go.AddComponent<Renderer>();
		// Rows are 1 apart and each box is 0.8 high, so a 0.2 gap separates neighbouring words.
		go.AddComponent<BoxCollider>().size = new Vector3(4, .8f, .2f);
		go.AddComponent<TextMesh>().text = word;
		MenuText menuText = go.AddComponent<MenuText>();
		menuText.buttonType = type;
		return menuText;
	}

	static GameObject Child(Transform parent, string name, Vector3 position)
	{
		GameObject go = new GameObject(name);
		// The layer is copied from the parent. Children of a UI object are therefore on the UI
		// layer too, while the camera under the rig stays on the rig's layer.
		go.layer = parent.gameObject.layer;
		go.transform.parent = parent;
		go.transform.localPosition = position;
		return go;
	}

	// A UI object at x, y on the UI camera's screen (under a UI parent: at x, y from it).
	static GameObject UI(Transform parent, string name, float x, float y)
	{
		// Under a parent, x and y are local and z is 0, so a child keeps its parent's depth.
		if (parent != null)
			return Child(parent, name, new Vector3(x, y, 0));
		GameObject go = new GameObject(name);
		go.layer = Assets.UILayer;
		// Root UI objects are offset by the camera's -1000 in y and placed 10 in front of it, so
		// (0, 0) is the screen's middle. For example, the gas caps at (7.5, 4.8) land at (7.5,
		// -995.2, 10), near the top right corner.
		go.transform.position = new Vector3(x, y - 1000, 10);
		return go;
	}

	static TextMesh Text(Transform parent, string name, float x, float y)
	{
		GameObject go = UI(parent, name, x, y);
		go.AddComponent<Renderer>();
		return go.AddComponent<TextMesh>();
	}

	// A button that sends its name without spaces + "Pressed" (or the message given) to the target (null: itself).
	static T Button<T>(string name, float x, float y, GameObject target, Transform parent = null, string message = null) where T : UIButton
	{
		GameObject go = UI(parent, name, x, y);
		go.AddComponent<Renderer>();
		// The 1.2 x 1.2 box is what a click on the button has to hit.
		go.AddComponent<BoxCollider>().size = new Vector3(1.2f, 1.2f, .2f);
		T button = go.AddComponent<T>();
		button.target = target;
		// The message stays null unless one is passed. Only the icons pass one, and the gas caps
		// set theirs afterwards.
		button.message = message;
		return button;
	}
}
