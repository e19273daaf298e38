/*
 * Runs the title screen. On start it places the camera, spawns the selected rider as a display
 * bike and plays an intro pan that any press can skip. It then reveals the main menu one button at
 * a time. A polling coroutine raycasts presses onto menu buttons and passes each release to
 * DoButtonAction. That method switches between the main menu, the game-type list, the store and
 * the leaderboard, or starts a run through NewGameHelper, which drives the bike away and loads the
 * Game scene. The flags customizing, selectingGameType and shouldShowBackButton are shared by the
 * coroutines, LateUpdate and OnGUI's back button, and coroutines are started and stopped by name
 * so a newer transition can cancel an older one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TitleManager : SingletonScript<TitleManager>
{
	public GUISkin mainSkin;

	public Transform cameraTransform;
	public CameraSway cameraSway;

	public Transform startTransform;
	public Transform mainTransform;
	public Transform mainTransformAlt;
	public Transform customizeTransform;

	/// <summary>
	/// Replaced by each SpawnCharacter call. LateUpdate reads it every frame, so Start spawns the
	/// bike before its first yield.
	/// </summary>
	AnimatedMotorcycle _animatedMotorcycle;
	public AnimatedMotorcycle AnimatedMotorcycle { get { return _animatedMotorcycle; } }
	public Transform motorcycleTransform;

	public TitleTruck titleTruck;
	public Highway highway;
	public Highway highwayAlt;

	public Texture2D whiteTexture;

	public Renderer[] darkenRenderers;

	public bool SelectingGameType { get { return selectingGameType; } }

	public MenuText[] mainMenuButtons;
	public MenuText[] gameMenuButtons;

	public AudioCrumb engineRevCrumb;
	public AudioCrumb showCrumb;
	public AudioCrumb clickCrumb;
	public AudioCrumb wooshCrumb;
	public AudioCrumb hornCrumb;
	public AudioCrumb backCrumb;

	bool customizing;
	bool selectingGameType;

	bool shouldShowBackButton;
	/// <summary>
	/// Update adds to it every frame. It is reset to zero whenever the back button becomes wanted,
	/// and OnGUI uses it to slide the button in.
	/// </summary>
	float timeSinceBackButtonVisible;

	bool playingIntroAnimation;

	void Awake ()
	{
	}

	/// <summary>
	/// A nonzero "ForceMultiplayer" pref skips the fade and intro and goes straight to the
	/// waiting-for-opponent state. The pref is cleared at the end, so it affects only one load of
	/// this scene.
	/// </summary>
	IEnumerator Start ()
	{
		// Restores normal time so the WaitForSeconds delays in this class last real seconds even
		// if timeScale was changed earlier.
		Time.timeScale = 1.0f;

		// Fade level starts at 1 here and is set to 0 in the multiplayer branch; in the other
		// branch FadeFromBlack later reveals the scene.
		SingletonScript<FadeManager>.i.Set(1.0f);
		Camera.main.fov = 50.0f;

		Resources.UnloadUnusedAssets();

		cameraTransform.position = startTransform.position;
		cameraTransform.rotation = startTransform.rotation;

		SpawnCharacter(SingletonScript<CharacterManager>.i.SelectedCharacterID);

		wooshCrumb.Play();

		highway.RemoveSigns();
		highwayAlt.RemoveSigns();
		highway.RemoveColliders();
		highwayAlt.RemoveColliders();

		// Joins the second road piece to the end of the first, so both form one road before Update
		// starts moving them.
		highwayAlt.transform.position = highway.end.position;

		if (!SingletonScript<MusicManager>.i.Muted) SingletonScript<MusicManager>.i.PlayTitleMusic();
		else MuteButtonUI.i.Toggle();
		
		StartCoroutine("HonkHornHelper");
		StartCoroutine("HandleInput");

		yield return null;

		// Nulls are dropped here, so every later loop over the button arrays can call Hide/Show
		// without checks.
		List<MenuText> mainMenuButtonsList = new List<MenuText>(mainMenuButtons);
		mainMenuButtonsList.RemoveAll(a => a == null);
		mainMenuButtons = mainMenuButtonsList.ToArray();

		List<MenuText> gameMenuButtonsList = new List<MenuText>(gameMenuButtons);
		gameMenuButtonsList.RemoveAll(a => a == null);
		gameMenuButtons = gameMenuButtonsList.ToArray();

		if (PlayerPrefs.GetInt("ForceMultiplayer") == 0)
		{
			yield return SingletonScript<FadeManager>.i.FadeFromBlack();

			StartCoroutine("IntroAnimation");

			// Waits until IntroAnimation clears the flag. A press stops it early and also clears
			// CameraUtilities' panning and zooming flags, so the wait on panning below does not
			// hang.
			while (playingIntroAnimation) {
				if (Inputx.InputDown()) {
					StopCoroutine("IntroAnimation");
					CameraUtilities.panning = false;
					CameraUtilities.zooming = false;
					playingIntroAnimation = false;
				}
				yield return null;
			}
		}
		else
		{
			SingletonScript<FadeManager>.i.Set(0.0f);
		}

		// Snaps to the menu pose whether the intro finished or was skipped.
		cameraTransform.position = mainTransform.position;
		cameraTransform.rotation = mainTransform.rotation;
		Camera.main.fieldOfView = CameraUtilities.defaultFOV;

		engineRevCrumb.Play();

		while (CameraUtilities.panning) yield return null;

		yield return null;

		// A delay of 0 shows the menu at once instead of after the default 2 s.
		if (PlayerPrefs.GetInt("ForceMultiplayer") == 0)
			ResetMenu(0.0f);
		else
			PrepareForMultiplayer();

		StartCoroutine("TrickHelper");

		cameraSway.swayLength = 2.0f;
		cameraSway.Begin();

		PlayerPrefs.SetInt("ForceMultiplayer", 0);
	}

	/// <summary>
	/// Sets the flag before its first wait so Start's loop sees it. It returns after 3 s (2 s hold
	/// plus 1 s), and the rest of the 3.8 s pan is covered by Start's wait on
	/// CameraUtilities.panning.
	/// </summary>
	IEnumerator IntroAnimation ()
	{
		playingIntroAnimation = true;

		yield return new WaitForSeconds(2.0f);

		CameraUtilities.PanCamera(startTransform, mainTransform, 3.8f, false);
		CameraUtilities.ZoomCamera(50.0f, CameraUtilities.defaultFOV, 3.8f);

		yield return new WaitForSeconds(1.0f);

		playingIntroAnimation = false;
	}

	/// <summary>
	/// Stops any running reveal before starting a new one, so two reveals never interleave their
	/// Show calls.
	/// </summary>
	public void ResetMenu (float startDelay = 2.0f)
	{
		WaitingForOpponentUI.i.Hide();

		if (MultiplayerManager.Exists()) MultiplayerManager.i.connected = false;

		StopCoroutine("ResetMenuHelper");

		StartCoroutine("ResetMenuHelper", startDelay);
	}

	IEnumerator ResetMenuHelper (float startDelay = 2.0f)
	{
		// The camera is snapped only when no pan is running, so an active pan is not overwritten.
		if (!CameraUtilities.panning) {
			cameraTransform.position = mainTransform.position;
			cameraTransform.rotation = mainTransform.rotation;
		}

		StopCoroutine("ShowStoreHelper");
		SingletonScript<CharacterManager>.i.ClearUnusedCache();
		customizing = false;
		selectingGameType = false;
		shouldShowBackButton = false;

		yield return new WaitForSeconds(startDelay);

		//Show the main buttons
		for (int i = 0; i < mainMenuButtons.Length; i++)
			mainMenuButtons[i].Hide();
		// Everything is hidden first so the buttons animate in order. With 3 main buttons, the
		// side buttons appear startDelay + 3 × 0.25 + 0.12 = startDelay + 0.87 s after the call.
		for (int i = 0; i < gameMenuButtons.Length; i++)
			gameMenuButtons[i].Hide();

		for (int i = 0; i < mainMenuButtons.Length; i++) {
			mainMenuButtons[i].Show();
			yield return new WaitForSeconds(0.25f);
		}

		yield return new WaitForSeconds(0.12f);

		TwitterButtonUI.i.Show();
		FacebookButtonUI.i.Show();
		MuteButtonUI.i.Show();
		PocketChangeButtonUI.i.Show();
		GasCapsUI.i.Show();
	}

	/// <summary>
	/// Loops for the life of the object. Each cycle waits for a press, then raycasts the pointer
	/// every frame while it is held. The button under the pointer gets InputDown, and the previous
	/// one gets InputUp when the pointer leaves it or moves to another button. On release the last
	/// button fires its action, unless a camera pan is running; in that case it is only released.
	/// </summary>
	IEnumerator HandleInput ()
	{
		for (;;) {
			MenuText prevMenuText = null;

			while (!Inputx.InputDown()) yield return null;

			while (Inputx.InputDown()) {
				Ray touchRay = Camera.main.ScreenPointToRay(Inputx.InputPosition());
				// Only bit 29 is set, so only colliders on layer 29 can be hit.
				int buttonLayerMask = (1 << 29);
				RaycastHit hitDetails;
				if (Physics.Raycast(touchRay, out hitDetails, Mathf.Infinity, buttonLayerMask)) {
					MenuText newMenuText = hitDetails.collider.gameObject.GetComponent(typeof(MenuText)) as MenuText;

					if (newMenuText != null) {
						// Called on every held frame while the pointer stays on the same button,
						// not just once.
						newMenuText.InputDown();
						if (prevMenuText != null && newMenuText != prevMenuText) {
							prevMenuText.InputUp();
						}
						prevMenuText = newMenuText;
					}
				} else {
					if (prevMenuText != null) {
						prevMenuText.InputUp();
						prevMenuText = null;
					}
				}

				yield return null;
			}

			if (prevMenuText != null && !CameraUtilities.panning) {
				clickCrumb.Play();
				prevMenuText.InputUp();
				DoButtonAction(prevMenuText.buttonType);
			} else if (prevMenuText != null) {
				prevMenuText.InputUp();
				prevMenuText = null;
			}
		}
	}

	public void DoButtonAction (ButtonType buttonType)
	{
		// Pending reveals and game-type transitions are cancelled first, so an older coroutine
		// cannot undo the new state.
		StopCoroutine("ResetMenuHelper");

		StopCoroutine("HideGameTypesHelper");
		StopCoroutine("ShowGameTypesHelper");

		if (buttonType == ButtonType.NewGame) {
			StartCoroutine("ShowGameTypesHelper");
		} else if (buttonType == ButtonType.Customize) {
			// Returns early because ShowStore hides the main and side buttons itself.
			ShowStore();
			return;
		} else if (buttonType == ButtonType.LocalScores) {
			LeaderboardManager.i.ShowLeaderboard("CLOSE_CALLS");
		} else if (buttonType == ButtonType.Singleplayer) {
			StartSingleplayer((int)GameType.Arcade);
		} else if (buttonType == ButtonType.PoliceOutrun) {
			StartSingleplayer((int)GameType.Fugitive);
		} else if (buttonType == ButtonType.Multiplayer) {
			MultiplayerManager.i.ShowMatchmaker();
		} else if (buttonType == ButtonType.Quit) {
			Application.Quit();
		}

		// The leaderboard keeps the menu visible. Every other action hides the main and side
		// buttons.
		if (buttonType != ButtonType.LocalScores) {
			for (int i = 0; i < mainMenuButtons.Length; i++)
				mainMenuButtons[i].Hide();

			TwitterButtonUI.i.Hide(true);
			FacebookButtonUI.i.Hide(true);
			MuteButtonUI.i.Hide(true);
			GasCapsUI.i.Hide(true);
			PocketChangeButtonUI.i.Hide(true);
		}
	}

	/// <summary>
	/// Every 5–20 s, when not customizing, it plays an idle voice line and a taunt. After 30 s
	/// since load, Random.Range(0, 2) returns 0 or 1, so the funny line is picked half the time.
	/// </summary>
	IEnumerator TrickHelper ()
	{
		for (;;) {
			float time = Random.Range(5.0f, 20.0f);
			yield return new WaitForSeconds(time);

			if (!customizing) {
				if (Time.timeSinceLevelLoad > 30.0f && Random.Range(0, 2) == 0) {
					VOManager.i.Play(VOManager.Type.MenuIdleFunny);
				} else {
					VOManager.i.Play(VOManager.Type.MenuIdle);
				}

				_animatedMotorcycle.Taunt();
			}
		}
	}

	void StartSingleplayer (int gameType)
	{
		// The chosen type is stored in the "GameType" pref for the next scene. The wheelie plays
		// while NewGameHelper moves the bike off.
		PlayerPrefs.SetInt("GameType", gameType);
		VOManager.i.Play(VOManager.Type.MenuLetsRide);
		StartCoroutine(NewGameHelper());
		_animatedMotorcycle.GetComponentInChildren<Animation>().Play("whellie");
	}

	public void PrepareForMultiplayer ()
	{
		// With MultiplayerManager.i.connected set, pressing the back button leaves the match.
		shouldShowBackButton = true;
		timeSinceBackButtonVisible = 0.0f;

		for (int i = 0; i < gameMenuButtons.Length; i++)
			gameMenuButtons[i].Hide();

		WaitingForOpponentUI.i.Show();

		Analytics.PlayMultiplayer();
	}

	/// <summary>
	/// Same launch path as single player with ArcadeMultiplayer, but without the wheelie animation.
	/// </summary>
	void MultiplayerGameStart ()
	{
		WaitingForOpponentUI.i.Hide();

		PlayerPrefs.SetInt("GameType", (int)GameType.ArcadeMultiplayer);
		VOManager.i.Play(VOManager.Type.MenuLetsRide);
		StartCoroutine(NewGameHelper());
	}

	IEnumerator ShowGameTypesHelper ()
	{
		for (int i = 0; i < mainMenuButtons.Length; i++) {
			mainMenuButtons[i].Hide();
			yield return new WaitForSeconds(0.25f);
		}

		for (int i = 0; i < gameMenuButtons.Length; i++) {
			gameMenuButtons[i].Show();
			yield return new WaitForSeconds(0.25f);
		}

		// The flags are set only after the whole list is shown, so the back button appears last.
		selectingGameType = true;
		shouldShowBackButton = true;
		timeSinceBackButtonVisible = 0.0f;
	}

	IEnumerator HideGameTypesHelper ()
	{
		// The flags are cleared first, so the back button vanishes before the buttons swap.
		selectingGameType = false;
		shouldShowBackButton = false;

		for (int i = 0; i < gameMenuButtons.Length; i++) {
			gameMenuButtons[i].Hide();
			yield return new WaitForSeconds(0.25f);
		}

		for (int i = 0; i < mainMenuButtons.Length; i++) {
			mainMenuButtons[i].Show();
			yield return new WaitForSeconds(0.25f);
		}

		TwitterButtonUI.i.Show();
		FacebookButtonUI.i.Show();
		MuteButtonUI.i.Show();
		GasCapsUI.i.Show();
		PocketChangeButtonUI.i.Show();
	}

	/// <summary>
	/// Blends the colour of darkenRenderers from start to end over 1 s using Mathfx.Hermite.
	/// Because it writes sharedMaterial, every renderer using those materials changes. The end
	/// value is written after the loop because the last frame's timer/length stays below 1. For
	/// example, going from 1.0 to 0.82 dims the scene to 82% white.
	/// </summary>
	IEnumerator FadeColor (float start, float end)
	{
		float timer = 0.0f;
		float length = 1.0f;
		while (timer < length) {
			float col = Mathfx.Hermite(start, end, timer / length);
			foreach (Renderer rend in darkenRenderers) {
				rend.sharedMaterial.color = Color.white * col;
			}
			timer += Time.deltaTime;
			yield return null;
		}

		foreach (Renderer rend in darkenRenderers) {
			rend.sharedMaterial.color = Color.white * end;
		}
	}

	public void ShowStore ()
	{
		for (int i = 0; i < mainMenuButtons.Length; i++)
			mainMenuButtons[i].Hide();
		TwitterButtonUI.i.Hide(true);
		FacebookButtonUI.i.Hide(true);
		MuteButtonUI.i.Hide(true);
		GasCapsUI.i.Hide(true);
		PocketChangeButtonUI.i.Hide(true);

		// ResetMenuHelper stops this coroutine by name, so a menu reset cancels a store opening
		// that is still in progress.
		StartCoroutine("ShowStoreHelper");
	}

	IEnumerator ShowStoreHelper ()
	{
		SingletonScript<CustomizeScreen>.i.Show();
		SingletonScript<MusicManager>.i.PlayMusic();

		// Stops idle taunts while the store is open. HideStoreHelper restarts them.
		StopCoroutine("TrickHelper");

		customizing = true;
		CameraUtilities.PanCamera(mainTransform, customizeTransform, 2.0f, true);
		CameraUtilities.ZoomCamera(CameraUtilities.defaultFOV, 38.0f, 2.0f);

		_animatedMotorcycle.ShowName();

		shouldShowBackButton = true;
		timeSinceBackButtonVisible = 0.0f;

		yield return new WaitForSeconds(0.5f);

		// Dimming starts 0.5 s into the 2 s pan.
		StartCoroutine(FadeColor(1.0f, 0.82f));
	}

	IEnumerator HideStoreHelper ()
	{
		SingletonScript<CustomizeScreen>.i.Hide();
		// Pans from wherever the camera is now, since LateUpdate may have moved it to follow the
		// bike.
		CameraUtilities.PanCamera(cameraTransform, mainTransform, 2.4f, false);
		CameraUtilities.ZoomCamera(38.0f, CameraUtilities.defaultFOV, 2.4f);
		VOManager.i.Play(VOManager.Type.CloseCall);

		if (!SingletonScript<MusicManager>.i.Muted)
			SingletonScript<MusicManager>.i.PlayTitleMusic();
		else
			SingletonScript<MusicManager>.i.StopMusic();

		// The bike is respawned only when a different character was chosen in the store.
		if (_animatedMotorcycle.GetComponent<Motorcycle>().characterID != SingletonScript<CharacterManager>.i.SelectedCharacter.id) {
			SpawnCharacter(SingletonScript<CharacterManager>.i.SelectedCharacterID);
		}

		_animatedMotorcycle.HideName();
		_animatedMotorcycle.Taunt();

		StartCoroutine("TrickHelper");
		_animatedMotorcycle.SetFlames(false);

		SingletonScript<CharacterManager>.i.ClearUnusedCache();

		customizing = false;
		shouldShowBackButton = false;

		StartCoroutine(FadeColor(0.82f, 1.0f));

		// The main buttons return 1.5 s after leaving the store, while the 1 s colour fade and 2.4
		// s pan are still running.
		yield return new WaitForSeconds(1.5f);

		for (int i = 0; i < mainMenuButtons.Length; i++) {
			mainMenuButtons[i].Show();
			yield return new WaitForSeconds(0.25f);
		}

		TwitterButtonUI.i.Show();
		FacebookButtonUI.i.Show();
		MuteButtonUI.i.Show();
		GasCapsUI.i.Show();
		PocketChangeButtonUI.i.Show();
	}
	
	/// <summary>
	/// Plays the horn every 15–30 s for as long as the object lives.
	/// </summary>
	IEnumerator HonkHornHelper ()
	{
		for (;;) {
			float time = Random.Range(15.0f, 30.0f);
			yield return new WaitForSeconds(time);

			hornCrumb.Play();
		}
	}

	/// <summary>
	/// After hiding the buttons and waiting 0.3 s, it slides the bike 25 units along its local −z
	/// over 1.8 s, fades to black and loads "Game". Since timer/length stays below 1, the bike
	/// stops just short of endPos, but the fade covers this.
	/// </summary>
	IEnumerator NewGameHelper ()
	{
		float timer = 0.0f;
		float length = 1.8f;

		for (int i = 0; i < gameMenuButtons.Length; i++)
			gameMenuButtons[i].Hide();
		for (int i = 0; i < mainMenuButtons.Length; i++)
			mainMenuButtons[i].Hide();

		yield return new WaitForSeconds(0.3f);

		_animatedMotorcycle.StopDriving(false);

		engineRevCrumb.Play();

		Vector3 startPos = _animatedMotorcycle.transform.position;
		Vector3 endPos = startPos + _animatedMotorcycle.transform.TransformDirection(new Vector3(0.0f, 0.0f, -25.0f));
		while (timer < length) {

			_animatedMotorcycle.transform.position = Vector3x.Hermite(startPos, endPos, timer / length);

			timer += Time.deltaTime;
			yield return null;
		}

		wooshCrumb.Play();

		yield return SingletonScript<FadeManager>.i.FadeToBlack();

		Application.LoadLevel("Game");
	}

	/// <summary>
	/// The old display bike is destroyed before the new one is made. The prefab's gameplay parts
	/// (the script, score collider and rear light) are disabled, and an AnimatedMotorcycle is added
	/// with the renderer and tire references copied from the prefab.
	/// </summary>
	public void SpawnCharacter (int characterID)
	{
		if (_animatedMotorcycle)
			Destroy(_animatedMotorcycle.gameObject);

		Motorcycle motorcycle = Instantiate(SingletonScript<CharacterManager>.i.CharacterPrefab(characterID), motorcycleTransform.position, motorcycleTransform.rotation) as Motorcycle;
		motorcycle.enabled = false;
		motorcycle.ScoreCollider.enabled = false;
		motorcycle.RearLight.enabled = false;

		_animatedMotorcycle = motorcycle.gameObject.AddComponent<AnimatedMotorcycle>();
		_animatedMotorcycle.bikeRenderer = motorcycle.BikeRenderer;
		_animatedMotorcycle.bikerRenderer = motorcycle.BikerRenderer;
		_animatedMotorcycle.rearTireTransform = motorcycle.rearTireTransform;
		_animatedMotorcycle.frontTireTransform = motorcycle.frontTireTransform;

		// Textures come from the rider's saved body and bike indices. Using .material gives this
		// bike its own material copy, so the prefab's material is unchanged.
		_animatedMotorcycle.bikerRenderer.material.mainTexture = SingletonScript<CharacterManager>.i.BodyTexture(characterID, SingletonScript<CharacterManager>.i.GetBodyIndex(characterID));
		_animatedMotorcycle.bikeRenderer.material.mainTexture = SingletonScript<CharacterManager>.i.BikeTexture(characterID, SingletonScript<CharacterManager>.i.GetBikeIndex(characterID));

		_animatedMotorcycle.transform.localScale *= 1.25f;

		if (customizing) {
			// A bike spawned while the store is open shows its name, just as ShowStoreHelper does.
			_animatedMotorcycle.ShowName();
		}

		_animatedMotorcycle.StartDriving();
	}

	/// <summary>
	/// When the truck is more than 15 units past one road piece's end, that piece is moved to the
	/// other piece's end. Both pieces then move forward at 110 units/s, so the two pieces leapfrog
	/// into an endless road.
	/// </summary>
	void Update ()
	{
		// Setup highway looping

		if (titleTruck.transform.position.z > (highway.end.transform.position.z + 15.0f)) {
			highway.transform.position = highwayAlt.end.position;
		} else if (titleTruck.transform.position.z > (highwayAlt.end.transform.position.z + 15.0f)) {
			highwayAlt.transform.position = highway.end.position;
		}

		// Move highway

		highway.transform.position += highway.transform.forward * Time.deltaTime * 110.0f;
		highwayAlt.transform.position += highwayAlt.transform.forward * Time.deltaTime * 110.0f;

		if (Input.GetKey("escape")) {
			Application.Quit();
		}

		// OnGUI's slide-in animation reads this timer.
		timeSinceBackButtonVisible += Time.deltaTime;
	}

	/// <summary>
	/// Runs after Update, so it sees the bike's position for this frame. It aims the customize pose
	/// 0.7 units above the bike, and once the store pan ends the camera follows that pose.
	/// </summary>
	void LateUpdate ()
	{
		customizeTransform.LookAt(_animatedMotorcycle.transform.position + (Vector3.up * 0.7f));

		if (!CameraUtilities.panning && customizing) {
			cameraTransform.position = customizeTransform.position;
			cameraTransform.rotation = customizeTransform.rotation;
		}
	}

	void OnGUI ()
	{
		// Sizes are relative to a 320 px screen height. On a 640 px screen, scale is 2 and the
		// back button is 128 × 93 px.
		float scale = Screen.height / 320.0f;
		GUI.skin = mainSkin;

		GUI.color = Color.white;

		if (shouldShowBackButton && !DialogManager.visible) {
			GUI.color = new Color(1.0f, 1.0f, 1.0f, 0.7f);
			// Offsets the button from 80 px off the left edge toward 0 as
			// timeSinceBackButtonVisible × 1.4 goes from 0 to 1, which takes about 0.71 s.
			GUI.matrix = Matrix4x4x.Translate(Vector3.left * (1.0f - Mathfx.Berp(0.0f, 1.0f, timeSinceBackButtonVisible * 1.4f)) * 80.0f);
			if (GUI.Button(new Rect(-10.0f, 0.0f, 64 * scale, 46.5f * scale), string.Empty, "back")) {
				// Checked in order: a connected match first, then the game-type list, then the
				// store. The store only closes once its pan has finished.
				if (MultiplayerManager.i.connected) {
					MultiplayerManager.i.LeaveMatch();
					StartCoroutine("HideGameTypesHelper");
				} else if (selectingGameType) {
					StartCoroutine("HideGameTypesHelper");
				} else if (customizing && !CameraUtilities.panning) {
					StartCoroutine("HideStoreHelper");
				}

				WaitingForOpponentUI.i.Hide();

				backCrumb.Play();
			}
		}
	}

	public void MuteButtonPressed ()
	{
		// Flips the mute flag, then stops or restarts the title music to match.
		SingletonScript<MusicManager>.i.Muted = !SingletonScript<MusicManager>.i.Muted;
		if (SingletonScript<MusicManager>.i.Muted)
			SingletonScript<MusicManager>.i.StopMusic();
		else
			SingletonScript<MusicManager>.i.PlayTitleMusic();
	}

	void FullscreenButtonPressed ()
	{
		// Switches between native-resolution fullscreen and a 1024 × 640 window.
		if (!Screen.fullScreen)
			Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
		else
			Screen.SetResolution(1024, 640, false);
	}
	
	void FacebookButtonPressed ()
	{
		SocialManager.i.FacebookButtonPressed();
	}

	void TwitterButtonPressed ()
	{
		SocialManager.i.TwitterButtonPressed();
	}

	void Bought1kGasCaps ()
	{
		// Returns without granting caps or recording analytics when DeviceManager reports a
		// jailbroken device. The same check is in the 10k and 100k handlers.
		if (DeviceManager.i.IsJailbroken()) return;

		SingletonScript<CharacterManager>.i.GiveGasCaps(1000);
		Analytics.Buy1kGasCaps();
	}

	void Bought10kGasCaps ()
	{
		if (DeviceManager.i.IsJailbroken()) return;

		SingletonScript<CharacterManager>.i.GiveGasCaps(10000);
		Analytics.Buy10kGasCaps();
	}

	void Bought100kGasCaps ()
	{
		if (DeviceManager.i.IsJailbroken()) return;

		SingletonScript<CharacterManager>.i.GiveGasCaps(100000);
		Analytics.Buy100kGasCaps();
	}
	
	/// <summary>
	/// Opens the store through the same path as the Customize button.
	/// </summary>
	void BoostPressed ()
	{
		ShowStore();
	}
	
	void OnApplicationPause (bool pause)
	{
		if (Time.timeSinceLevelLoad < 1.0f) return;
	}
}
