// The Game scene: the managers of the ride, the main camera on its rig and the UI camera, the player's start, the HUD prefabs
// GameManager instantiates, the end screen, the pause screen and the two-player texts. The road and the traffic are in Traffic.cs.
// The UI camera looks up +Z from far below the world; UI things (layer 5, which only it sees) sit 10 in front of it: the screen
// spans x -8.66..8.66, y -5.77..5.77 there.
using UnityEngine;

/// <summary>
/// Builds every object of the Game scene on each call, while the HUD, bill, two-player and blood
/// prefabs are kept in static fields and made once for all builds.
/// </summary>
public static class GameScene
{
	const int UILayer = Assets.UILayer;

	/// <summary>
	/// Filled by Prefabs and kept across scene builds, so later builds reuse the same prefabs.
	/// </summary>
	static ScoreUI scoreUI;
	static Speedometer speedometer;
	static BoostsUI boosts;
	static FloatingText billText;
	static GameObject multiplayerEnd, blood;

	public static void Build()
	{
		// Prefabs sets all six prefab fields together, so checking scoreUI alone covers them all.
		// It must run before the blood lookup further down.
		if (scoreUI == null)
			Prefabs();

		GameObject managers = new GameObject("Managers");
		BootScenes.Fade(managers);
		Assets.AddCharacterManager(managers);
		Assets.AddVOManager(managers);
		Assets.AddMusicManager(managers);
		Assets.AddLeaderboardManager(managers);
		Assets.AddLocalHighScoreManager(managers);
		managers.AddComponent<BoostManager>();
		managers.AddComponent<ChartBoostManagerx>();
		managers.AddComponent<BlackBars>().whiteTexture = Assets.Texture("White");
		MotorcycleManager bikes = managers.AddComponent<MotorcycleManager>();
		bikes.boostStartClip = Assets.Clip("Boost Start", .5f);
		bikes.boostClip = Assets.Clip("Boost", 1);
		bikes.boostEndClip = Assets.Clip("Boost End", .5f);
		bikes.carHitCrumbs = new AudioCrumb[] { Assets.Crumb("Car Crash"), Assets.Crumb("Car Crunch") };
		bikes.constructionHitCrumbs = new AudioCrumb[] { Assets.Crumb("Construction Crash") };
		Assets.AddRagdollManager(managers);
		BloodManager bloodManager = managers.AddComponent<BloodManager>();
		// Reads the blood prefab from Prefabs, which is why Prefabs runs first.
		bloodManager.bloodPrefab = blood.GetComponent<BloodSplat>();
		bloodManager.bloodParentTransform = new GameObject("Blood").transform;

		GameObject highwayObject = new GameObject("Highway Manager");
		HighwayManager highway = highwayObject.AddComponent<HighwayManager>();
		highway.vehiclesTransform = new GameObject("Vehicles").transform;
		highway.hazardTransform = new GameObject("Hazards").transform;
		highway.roadBlocksTransform = new GameObject("Road Blocks").transform;
		highway.backgroundTransform = new GameObject("Background").transform;
		// Runs only after the four parent transforms above are set on the highway.
		Traffic.Give(highway);

		// The main camera hangs from the rig GameCamera moves; it sees all but the UI.
		GameObject rig = new GameObject("Camera Rig");
		// The camera sits at the rig's origin, so the view starts at (0, 2, -10), behind and above
		// the player start.
		rig.transform.position = new Vector3(0, 2, -10);
		// Child copies the rig's default layer, so the camera object stays off the UI layer.
		GameObject cameraObject = Child(rig.transform, "Main Camera", Vector3.zero);
		cameraObject.tag = "MainCamera";
		Camera camera = cameraObject.AddComponent<Camera>();
		// Every layer bit except bit 5 is set, so the main camera never draws UI objects.
		camera.cullingMask = ~(1 << UILayer);
		cameraObject.AddComponent<CameraSway>();
		cameraObject.AddComponent<CameraShake>();
		// GameCamera moves the rig it is given, not its own transform; CameraSway and CameraShake
		// are on the child.
		cameraObject.AddComponent<GameCamera>().cameraTransform = rig.transform;

		GameObject ui = new GameObject("UI Camera");
		ui.tag = "UICamera";
		ui.layer = UILayer;
		// Placed 1000 below the world, matching the -1000 that UI() adds, so a UI object at screen
		// (x, y) sits at (x, y - 1000, 10) in front of this camera.
		ui.transform.position = new Vector3(0, -1000, 0);
		// The exact opposite of the main camera's mask: this camera draws layer 5 only.
		ui.AddComponent<Camera>().cullingMask = 1 << UILayer;

		GameObject shots = new GameObject("Screenshot Manager");
		ScreenshotManager screenshots = shots.AddComponent<ScreenshotManager>();
		screenshots.screenshotCamera = camera;
		// Uses the same mask as the main camera, so screenshots leave the UI out.
		screenshots.cullingMask = ~(1 << UILayer);

		GameObject manager = new GameObject("Game Manager");
		manager.AddComponent<AudioSource>();
		GameManager game = manager.AddComponent<GameManager>();
		game.mainSkin = new GUISkin();
		// The bike's front is its -Z: turned around, it rides up the highway, between the two lanes.
		game.playerStartTransform = new GameObject("Player Start").transform;
		// Turned 180 degrees about Y, the bike's -Z front faces +Z.
		game.playerStartTransform.position = new Vector3(0, Traffic.RoadY, 0);
		game.playerStartTransform.rotation = Quaternion.Euler(0, 180, 0);
		game.scoreUIPrefab = scoreUI;
		game.speedometerUIPrefab = speedometer;
		game.boostsUIPrefab = boosts;
		game.endGameFloatingTextPrefab = billText;
		game.endGameMultiplayerPrefab = multiplayerEnd;
		// Both end clips are 30 seconds long.
		game.endGameHospitalClip = Assets.Clip("Hospital", 30);
		game.endGamePoliceStationClip = Assets.Clip("Police Station", 30);
		game.scoreCrumb = Assets.Crumb("Score", .5f);
		game.perfectScoreCrumb = Assets.Crumb("Perfect Score", .5f);
		game.medicalBillCrumb = Assets.Crumb("Medical Bill", 1);
		game.medicalBillItemCrumb = Assets.Crumb("Medical Bill Item", .3f);
		game.clickCrumb = Assets.Crumb("Click", .2f);
		game.wooshCrumb = Assets.Crumb("Woosh", 1);
		// Each ambient object carries its own looping 10-second source (see Sound).
		game.highwayAmbientObj = Sound("Highway Ambient");
		game.windAudioObj = Sound("Wind");
		game.slowMoAudioObj = Sound("Slow Mo");

		// At depth 2 the vignette sits at z 12, behind the UI at z 10.
		GameObject vignette = UI(null, "Vignette", 0, 0, 2);
		vignette.AddComponent<Renderer>();
		vignette.AddComponent<Vignette>();

		// At y 4.8 the clock is near the top edge of the 5.77 half-height.
		ClockUI clock = Text(null, "Clock", 0, 4.8f, "2:00").gameObject.AddComponent<ClockUI>();
		clock.textMesh = clock.GetComponent<TextMesh>();
		OpponentDistanceUI distance = Text(null, "Opponent Distance", 0, 3.8f, "").gameObject.AddComponent<OpponentDistanceUI>();
		distance.textMesh = distance.GetComponent<TextMesh>();
		MultiplayerTutorial tutorial = UI(null, "Multiplayer Tutorial", 0, 0).AddComponent<MultiplayerTutorial>();
		// The text hangs 2 above the tutorial root, which is at screen centre.
		tutorial.textMesh = Text(tutorial.transform, "Text", 0, 2, "");
		tutorial.textTransform = tutorial.textMesh.transform;

		// The first ride of a session (and the pause screen's Tutorial) shows how to play.
		string[] tips = { "Tilt to steer", "Touch the right side to boost", "Touch the left side to taunt" };
		for (int i = 0; i < tips.Length; i++) {
			TextMesh tip = Text(null, "Tutorial " + (i + 1), 0, 1.5f, tips[i]);
			Tutorial t = tip.gameObject.AddComponent<Tutorial>();
			// The tips appear in turn: after 3, 6 and 9 seconds.
			t.afterSeconds = 3 + 3 * i;
			t.playAnimation = "tutorial";
			// The 2.5-second clip's name matches playAnimation.
			tip.gameObject.AddComponent<Animation>().AddClip("tutorial", 2.5f);
		}

		// Both screens target the Game Manager object. EndScreen also reads its GameManager, which
		// was added above.
		Pause(manager);
		EndScreen(manager, shots);
	}

	static void Pause(GameObject game)
	{
		// At depth -1 the pause screen sits at z 9, in front of the rest of the UI.
		GameObject root = UI(null, "Pause Screen", 0, 0, -1);
		PauseScreen pause = root.AddComponent<PauseScreen>();
		Text(root.transform, "Paused", 0, 3, "Paused");
		pause.gasCapCount = Text(root.transform, "Gas Caps", 0, 2.2f, "");
		GameObject buttons = UI(root.transform, "Buttons", 0, 0);
		pause.buttonsTransform = buttons.transform;
		// Three buttons stacked 1.5 apart, at y 1, -0.5 and -2.
		Button(buttons.transform, "Resume Button", 0, 1, "Resume", game);
		Button(buttons.transform, "Camera Button", 0, -.5f, "Camera", game);
		Button(buttons.transform, "Tutorial Button", 0, -2, "Tutorial", game);
	}

	// The end screen: the close calls and gas caps, the photo (tap to enlarge, then save), the local scores or the road stats
	// (the newest score's name can be tapped and typed), Menu and Ride Again.
	static void EndScreen(GameObject game, GameObject screenshots)
	{
		GameObject root = UI(null, "End Game Screen", 0, 0);
		EndGameScreen end = root.AddComponent<EndGameScreen>();
		// At depth 1 the background sits behind the end screen's texts and buttons.
		end.background = UI(root.transform, "Background", 0, 0, 1);
		end.background.AddComponent<Renderer>().sharedMaterial = new Material();
		end.playerIconRenderer = UI(root.transform, "Player Icon", -7, 3.5f).AddComponent<Renderer>();
		end.scoreTextMesh = Text(root.transform, "Close Calls", -4, 4, "");
		Text(root.transform, "Gas Caps Label", -5, 3, "Gas Caps Earned");
		end.gasCapsText = Text(root.transform, "Gas Caps", -2, 3, "");
		Button(root.transform, "Ride Again Button", 6.5f, -3.3f, "Ride Again", game);
		Button(root.transform, "Menu Button", 6.5f, -4.6f, "Menu", game);
		// A two-player end shows only these and the two buttons (the screen hides them when a ride starts).
		GameManager manager = game.GetComponent<GameManager>();
		manager.multiplayerEndText = Text(root.transform, "MP End Text", 0, 3.5f, "");
		manager.multiplayerEndSubText = Text(root.transform, "MP End Sub Text", 0, 2.5f, "");
		Text(root.transform, "MP Opponent Left", 0, 1, "Your opponent left");
		Text(root.transform, "MP Waiting", 0, 1, "Waiting for your opponent...");

		GameObject photo = UI(root.transform, "Screenshot", -4, -1);
		end.screenshotRenderer = photo.AddComponent<Renderer>();
		end.screenshotRenderer.sharedMaterial = new Material();
		// The 1.6 by 1.1 collider lets a tap's raycast land on the photo.
		photo.AddComponent<BoxCollider>().size = new Vector3(1.6f, 1.1f, .1f);
		photo.AddComponent<UIButton>();
		photo.AddComponent<Jitter>();
		ScreenshotButton shot = photo.AddComponent<ScreenshotButton>();
		shot.noteTextMesh = Text(photo.transform, "Note", 0, -.4f, "");
		// The shadow is offset 0.1 right, 0.1 down and 0.1 behind the photo.
		shot.shadowTransform = UI(photo.transform, "Shadow", .1f, -.1f, .1f).transform;
		// At depth -2 the enlarged photo sits in front of the other end-screen objects.
		shot.enlargeTransform = UI(root.transform, "Photo Enlarged", 0, .3f, -2).transform;
		shot.viewCrumb = Assets.Crumb("View Photo", .3f);
		// Beside the enlarged photo (UIButton hears a press over any button under it, not just the nearest).
		Button(root.transform, "Save Photo Button", 0, -3.2f, "Save Photo", screenshots, -3);
		Button(root.transform, "Tweet Photo Button", 3, -3.2f, "Tweet Photo", screenshots, -3);
		// The message is overridden, so X sends ScreenshotPressed to the photo itself.
		Button(root.transform, "Escape Button", -4.8f, 3.3f, "X", photo, -3).message = "ScreenshotPressed";

		GameObject board = UI(root.transform, "Scoreboard", 3.5f, 0);
		Scoreboard scoreboard = board.AddComponent<Scoreboard>();
		// The board shows these two board names, the same names the leaderboard manager registers.
		scoreboard.leaderboardNames = new string[] { "CLOSE_CALLS", "CLOSE_CALLS_FUGITIVE" };
		scoreboard.titleText = Text(board.transform, "Title", 0, 4.5f, "");
		Button(board.transform, "Previous Type", -2.8f, 4.5f, "<", board);
		Button(board.transform, "Next Type", 2.8f, 4.5f, ">", board);
		scoreboard.scoreEntries = new Score[3];
		// Three rows, one unit apart: y 3.3, 2.3 and 1.3.
		for (int i = 0; i < 3; i++) {
			Score entry = new Score();
			float y = 3.3f - i;
			entry.icon = UI(board.transform, "Icon " + (i + 1), -2.8f, y).AddComponent<Renderer>();
			entry.playerName = Text(board.transform, "Name " + (i + 1), -.5f, y, "");
			// A 3 by 0.8 collider makes each name tappable; the edit then goes to the board as
			// ScoreNameEdited.
			entry.playerName.gameObject.AddComponent<BoxCollider>().size = new Vector3(3, .8f, .1f);
			entry.editableText = entry.playerName.gameObject.AddComponent<UIEditableText>();
			entry.editableText.target = board;
			entry.editableText.message = "ScoreNameEdited";
			entry.score = Text(board.transform, "Score " + (i + 1), 2.5f, y, "");
			scoreboard.scoreEntries[i] = entry;
		}
		string[] stats = { "Distance Traveled", "Accidents" };
		scoreboard.stats = new Stat[stats.Length];
		// The stat rows take the heights of the first two score rows, 3.3 and 2.3.
		for (int i = 0; i < stats.Length; i++) {
			Stat stat = new Stat();
			stat.label = Text(board.transform, stats[i] + " Label", -1, 3.3f - i, stats[i]);
			stat.score = Text(board.transform, stats[i], 2.5f, 3.3f - i, "0");
			scoreboard.stats[i] = stat;
		}
		// Loading and Sign In share the spot (0, 2) on the board.
		scoreboard.loadingRenderer = UI(board.transform, "Loading", 0, 2).AddComponent<Renderer>();
		scoreboard.signInToGameCenterRenderer = UI(board.transform, "Sign In", 0, 2).AddComponent<Renderer>();
		scoreboard.friendIcon = Assets.Texture("Friend");
		scoreboard.playerColor = Color.green;
		scoreboard.clickCrumb = Assets.Crumb("Click", .2f);
	}

	// The prefabs GameManager instantiates, made once: the HUD (parented to the UI camera as they come), the bill's floating
	// text, the stage of a two-player end, and blood.
	static void Prefabs()
	{
		// The HUD corners: score at top left, speedometer at bottom right, boosts at bottom left,
		// inside the ±8.66 by ±5.77 screen.
		scoreUI = UI(null, "Score UI", -6.5f, 4.6f).AddComponent<ScoreUI>();
		scoreUI.background = UI(scoreUI.transform, "Background", 0, 0, .1f);
		scoreUI.background.AddComponent<Renderer>();
		scoreUI.spinningText = UI(scoreUI.transform, "Ring", 0, 0).transform;
		scoreUI.spinningText.gameObject.AddComponent<Renderer>();
		scoreUI.scoreText = Text(scoreUI.transform, "Score", 0, 0, "0");
		scoreUI.singleplayerColor = Color.white;
		scoreUI.multiplayerMainColor = Color.green;
		scoreUI.multiplayerAltColor = Color.red;
		scoreUI.multiplayerTexs = new Texture2D[] { Assets.Texture("You"), Assets.Texture("Opponent") };
		Host.Prefab(scoreUI);

		speedometer = UI(null, "Speedometer", 6.5f, -4.3f).AddComponent<Speedometer>();
		speedometer.background = UI(speedometer.transform, "Background", 0, 0, .1f);
		speedometer.background.AddComponent<Renderer>();
		speedometer.needleTransform = UI(speedometer.transform, "Needle", 0, 0).transform;
		speedometer.needleTransform.gameObject.AddComponent<Renderer>();
		speedometer.speedText = Text(speedometer.transform, "Speed", 0, 0, "55");
		Host.Prefab(speedometer);

		boosts = UI(null, "Boosts", -6.5f, -4.3f).AddComponent<BoostsUI>();
		boosts.background = UI(boosts.transform, "Background", 0, 0, .1f);
		boosts.background.AddComponent<Renderer>();
		boosts.straps = UI(boosts.transform, "Straps", 0, 0);
		boosts.straps.AddComponent<Renderer>();
		boosts.boostBar = UI(boosts.transform, "Bar", 0, -.6f);
		boosts.boostBar.AddComponent<Renderer>();
		boosts.tank = UI(boosts.transform, "Tank", -1, 0);
		boosts.tank.AddComponent<Renderer>();
		// The tank starts with its Jitter off.
		boosts.tank.AddComponent<Jitter>().enabled = false;
		boosts.xText = Text(boosts.transform, "X", .3f, 0, "x");
		boosts.boostText = Text(boosts.transform, "Count", .8f, 0, "");
		Host.Prefab(boosts);

		GameObject text = new GameObject("Bill Text");
		billText = text.AddComponent<FloatingText>();
		billText.textMesh = text.AddComponent<TextMesh>();
		text.AddComponent<Renderer>();
		billText.originalColor = Color.white;
		billText.fadeStart = 2;
		Host.Prefab(billText);

		multiplayerEnd = new GameObject("End Game Multiplayer");
		// The two-player stage is placed 100 behind the world origin.
		multiplayerEnd.transform.position = new Vector3(0, 0, -100);
		// The view point is 1.5 up and 6 back, tilted 5 degrees down toward the bike.
		Child(multiplayerEnd.transform, "Camera View", new Vector3(0, 1.5f, -6)).transform.localRotation = Quaternion.Euler(5, 0, 0);
		// The bike mount is turned 140 degrees about Y.
		Child(multiplayerEnd.transform, "Motorcycle Transform", Vector3.zero).transform.localRotation = Quaternion.Euler(0, 140, 0);
		Host.Prefab(multiplayerEnd);

		blood = new GameObject("Blood Splat");
		blood.AddComponent<Renderer>();
		blood.AddComponent<BloodSplat>();
		Host.Prefab(blood);
	}

	/// <summary>
	/// Copying the parent's layer keeps children of UI objects on layer 5, so the UI camera draws
	/// them.
	/// </summary>
	static GameObject Child(Transform parent, string name, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.layer = parent.gameObject.layer;
		go.transform.parent = parent;
		go.transform.localPosition = position;
		return go;
	}

	// A UI object at x, y on the UI camera's screen, depth nearer (-) or farther (+) than the rest (under a UI parent: from it).
	static GameObject UI(Transform parent, string name, float x, float y, float depth = 0)
	{
		// Under a parent, x, y and depth are local, so the -1000 offset is not added a second
		// time.
		if (parent != null)
			return Child(parent, name, new Vector3(x, y, depth));
		GameObject go = new GameObject(name);
		go.layer = UILayer;
		// For example, UI(null, "Clock", 0, 4.8f) lands at (0, -995.2, 10).
		go.transform.position = new Vector3(x, y - 1000, 10 + depth);
		return go;
	}

	static TextMesh Text(Transform parent, string name, float x, float y, string text)
	{
		GameObject go = UI(parent, name, x, y);
		go.AddComponent<Renderer>();
		TextMesh mesh = go.AddComponent<TextMesh>();
		mesh.text = text;
		return mesh;
	}

	// A button with its label that sends its name without spaces + "Pressed" to the target.
	static UIButton Button(Transform parent, string name, float x, float y, string label, GameObject target, float depth = 0)
	{
		GameObject go = UI(parent, name, x, y, depth);
		go.AddComponent<Renderer>();
		go.AddComponent<TextMesh>().text = label;
		// The 2.6 by 0.9 collider is what a tap's raycast hits.
		go.AddComponent<BoxCollider>().size = new Vector3(2.6f, .9f, .1f);
		UIButton button = go.AddComponent<UIButton>();
		button.target = target;
		return button;
	}

	static GameObject Sound(string name)
	{
		GameObject go = new GameObject(name);
		AudioSource source = go.AddComponent<AudioSource>();
		// Each sound gets a looping 10-second clip named after its object.
		source.clip = Assets.Clip(name, 10);
		source.loop = true;
		return go;
	}
}
