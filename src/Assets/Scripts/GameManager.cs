/*
 * Runs one round of the motorcycle game from start to replay: it reads the mode index from
 * PlayerPrefs, builds that mode's HUD, spawns the player's bike (plus an opponent in multiplayer),
 * then handles input, close-call scoring, slow motion, the crash and medical-bill sequence, and
 * the end screen. Start calls NewGame, which resets state and hands off to the NewGameHelper
 * coroutine; gameActive turns true only at that coroutine's end, and Update and Score do nothing
 * until then. A crash runs Crash, CrashHelper, GetMedicalScores, EndGame and EndGameHelper, and
 * the gameActive and medicalScoresCounted flags make the last steps run once per round.
 * Multiplayer state goes to peers as ByteStream packets addressed to
 * "MultiplayerManager"/"ReceivePacket". Several coroutines are started by name so that
 * StopCoroutine with the same string can cancel them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Derives from SingletonScript&lt;GameManager&gt;, the same base through whose static i property
/// this class reaches the other managers.
/// </summary>
public class GameManager : SingletonScript<GameManager>
{
	public GUISkin mainSkin;
	public GameObject multiplayerManagerPrefab;

	/// <summary>
	/// Player and opponent bikes of the current round; opponent is only assigned in multiplayer.
	/// </summary>
	private Motorcycle player;
	private Motorcycle opponent;
    /// <summary>
    /// Every bike spawned this round; EndGame destroys each entry and clears the list before the
    /// next round adds to it again.
    /// </summary>
    private List<Motorcycle> motorcycles;
	
	/// <summary>
	/// Captured once in Awake from playerStartTransform, so every round, including replays, spawns
	/// from the same pose.
	/// </summary>
	private Vector3 initialPlayerPos;
    private Quaternion initialPlayerRot;
	public Transform playerStartTransform;
	
	public ScoreUI scoreUI;	
	public ScoreUI scoreUIAlt;
	public ScoreUI scoreUIPrefab;	
	public Speedometer speedometerUI;
	public Speedometer speedometerUIPrefab;
	public BoostsUI boostsUI;
	public BoostsUI boostsUIPrefab;	
	
	public TextMesh multiplayerEndText;
	public TextMesh multiplayerEndSubText;
	public GameObject endGameMultiplayerPrefab;
	
	public AudioClip endGameHospitalClip;
	public AudioClip endGamePoliceStationClip;
	
	/// <summary>
	/// Copied into multiplayerMotorcycleSpeed by each NewGame; the server then raises the speed in
	/// steps of 8 every 5 seconds.
	/// </summary>
	public float multiplayerMotorcycleStartSpeed = 115f; // feet per second
	private float multiplayerMotorcycleSpeed = 115f;
	
	public AudioCrumb scoreCrumb;
	public AudioCrumb perfectScoreCrumb;
	public AudioCrumb medicalBillCrumb;
	public AudioCrumb medicalBillItemCrumb;
	public AudioCrumb clickCrumb;
	public AudioCrumb wooshCrumb;
	
	public GameObject highwayAmbientObj;
	public GameObject windAudioObj;
	public GameObject slowMoAudioObj;
	public FloatingText endGameFloatingTextPrefab;

	/// <summary>
	/// False from the start of NewGame until the intro camera sequence ends, and again from EndGame
	/// on; Update, Score and EndGame check it.
	/// </summary>
	private bool gameActive = false;
    private GameType gameType;
	public Motorcycle Player
	{get {return player;}}
	public Motorcycle Opponent
	{get {return opponent;}}
    public List<Motorcycle> Motorcycles
    { get { return motorcycles; } }
	public bool GameActive
	{get {return gameActive;}}
    public GameType GameType
    { get { return gameType; } }

    /// <summary>
    /// Set to Playing in NewGame, Crashing when the player's own bike crashes, and EndGame in
    /// EndGame; Crashing blocks pausing and the boost and taunt input.
    /// </summary>
    private GameState gameState;
	public GameState GameState
	{get {return gameState;}}
	
	private bool paused = false;
	public bool Paused
	{get {return paused;}}
	
	private GameObject endGameMP;
    private int medicalBill;
    private int totalMedicalCosts;
    /// <summary>
    /// Sums the points of every scored close call this round, including the opponent's; it is only
    /// handed to CharacterManager in single player.
    /// </summary>
    private int earnedGasCaps = 0;
    /// <summary>
    /// Camera culling mask saved in Start; the single-player end screen sets the mask to 0 and
    /// NewGame restores this value.
    /// </summary>
    private int renderEverythingCameraMask;
    public int CloseCallsScore
    { get { return player.Score; }}	
	public int OpponentScore
	{get {return opponent.Score;}}

	public int EarnedGasCaps
	{get {return earnedGasCaps;}}
	
	/// <summary>
	/// True while the stored int is 0, which PlayerPrefs.GetInt also returns when the key is
	/// absent; NewGameHelper stores 1 and TutorialButtonPressed stores 0 again.
	/// </summary>
	public bool FirstRunOfSession 
	{get {return PlayerPrefs.GetInt("FirstRunOfSession") == 0;}}
	
	/// <summary>
	/// First motorcycle whose score reaches this value ends a multiplayer match inside Score.
	/// </summary>
	public int MultiplayerTargetScore
	{get {return 30;}}
	
	public float MultiplayerMotorcycleSpeed
	{get {return multiplayerMotorcycleSpeed;}}
	
	public bool MultiplayerGame
	{get {return gameType == GameType.ArcadeMultiplayer;}}

    void OnEnable()
    {
	
    }

    void OnDisable()
    {
    }

    /// <summary>
    /// Maps the stored mode index 0, 1 or 2 to a GameType; any other index is only logged, leaving
    /// gameType at its default enum value.
    /// </summary>
    void Awake()
    {
		motorcycles = new List<Motorcycle>();
		initialPlayerPos = playerStartTransform.position;
        initialPlayerRot = playerStartTransform.rotation;
        switch(PlayerPrefs.GetInt("GameType"))
        {
            case 0:
                gameType = GameType.Arcade;
                break;
		case 1:
                gameType = GameType.ArcadeMultiplayer;
                break;
            case 2:
                gameType = GameType.Fugitive;
                break;
            default:
                Debug.Log("No gametype with index: " + PlayerPrefs.GetInt("GameType"));
                break;
        }
        gameActive = false;
        paused = false;
    }

	// Use this for initialization
	void Start ()
	{
        // Saved before NewGame runs, so the mask restored on later rounds is the one the scene
        // started with.
        renderEverythingCameraMask = GameObject.FindWithTag("MainCamera").camera.cullingMask;

		if(gameType == GameType.ArcadeMultiplayer)
		{
			Analytics.PlayMultiplayerGame();
		}
		else if(gameType == GameType.Arcade)
		{
			Analytics.PlayArcadeGame();
		}
        else if(gameType == GameType.Fugitive)
        {
            Analytics.PlayPoliceOutrunGame();
        }
		
		NewGame();
	}

    private bool playingAgain = false;

    /// <summary>
    /// Resets one round and starts it; called from Start, PlayAgainHelper and Rematch. It returns
    /// before the player's bike exists, since spawning happens in NewGameHelper.
    /// </summary>
    void NewGame()
    {
		gameState = GameState.Playing;
		
		// A slow motion cut short by a replay would leave timeScale at 0.5, so the helper is
		// stopped and the scale reset first.
		StopCoroutine("SlowMoHelper");
		Time.timeScale = 1f;

        playingAgain = false;

        Camera.main.fieldOfView = 60f;
	    
		totalMedicalCosts = 0;
		earnedGasCaps = 0;
		// Cleared so GetMedicalScores can run once more in the new round.
		medicalScoresCounted = false;
		Debugx.DevelopmentLog("ng1");
		paused = false;
		SingletonScript<FadeManager>.i.Set(1f);
		SingletonScript<BlackBars>.i.ShowImmediately();

        Debugx.DevelopmentLog("ng2");
        EndGameScreen.i.Hide();
        Debugx.DevelopmentLog("ng3");
		
		if(gameType == GameType.Arcade || gameType == GameType.Fugitive)
			SingletonScript<ScreenshotManager>.i.Reset();
		
		shouldShowBackButton = false;
		timeSinceBackButtonVisible = 0f;

        SingletonScript<GameCamera>.i.NewGame();

        multiplayerMotorcycleSpeed = multiplayerMotorcycleStartSpeed; 
		
        Debugx.DevelopmentLog("ng4");
        SingletonScript<PauseScreen>.i.Hide();
        if(GameObject.Find("MP Opponent Left"))
            GameObject.Find("MP Opponent Left").renderer.enabled = false;

        Debugx.DevelopmentLog("ng5");
		if(endGameMP != null)
			Destroy(endGameMP.gameObject);
        Debugx.DevelopmentLog("ng1");
        audio.Stop();
		SingletonScript<MusicManager>.i.PlayMusic();
        multiplayerEndText.renderer.enabled = false;
        multiplayerEndSubText.renderer.enabled = false;
        Debugx.DevelopmentLog("ng2");
        // HUD objects of the previous round are destroyed before the mode-specific set is
        // instantiated below.
        if(speedometerUI)
            Destroy(speedometerUI.gameObject);
        if(boostsUI)
            Destroy(boostsUI.gameObject);
        if(scoreUI)
            Destroy(scoreUI.gameObject);
        if(scoreUIAlt)
            Destroy(scoreUIAlt.gameObject);
		
        if(gameType == GameType.Arcade)
        {
			speedometerUI = Instantiate(speedometerUIPrefab) as Speedometer;
			boostsUI = Instantiate(boostsUIPrefab) as BoostsUI;
	        scoreUI = Instantiate(scoreUIPrefab) as ScoreUI;

			speedometerUI.transform.parent = GameObject.FindWithTag("UICamera").camera.transform;
			boostsUI.transform.parent = GameObject.FindWithTag("UICamera").camera.transform;
			scoreUI.transform.parent = GameObject.FindWithTag("UICamera").camera.transform;
        }
		else if(gameType == GameType.ArcadeMultiplayer)
		{
	        scoreUI = Instantiate(scoreUIPrefab) as ScoreUI;
	        scoreUIAlt = Instantiate(scoreUIPrefab) as ScoreUI;
			// Mirrors the second score display across x and shifts it 0.4 units right, in world
			// space before parenting: a main display at x = 3 puts this one at x = -2.6.
			scoreUIAlt.transform.position = new Vector3((-scoreUI.transform.position.x) + .4f, scoreUI.transform.position.y, scoreUI.transform.position.z);
			scoreUI.transform.parent = GameObject.FindWithTag("UICamera").camera.transform;
			scoreUIAlt.transform.parent = GameObject.FindWithTag("UICamera").camera.transform;

	        // Main and alt colours both come from scoreUI's fields, and SetMPTexture 0 and 1 tell
	        // the two displays apart.
	        scoreUI.SetColor(scoreUI.multiplayerMainColor);
	        scoreUIAlt.SetColor(scoreUI.multiplayerAltColor);

	        scoreUI.SetMPTexture(0);
	        scoreUIAlt.SetMPTexture(1);

            if(speedometerUI)
                Destroy(speedometerUI.gameObject);
            if(boostsUI)
                Destroy(boostsUI.gameObject);
		}
        else if(gameType == GameType.Fugitive)
        {
			speedometerUI = Instantiate(speedometerUIPrefab) as Speedometer;
			boostsUI = Instantiate(boostsUIPrefab) as BoostsUI;
	        scoreUI = Instantiate(scoreUIPrefab) as ScoreUI;

			speedometerUI.transform.parent = GameObject.FindWithTag("UICamera").camera.transform;
			boostsUI.transform.parent = GameObject.FindWithTag("UICamera").camera.transform;
			scoreUI.transform.parent = GameObject.FindWithTag("UICamera").camera.transform;
        }

        SingletonScript<HighwayManager>.i.NewGame();
        // The HUD starts hidden, with score displays offset -2 and 2, and is shown by
        // NewGameHelper once the intro animation has run.
        if(speedometerUI)
			speedometerUI.Hide(true);
		if(boostsUI)
			boostsUI.Hide(true);
		if(scoreUI)
			scoreUI.Hide(true, -2f);
		if(scoreUIAlt)
			scoreUIAlt.Hide(true, 2f);
        
	    slowMoAudioObj.audio.Stop();
        highwayAmbientObj.audio.Play();
		
		SingletonScript<Vignette>.i.Hide(true);
        Debugx.DevelopmentLog("ng5");
        // Restores the full culling mask that the single-player end screen set to 0.
        GameObject.FindWithTag("MainCamera").camera.cullingMask = renderEverythingCameraMask;
        BloodManager.instance.Reset();

        // The rest of the start, including spawning bikes and the intro camera, continues in this
        // coroutine over later frames.
        StartCoroutine(NewGameHelper());
		
		Debugx.DevelopmentLog("ng6");
		
		// Multiplayer shows its back button at once; single player waits until the camera pan in
		// NewGameHelper ends.
		if(MultiplayerGame)
			shouldShowBackButton = true;
    }

    /// <summary>
    /// Finishes starting a round over several frames; in multiplayer it first repeats a ready
    /// handshake, then spawns and places the bikes, plays the camera intro and finally sets
    /// gameActive.
    /// </summary>
    IEnumerator NewGameHelper()
    {
        Debugx.DevelopmentLog("ng10");
		
        Debugx.DevelopmentLog(gameType.ToString());
        if(scoreUI)
            scoreUI.Reset();
		
		if(gameType == GameType.ArcadeMultiplayer)
		{
			// Sends OPPONENT_IN_GAME, then waits up to 1 second for MultiplayerManager to report
			// the opponent in game; on timeout the loop sends again. In the editor the wait is
			// skipped and the loop breaks after one send.
			while (true)
			{
				ByteStream stream = new ByteStream();
				stream.Serialize((int)PacketType.OPPONENT_IN_GAME); //ready to play - in the game now (in new game)
				GameCenterMultiplayerBinding.sendRawMessageToAllPeers("MultiplayerManager", "ReceivePacket", stream.Bytes, true);
				float timer = 0f;
				
				while (!SingletonScript<MultiplayerManager>.i.OpponentInGame && !Application.isEditor && timer < 1f)
				{
					timer += Time.deltaTime;
					yield return null;
				}
				
				// An empty branch here means a timeout without an answer falls through to the next
				// pass of the outer loop.
				if(timer >= 1f && !Application.isEditor)
				{
				}
				else
					break;
			}
			SingletonScript<MultiplayerManager>.i.BeginMatch();
		}
		
        SingletonScript<HighwayManager>.i.NewGameHelper();

		// Only the server side runs the periodic speed increase.
		if(MultiplayerGame && SingletonScript<MultiplayerManager>.i.isServer)
			StartCoroutine("IncreaseMultiplayerSpeedHelper");

        Debugx.DevelopmentLog("ng13");
		// Body and bike textures come from the selected character and its chosen body and bike
		// indices.
		player = Instantiate(SingletonScript<CharacterManager>.i.PlayerMotorcyclePrefab(), initialPlayerPos, initialPlayerRot) as Motorcycle;
        motorcycles.Add(player);
		player.BikerRenderer.material.mainTexture = SingletonScript<CharacterManager>.i.BodyTexture(SingletonScript<CharacterManager>.i.SelectedCharacterID, SingletonScript<CharacterManager>.i.GetBodyIndex(SingletonScript<CharacterManager>.i.SelectedCharacterID));
		player.BikeRenderer.material.mainTexture = SingletonScript<CharacterManager>.i.BikeTexture(SingletonScript<CharacterManager>.i.SelectedCharacterID, SingletonScript<CharacterManager>.i.GetBikeIndex(SingletonScript<CharacterManager>.i.SelectedCharacterID));
        Debugx.DevelopmentLog("ng14");
		
		if(gameType == GameType.ArcadeMultiplayer)
		{
			// Opponent textures come from the character ID and texture indices that
			// MultiplayerManager holds for the other peer.
			opponent = Instantiate(SingletonScript<CharacterManager>.i.OpponentMotorcyclePrefab(), initialPlayerPos, initialPlayerRot) as Motorcycle;
			opponent.PlayerControlled = false;
            motorcycles.Add(opponent);
			opponent.BikeRenderer.material.mainTexture = SingletonScript<CharacterManager>.i.BikeTexture(SingletonScript<MultiplayerManager>.i.OpponentCharacterID, SingletonScript<MultiplayerManager>.i.OpponentBikeTex);
			opponent.BikerRenderer.material.mainTexture = SingletonScript<CharacterManager>.i.BodyTexture(SingletonScript<MultiplayerManager>.i.OpponentCharacterID, SingletonScript<MultiplayerManager>.i.OpponentBodyTex);
			
			Utilityx.SetLayer(opponent.transform, 23);
			
			// Server puts its own bike 2.2 units left and the opponent right; the client does the
			// mirror image, so on both devices the server's bike is on the left and the client's
			// on the right.
			if(SingletonScript<MultiplayerManager>.i.isServer)
			{
				Vector3 startPosition = player.transform.position;
				player.transform.position = startPosition - Vector3.right*2.2f;
				opponent.transform.position = startPosition + Vector3.right*2.2f;
			}
			else
			{
                Vector3 startPosition = player.transform.position;
                player.transform.position = startPosition + Vector3.right * 2.2f;
                opponent.transform.position = startPosition - Vector3.right * 2.2f;
			}
			
			if (Application.isEditor)
				opponent.nameTextMesh.text = "Babbling_Idoit";
			else
				opponent.nameTextMesh.text = SingletonScript<MultiplayerManager>.i.opponentName;
		}

        Debugx.DevelopmentLog("ng15");
		// Camera intro runs while the fade from black plays; the HUD appears after IntroAnimation,
		// and control passes to the camera only after PanToPlayer.
		SingletonScript<GameCamera>.i.SetPlayer(player);
		SingletonScript<GameCamera>.i.CameraSway.Begin();
        SingletonScript<GameCamera>.i.CameraState = CameraState.Moving;
		
		SingletonScript<FadeManager>.i.FadeFromBlack(2f);
        yield return SingletonScript<GameCamera>.i.IntroAnimation();
        SingletonScript<BlackBars>.i.Hide(.65f);
		
        if(speedometerUI)
    	    speedometerUI.Show();
        if(boostsUI)
            boostsUI.Show();
        if(scoreUI)
            scoreUI.Show(-2f);
        if(scoreUIAlt)
            scoreUIAlt.Show(2f);
		
		yield return SingletonScript<GameCamera>.i.PanToPlayer();
		
		shouldShowBackButton = true;
		
		PlayerPrefs.SetInt("FirstRunOfSession", 1);
		SingletonScript<GameCamera>.i.CameraState = CameraState.FollowingPlayer;
				
		// Set last, so Update and Score stay idle for the whole intro.
		gameActive = true;
        yield return null;
	}
	
	/// <summary>
	/// Waits for MatchReady and an active round, then every 5 seconds requests 8 more speed up to
	/// Motorcycle.MaxSpeed, e.g. 115, 123, 131. The request is sent first and applied locally 0.1
	/// seconds later. EndGame's StopAllCoroutines ends the loop.
	/// </summary>
	private IEnumerator IncreaseMultiplayerSpeedHelper()
	{
		while(MultiplayerGame && !SingletonScript<MultiplayerManager>.i.MatchReady())
			yield return null;
		
		while(!gameActive)
			yield return null;
		
		while(true)
		{
			yield return new WaitForSeconds(5f);
			float increaseSpeedTo = Mathf.Clamp(multiplayerMotorcycleSpeed + (8f), 0f, Motorcycle.MaxSpeed);

			ByteStream stream = new ByteStream();
			stream.Serialize((int)PacketType.INCREASE_SPEED); //requesting speed increase
			stream.Serialize(increaseSpeedTo);
			GameCenterMultiplayerBinding.sendRawMessageToAllPeers("MultiplayerManager", "ReceivePacket", stream.Bytes, true);

			yield return new WaitForSeconds(.1f);
			SetMultiplayerSpeed(increaseSpeedTo);
		}
	}
	
	/// <summary>
	/// Passes the change from the current speed to both bikes' IncreaseSpeed: from 115 a request of
	/// 123 gives 8. The stored speed is clamped to 0..200.
	/// </summary>
	public void SetMultiplayerSpeed(float speed)
	{
		float speedDifference = speed - multiplayerMotorcycleSpeed;
		multiplayerMotorcycleSpeed = Mathf.Clamp(speed, 0, 200);
			
		if(player)
			player.IncreaseSpeed(speedDifference);
		if(opponent)
			opponent.IncreaseSpeed(speedDifference);
	}

	// Update is called once per frame
	void Update ()
    {
		// Nothing runs before the intro ends, after EndGame, or while paused.
		if(!gameActive || paused) 
			return;
	    	    
		if(gameType == GameType.Arcade || gameType == GameType.Fugitive)
		{
			// Boost is cleared every frame and set only on frames with held input, so it lasts
			// only while the input is held.
			player.isBoosting = false;
			
	        if(gameState != GameState.Crashing)
	        {
	            // Taunt fires on a touch in the left half with y below 80% of screen height, on Q,
	            // or on joypad button 0. Random.Range(0,3) on ints gives 0, 1 or 2, and outside
	            // third-person camera the value is always 1.
	            if((Inputx.InputDown() && Inputx.InputPosition().x < Screen.width * .5f && Inputx.InputPosition().y < Screen.height * .8f) || Input.GetKey(KeyCode.Q) || JoypadManager.ButtonDown(0))
				{
                    int randomValue = Random.Range(0,3);
                    if(!SingletonScript<GameCamera>.i.ThirdPersonCamera)
                        randomValue = 1;
					player.Taunt(randomValue);
				}
	            
	            if((Inputx.InputDown() && Inputx.InputPosition().x > Screen.width * .5f && Inputx.InputPosition().y < Screen.height * .8f) || Input.GetKey(KeyCode.E) || Input.GetKey(KeyCode.Space) || JoypadManager.ButtonDown(1))
	                player.isBoosting = true;
	        }
		}
		else if(gameType == GameType.ArcadeMultiplayer)
		{
			// Multiplayer swaps boost and taunt for brake and accelerate, both cleared each frame
			// and set from the left or right half, Q or E, or joypad buttons.
			player.isBraking = false;
			player.isAccelerating = false;

			if((Inputx.InputDown() && Inputx.InputPosition().x < Screen.width * .5f) || Input.GetKey(KeyCode.Q) || JoypadManager.ButtonDown(0))
			   player.isBraking = true;
		
			if((Inputx.InputDown() && Inputx.InputPosition().x > Screen.width * .5f) || Input.GetKey(KeyCode.E) || JoypadManager.ButtonDown(1))
				player.isAccelerating = true;
		}

	    // In multiplayer
		if(gameType == GameType.ArcadeMultiplayer && gameState != GameState.Crashing)
		{
			// A negative value means the opponent is behind; beyond 1.2 units the gap is shown
			// rounded, e.g. -37.6 becomes "38 ft".
			float distance = opponent.transform.position.z - player.transform.position.z;
			if(distance < -1.2f)
			{
				SingletonScript<OpponentDistanceUI>.i.Show();
				SingletonScript<OpponentDistanceUI>.i.textMesh.text = Mathf.Abs(distance).ToString("n0") + " ft";
			}
			else
			{
				SingletonScript<OpponentDistanceUI>.i.Hide();
			}
		}
		
		// Joypad steering moves 20% of the way toward the stick each frame (0, 0.2, 0.36, 0.49
		// toward 1); tilt moves 75% toward the scaled accelerometer y and is negated.
		if(JoypadManager.IsActive()) // JOYSTICK
		{
            Vector2 input = JoypadManager.AnalogInput();
            turnValue = Mathf.Lerp(turnValue, input.x, 0.2f);
            player.Turn(turnValue);
		}
		else // ORIENTATION
		{
            // Larger tilt factor on iPad, 1.65 against 1.1.
            float sensitivity = DeviceManager.i.IsiPad() ? 1.65f : 1.1f;
			turnValue = Mathf.Lerp(turnValue, Input.acceleration.y*sensitivity, 0.75f);
			player.Turn(-turnValue);
		}
        		
		if(Input.GetKey("escape") && CanPause())
			Pause();
	}

    /// <summary>
    /// In an active, ready multiplayer match, each physics step sends a MOTORCYCLE_UPDATE with
    /// timestamp, x position, z offset, rotation, speed, brake and accelerate flags as 0/1, and
    /// turn value. The final send argument is false here, while the one-off packets pass true.
    /// </summary>
    void FixedUpdate()
    {
		if (MultiplayerGame && gameActive && SingletonScript<MultiplayerManager>.i.MatchReady())
		{
            ByteStream stream = new ByteStream();
            stream.Serialize((int)PacketType.MOTORCYCLE_UPDATE); //motorcycle physics
            stream.Serialize(NetworkTime.Time());
            stream.Serialize(player.transform.position.x);
            
            // The server always sends a z offset of 0; the client sends its z minus the
            // opponent's.
            if(SingletonScript<MultiplayerManager>.i.isServer)
                stream.Serialize(0f);
            else
                stream.Serialize(player.transform.position.z - opponent.transform.position.z);

            stream.Serialize(player.transform.rotation);
            stream.Serialize(player.Speed); //sync motorcycle to speed of driver...
            stream.Serialize(player.isBraking ? 1 : 0);
            stream.Serialize(player.isAccelerating ? 1 : 0);
            stream.Serialize(player.TurnValue);
            GameCenterMultiplayerBinding.sendRawMessageToAllPeers("MultiplayerManager", "ReceivePacket", stream.Bytes, false);
		}

        // Drives the slide-in of the back or pause button drawn in OnGUI.
        if (shouldShowBackButton)
            timeSinceBackButtonVisible += Time.deltaTime;
			
        // Time since the last slow motion; SlowMo ignores calls while this is under 0.2.
        secondsSinceLastSlowMo += Time.deltaTime * Time.timeScale;
    }
    
    /// <summary>
    /// Single player only: lets a fresh tap during the crash sequence settle scores and end the
    /// round at once. CrashHelper starts it by name and stops it before its own EndGame.
    /// </summary>
    private IEnumerator SkipMedicalBillHelper()
    {
        if(MultiplayerGame)
            yield break;

        while(!Inputx.InputDownStart())
            yield return null;

        GetMedicalScores();
        EndGame();
    }

    /// <summary>
    /// Adds to the bill shown after a crash; CrashHelper sets the bill to 0 when the player's crash
    /// begins.
    /// </summary>
    public void IncreaseBill(int amount)
    {
        medicalBill += amount;
    }

    private float secondsSinceLastSlowMo = 0f;
    /// <summary>
    /// Turns a close call's car distance into 1 to 5 points via InverseLerp over 1.5..3.5: 1.5 or
    /// less gives 5, 1.8 gives 4, 2.0 gives 3, 2.4 gives 2, and 2.5 or more gives 1. With the
    /// default distance of 0 the call is worth 5. Ignored outside an active round or for a bike
    /// that is not alive.
    /// </summary>
    public void Score(Motorcycle scoringMotorcycle, float carDistance = 0f)
    {
        if(!gameActive || !scoringMotorcycle.IsAlive())
            return;

        float lerp = Mathf.InverseLerp(1.5f, 3.5f, carDistance);
        int scoreValue = 0;
        if(lerp < .1f)
            scoreValue = 5;
        else if(lerp < .2f)
            scoreValue = 4;
        else if(lerp < .3f)
            scoreValue = 3;
        else if(lerp < .5f)
            scoreValue = 2;
        else
            scoreValue = 1;

        earnedGasCaps += scoreValue;
        scoringMotorcycle.IncreaseScore(scoreValue);

        // The player's score updates the main display and, in multiplayer, is sent to the peer;
        // any other bike updates the alt display from the opponent's score.
        if(scoringMotorcycle == player)
        {
            if(scoreUI)
                scoreUI.SetScore(scoringMotorcycle.Score);
			
			if(MultiplayerGame)
			{
	            ByteStream stream = new ByteStream();
	            stream.Serialize((int)PacketType.SCORE);
	            stream.Serialize(scoringMotorcycle.Score);
	            GameCenterMultiplayerBinding.sendRawMessageToAllPeers("MultiplayerManager", "ReceivePacket", stream.Bytes, true);
			}
        }
        else
        {
		if(scoreUIAlt)
            	scoreUIAlt.SetScore(opponent.Score);
        }

        // Reaching the target ends the match, naming the scoring bike; GetMedicalScores only sets
        // its flag in multiplayer before EndGame.
        if(MultiplayerGame && scoringMotorcycle.Score >= MultiplayerTargetScore)
        {
            SingletonScript<MultiplayerManager>.i.EndMatch(MatchEnd.HighScore, scoringMotorcycle);
            GetMedicalScores();
            EndGame();
        }

        if (!MultiplayerGame)
            scoringMotorcycle.IncreaseSpeed(0f);

		// Single-player camera shake, only when the new total is at most 1.
		if(!MultiplayerGame && scoringMotorcycle.Score <= 1)
			SingletonScript<GameCamera>.i.CameraShake.Add(.4f);

        // A 5-point call plays the perfect sound, any other the normal one.
        if(scoreValue == 5)
            perfectScoreCrumb.Play();
        else
            scoreCrumb.Play();
    }
    
    /// <summary>
    /// Restarts slow motion unless in multiplayer or within 0.2 seconds of the last one. In
    /// single-player modes it schedules a screenshot when the delay is positive and the quality
    /// level is not 0.
    /// </summary>
    public void SlowMo(float timeUntilScreenshot)
    {
        if(secondsSinceLastSlowMo < .2f || MultiplayerGame)
            return;
    
        StopCoroutine("SlowMoHelper");
        StartCoroutine("SlowMoHelper");

		if(gameType == GameType.Arcade || gameType == GameType.Fugitive)
        	if(timeUntilScreenshot > 0f && QualitySettings.GetQualityLevel() != 0)
	            SingletonScript<ScreenshotManager>.i.TakeScreenshotInSeconds(timeUntilScreenshot);
        secondsSinceLastSlowMo = 0f;
    }

    /// <summary>
    /// Holds timeScale at 0.5 for 0.5 real seconds, keeps it there through a WaitForSeconds(1) that
    /// runs on scaled time (about 2 real seconds), then over 1 real second ramps timeScale and
    /// music pitch back to 1 and slow-motion audio to silent.
    /// </summary>
    private IEnumerator SlowMoHelper()
    {
        float timer = 0f;
        float length = .5f;
        Time.timeScale = 0.5f;

        SingletonScript<MusicManager>.i.SetPitch(0.5f);

        slowMoAudioObj.audio.Play();
        slowMoAudioObj.audio.volume = 1f;
        while(timer < length)
        {
            // Dividing by timeScale turns scaled frame time into real time: at 0.5, a scaled delta
            // of 8 ms adds 16 ms.
            timer += Time.deltaTime / Time.timeScale;
            yield return null;
        }

        yield return new WaitForSeconds(1f);
        timer = 0f;
        length = 1f;
        while(timer < length)
        {
            Time.timeScale = Mathf.Lerp(0.5f, 1f, timer / length);
            slowMoAudioObj.audio.volume = Mathf.Lerp(1f, 0f, timer / length);
            SingletonScript<MusicManager>.i.SetPitch(Mathf.Lerp(0.5f, 1f, timer / length));
            timer += Time.deltaTime / Time.timeScale;
            yield return null;
        }

        Time.timeScale = 1f;
		
		SingletonScript<MusicManager>.i.SetPitch(1f);
			
        slowMoAudioObj.audio.Stop();
    }
    
    /// <summary>
    /// Lowers music volume from 1 to 0 over one real second, then stops the music.
    /// </summary>
    private IEnumerator FadeOutMusicHelper()
    {
        float timer = 0f;
        float length = 1f;
        while(timer < length)
        {
            SingletonScript<MusicManager>.i.SetVolume(Mathf.Lerp(1f, 0f, timer / length));
            timer += Time.deltaTime / Time.timeScale;
            yield return null;
        }
		
        SingletonScript<MusicManager>.i.StopMusic();
    }

	/// <summary>
	/// Started by name so the sequence can be cancelled, and EndGame's StopAllCoroutines ends it.
	/// </summary>
	public void Crash(Motorcycle motorcycleCrashed)
	{
		StartCoroutine("CrashHelper", motorcycleCrashed);
	}
	
    /// <summary>
    /// If any bike other than the player crashes, scores are settled and the round ends 2 seconds
    /// later. For the player it hides the HUD, moves the camera to the ragdoll, and after 5 seconds
    /// ends a multiplayer round. In single player it waits for the ragdoll to settle, lists each
    /// broken bone, shows the medical bill, then ends the round.
    /// </summary>
    public IEnumerator CrashHelper(Motorcycle motorcycleCrashed)
    {
        Debugx.DevelopmentLog("crash helper " + gameState);
        if(MultiplayerGame)
            SingletonScript<OpponentDistanceUI>.i.Hide();

        if(motorcycleCrashed != player)
        {
            Debugx.DevelopmentLog("=== starting end game crash");
            yield return new WaitForSeconds(2f);
            Debugx.DevelopmentLog("=== end game crash " + gameState);
            GetMedicalScores();
            EndGame();
            yield break;
        }
        gameState = GameState.Crashing;
        StartCoroutine(FadeOutMusicHelper());

		SingletonScript<GameCamera>.i.MoveCameraToRagdoll();
        SingletonScript<GameCamera>.i.CameraSway.Stop();
        SingletonScript<Vignette>.i.Show();

        // The bill is rebuilt from IncreaseBill calls made after this point.
        medicalBill = 0;

        if(speedometerUI)
		    speedometerUI.Hide(true);
        if(boostsUI)
            boostsUI.Hide(true);
        if(scoreUI)
            scoreUI.Hide(true, -2f);
        if(scoreUIAlt)
            scoreUIAlt.Hide(true, 2f);

        // Enable ability to skip to the end
        StartCoroutine("SkipMedicalBillHelper");
		shouldShowBackButton = false;
        
        yield return new WaitForSeconds(5f);
        if(MultiplayerGame)
        {
            GetMedicalScores();
            EndGame();
            yield break;
        }

        float timeSafety = 0f;
        // Waits until the ragdoll body moves at 1 or slower, but never more than 20 seconds of
        // frame time.
        while(motorcycleCrashed.RiderRagdoll.body.velocity.magnitude > 1f && timeSafety < 20f)
        {
            timeSafety += Time.deltaTime;
            yield return null;
        }

        yield return new WaitForSeconds(Random.Range(.1f, .4f));
		SingletonScript<VOManager>.i.Play(VOManager.Type.Crashed);
        yield return new WaitForSeconds(2.5f);

        // Names and joints are read with the same index, one floating label and one shown bone per
        // entry.
        List<string> brokenBoneNames = motorcycleCrashed.RiderRagdoll.BrokenBoneNames();
        List<RagdollJoint> brokenBoneJoints = motorcycleCrashed.RiderRagdoll.BrokenBoneJoints();

        // Called before the bill text is built, so a zero bill has already been replaced by
        // GetMedicalScores' fallback amount.
        GetMedicalScores();
        for(int i = 0; i < brokenBoneNames.Count; i++)
        {
            // If the ragdoll or its transform is gone, the round ends without the remaining
            // labels.
            if(motorcycleCrashed == null || motorcycleCrashed.RiderRagdoll == null || motorcycleCrashed.RiderRagdoll.bipedTransform == null)
            {
                Debug.Log("motorcycle crashed ragdoll bipedtransform is null");
                EndGame();
                yield break;
            }
            
            FloatingText text = Instantiate(endGameFloatingTextPrefab, motorcycleCrashed.RiderRagdoll.bipedTransform.transform.position + Vector3.up * .8f, Quaternion.identity) as FloatingText;
            text.moveVel = Vector3.up*.675f;
            text.Spawn(brokenBoneNames[i]);

            brokenBoneJoints[i].ShowBone();

            medicalBillItemCrumb.Play();
            // One entry every 0.53 seconds: four broken bones take about 2.1 seconds.
            yield return new WaitForSeconds(.30f + .23f);
        }

        yield return new WaitForSeconds(1f);
		
        if(motorcycleCrashed == null || motorcycleCrashed.RiderRagdoll == null || motorcycleCrashed.RiderRagdoll.bipedTransform == null)
        {
            Debug.Log("motorcycle crashed ragdoll bipedtransform is null 2");
            EndGame();
            yield break;
        }
		
        FloatingText expensesText = Instantiate(endGameFloatingTextPrefab, motorcycleCrashed.RiderRagdoll.bipedTransform.transform.position + Vector3.up * .8f, Quaternion.identity) as FloatingText;
        expensesText.moveVel = Vector3.up * .5f;
        expensesText.Spawn("Estimated Medical Expenses: $" + medicalBill.ToString("n0"));

        medicalBillItemCrumb.Play();
        medicalBillCrumb.Play();
        yield return new WaitForSeconds(3f);

        // Play gibberish sometimes
        if(Random.Range(0, 2) == 0)
        {
			SingletonScript<VOManager>.i.Play(VOManager.Type.Gibberish);
            if(motorcycleCrashed.RiderRagdoll.birdsEmitter)
                motorcycleCrashed.RiderRagdoll.birdsEmitter.emit = true;
            yield return new WaitForSeconds(3f);
        }
        
        yield return new WaitForSeconds(2f);
				
        // Disable ability to skip to the end
        StopCoroutine("SkipMedicalBillHelper");
        EndGame();
    }
    
    private bool medicalScoresCounted = false;
    /// <summary>
    /// Runs once per round, guarded by a flag that NewGame clears, and does nothing else in
    /// multiplayer. In single player it takes a screenshot if none exists, updates the per-mode
    /// high score, reports to leaderboards, adds the bill to the stored total, pays out gas caps,
    /// and adds to stored distance and accident totals.
    /// </summary>
    public void GetMedicalScores()
    {
        if(medicalScoresCounted)
            return;
        medicalScoresCounted = true;
        if(!MultiplayerGame)
        {
            // Get a screenshot
	        if(gameType == GameType.Arcade || gameType == GameType.Fugitive)
	            if(!SingletonScript<ScreenshotManager>.i.ScreenshotTaken)
	                SingletonScript<ScreenshotManager>.i.TakeScreenshot();
	
			// Arcade uses "HighScore" and every other single-player mode "HighScore-Fugitive".
			string playerPrefsKey = gameType == GameType.Arcade ? "HighScore" : "HighScore-Fugitive";
            int highScore = PlayerPrefs.GetInt(playerPrefsKey);
            if(player.Score > highScore) // high score
            {
                PlayerPrefs.SetInt(playerPrefsKey, player.Score);
                highScore = player.Score;
            }
	
			// Online leaderboard reports only when GameCenterBinding says the service is
			// available; the local table is updated either way.
			if(GameCenterBinding.isGameCenterAvailable())
			{
				// Report them to Game Center
				if(gameType == GameType.Arcade)
					SingletonScript<LeaderboardManager>.i.ReportScore(player.Score, SingletonScript<CharacterManager>.i.ProfileBitMask(), "CLOSE_CALLS");
				else if(gameType == GameType.Fugitive)
					SingletonScript<LeaderboardManager>.i.ReportScore(player.Score, SingletonScript<CharacterManager>.i.ProfileBitMask(), "CLOSE_CALLS_FUGITIVE");
			}

			// Report them locally
            if(gameType == GameType.Arcade)
                SingletonScript<LocalHighScoreManager>.i.ReportScore(SingletonScript<LocalHighScoreManager>.i.defaultName, player.Score, SingletonScript<CharacterManager>.i.SelectedCharacterID.ToString(), "CLOSE_CALLS");
            else if(gameType == GameType.Fugitive)
                SingletonScript<LocalHighScoreManager>.i.ReportScore(SingletonScript<LocalHighScoreManager>.i.defaultName, player.Score, SingletonScript<CharacterManager>.i.SelectedCharacterID.ToString(), "CLOSE_CALLS_FUGITIVE");

			if(gameType == GameType.Arcade || gameType == GameType.Fugitive)
			{
				if(medicalBill == 0)
				{
					// When no cost accrued, one of six fixed amounts (10000 to 46000) is picked at
					// random.
					int[] randomStartStates = new int[] {(int)10e3, 15500, 22250, (int)40e3, (int)42e3, (int)46e3};
					medicalBill = randomStartStates[Random.Range(0, randomStartStates.Length)];
				}
				
	            // Running total across all rounds, kept under "totalmedicalcosts".
	            totalMedicalCosts = PlayerPrefs.GetInt("totalmedicalcosts") + medicalBill;
	            PlayerPrefs.SetInt("totalmedicalcosts", totalMedicalCosts);
				SingletonScript<LeaderboardManager>.i.ReportScore(totalMedicalCosts, "TOTAL_MEDICAL_COSTS");
	            SingletonScript<ScreenshotButton>.i.UpdateNote();
	        }

            // Give gas caps to player
			SingletonScript<CharacterManager>.i.GiveGasCaps(earnedGasCaps);
			
			// grind facts
			int distanceTraveled = PlayerPrefsx.GetInt("distanceTraveled") + (int)player.DistanceTraveled();
			PlayerPrefsx.SetInt("distanceTraveled", distanceTraveled);
			int accidents = PlayerPrefsx.GetInt("accidents") + 1;
			PlayerPrefsx.SetInt("accidents", accidents);
			SingletonScript<LeaderboardManager>.i.ReportScore(distanceTraveled, "DISTANCE_TRAVELED");
			SingletonScript<LeaderboardManager>.i.ReportScore(accidents, "TOTAL_ACCIDENTS");
			Scoreboard.i.SetStats(distanceTraveled, accidents);
        }
    }

	/// <summary>
	/// Ends the round once, guarded by gameActive. StopAllCoroutines cancels the crash, skip,
	/// slow-motion, speed and fade helpers, so timeScale and field of view are reset here.
	/// EndGameHelper is started after that call so it keeps running.
	/// </summary>
	public void EndGame()
	{
		if(!gameActive)
			return;
		gameActive = false;
		
		gameState = GameState.EndGame;
		SingletonScript<GameCamera>.i.CameraState = CameraState.Moving;
		StopAllCoroutines();

		SingletonScript<BoostManager>.i.SaveBoost();
		SingletonScript<HighwayManager>.i.EndGame();

        for(int i = 0; i < motorcycles.Count; i++)
        {
            // Each listed motorcycle is destroyed, and the list is cleared so the next round
            // starts empty.
            Destroy(motorcycles[i]);
        }
        motorcycles.Clear();
		
        SingletonScript<OpponentDistanceUI>.i.Hide();
        Time.timeScale = 1f;
        slowMoAudioObj.audio.Stop();
        Camera.main.fieldOfView = 60f;
        StartCoroutine(EndGameHelper());
	}

    /// <summary>
    /// Builds the end screen. Multiplayer spawns a showcase scene with the winner's bike animated
    /// and shows "You Won!" or "You Lost". Single player blanks the main camera, plays the mode's
    /// end clip, may show an interstitial, waits for the screenshot, fades in and only then enables
    /// the buttons.
    /// </summary>
    IEnumerator EndGameHelper()
    {
        UIButton mainMenuButton = UIButton.Find("End Game Screen/Menu Button");
        UIButton rideAgainButton = UIButton.Find("End Game Screen/Ride Again Button");
		
		SingletonScript<Vignette>.i.Hide(true);
		highwayAmbientObj.audio.Stop();
		SingletonScript<FadeManager>.i.Set(1f);
		
		if(MultiplayerGame)
		{
			if(endGameMP != null)
				Destroy(endGameMP.gameObject);
			
			endGameMP = Instantiate(endGameMultiplayerPrefab) as GameObject;
			Transform cameraMultiplayerEndTransform = Utilityx.FindTransform(endGameMP.transform, "Camera View");
			Transform motorcycleTransform = Utilityx.FindTransform(endGameMP.transform, "Motorcycle Transform");
			
			// The showcased bike's own script, score collider and rear light are disabled, and an
			// added AnimatedMotorcycle drives its wheels and renderers.
			Motorcycle moto = Instantiate(SingletonScript<MultiplayerManager>.i.WinnerMotorcycle(), motorcycleTransform.position, motorcycleTransform.rotation) as Motorcycle;
			moto.enabled = false;
			moto.ScoreCollider.enabled = false;
			moto.RearLight.enabled = false;
			
			AnimatedMotorcycle animatedMoto = moto.gameObject.AddComponent<AnimatedMotorcycle>();
			animatedMoto.bikeRenderer = moto.BikeRenderer;
			animatedMoto.bikerRenderer = moto.BikerRenderer;
			animatedMoto.rearTireTransform = moto.rearTireTransform;
			animatedMoto.frontTireTransform = moto.frontTireTransform;
			
			animatedMoto.StartDriving();
			
			int characterID = SingletonScript<MultiplayerManager>.i.WinnerCharacterID();
			
			animatedMoto.bikerRenderer.material.mainTexture = SingletonScript<CharacterManager>.i.BodyTexture(characterID, SingletonScript<CharacterManager>.i.GetBodyIndex(characterID));
			animatedMoto.bikeRenderer.material.mainTexture = SingletonScript<CharacterManager>.i.BikeTexture(characterID, SingletonScript<CharacterManager>.i.GetBikeIndex(characterID));
			animatedMoto.transform.parent = motorcycleTransform;
			animatedMoto.transform.localScale *= 1.25f;
			SingletonScript<GameCamera>.i.SetTransform(cameraMultiplayerEndTransform);

            // After one frame the animated bike is addressed through
            // SingletonScript<AnimatedMotorcycle>.i.
            yield return null;
            SingletonScript<AnimatedMotorcycle>.i.Taunt(-1);
			multiplayerEndText.renderer.enabled = true;
			multiplayerEndSubText.renderer.enabled = true;
			SingletonScript<GameCamera>.i.CameraSway.Begin();
			// Winner check compares names; the winning side's textures come from the local
			// selection or from the opponent's IDs.
			if(SingletonScript<MultiplayerManager>.i.winnersName == SingletonScript<MultiplayerManager>.i.Alias())
			{
				multiplayerEndText.text = "You Won!";
				multiplayerEndSubText.text = SingletonScript<MultiplayerManager>.i.endGameReason;
				SingletonScript<AnimatedMotorcycle>.i.bikeRenderer.material.mainTexture = SingletonScript<CharacterManager>.i.BikeTexture(SingletonScript<CharacterManager>.i.SelectedCharacterID, SingletonScript<CharacterManager>.i.GetBikeIndex(SingletonScript<CharacterManager>.i.SelectedCharacterID));
				SingletonScript<AnimatedMotorcycle>.i.bikerRenderer.material.mainTexture = SingletonScript<CharacterManager>.i.BodyTexture(SingletonScript<CharacterManager>.i.SelectedCharacterID, SingletonScript<CharacterManager>.i.GetBodyIndex(SingletonScript<CharacterManager>.i.SelectedCharacterID));
			}
			else
			{
				multiplayerEndText.text = "You Lost";
				multiplayerEndSubText.text = SingletonScript<MultiplayerManager>.i.endGameReason;
				SingletonScript<AnimatedMotorcycle>.i.bikeRenderer.material.mainTexture = SingletonScript<CharacterManager>.i.BikeTexture(SingletonScript<MultiplayerManager>.i.OpponentCharacterID, SingletonScript<MultiplayerManager>.i.OpponentBikeTex);
				SingletonScript<AnimatedMotorcycle>.i.bikerRenderer.material.mainTexture = SingletonScript<CharacterManager>.i.BodyTexture(SingletonScript<MultiplayerManager>.i.OpponentCharacterID, SingletonScript<MultiplayerManager>.i.OpponentBodyTex);
			}
            // Both score displays move up 1.4 units and are shown again if their background is
            // inactive.
            scoreUI.transform.position = scoreUI.transform.position + Vector3.up * 1.4f;
            scoreUIAlt.transform.position = scoreUIAlt.transform.position + Vector3.up * 1.4f;
            if(!scoreUI.background.active)
                scoreUI.Show(-2f);
            if(!scoreUIAlt.background.active)
                scoreUIAlt.Show(2f);
            if(mainMenuButton)
                mainMenuButton.Show();
            // Ride Again appears only while the "MP Opponent Left" marker is not shown.
            if(rideAgainButton && !GameObject.Find("MP Opponent Left").renderer.enabled)
                rideAgainButton.Show();
		}
		else
		{
            // A mask of 0 makes the main camera render nothing behind the end screen.
            GameObject.FindWithTag("MainCamera").camera.cullingMask = 0;
			
			if(!SingletonScript<MusicManager>.i.Muted)
			{
				SingletonScript<MusicManager>.i.StopMusic();
		        
				if(gameType == GameType.Arcade)
		            audio.clip = endGameHospitalClip;
		        else if(gameType == GameType.Fugitive)
		            audio.clip = endGamePoliceStationClip;
		        
		        audio.Play();
			}
	
            if(mainMenuButton)
                mainMenuButton.AcceptsInput = false;
            // Both buttons ignore input until the fade-in below finishes.
            if(rideAgainButton)
                rideAgainButton.AcceptsInput = false;
		}
		
		if(!MultiplayerGame)
		{
	        EndGameScreen.i.Show();
	        if((gameType == GameType.Arcade || gameType == GameType.Fugitive))
	            SingletonScript<ScreenshotButton>.i.Show();
			
			if(GameObject.Find("MP Waiting"))
				GameObject.Find("MP Waiting").renderer.enabled = false;
			if(GameObject.Find("MP Opponent Left"))
				GameObject.Find("MP Opponent Left").renderer.enabled = false;
		}
		
		if(!MultiplayerGame)
		{
			// A per-round counter in PlayerPrefs: with a cap of 3 it goes 0, 1, 2, then at 2 the
			// interstitial shows and the counter resets, so every third single-player end shows
			// one (every fifth after a purchase).
			int timesSinceDisplayedAd = PlayerPrefs.GetInt("PlaysSinceAndroidMobclixAd", 0);
            int freqCap = PackManager.HasBoughtSomething() ? 5 : 3;
	        if(freqCap != -1 && timesSinceDisplayedAd >= freqCap - 1)
			{
				PlayerPrefs.SetInt("PlaysSinceAndroidMobclixAd", 0);
				SingletonScript<ChartBoostManagerx>.i.ShowInterstitial();

				// All audio is muted for the first second the interstitial is up.
				AudioListener.volume = 0f;
				yield return new WaitForSeconds(1f);
				AudioListener.volume = 1f;
			}
			else
			{
				PlayerPrefs.SetInt("PlaysSinceAndroidMobclixAd", timesSinceDisplayedAd + 1);
		        if(PocketChangeAndroidControl.GetInstance())
		        {
		          	PocketChangeAndroidControl.GetInstance().DisplayReward();
		        }
			}
		}

		// Single-player modes wait until the screenshot is processed before fading in.
		if(gameType == GameType.Arcade || gameType == GameType.Fugitive)
	        while(!SingletonScript<ScreenshotManager>.i.ProcessedScreenshot)
	            yield return null;
		
		SingletonScript<FadeManager>.i.FadeFromBlack(2f);
        yield return new WaitForSeconds(.75f);
		yield return new WaitForSeconds(.25f);
                
		if (!MultiplayerGame)
        {
            // A replay already started in the meantime keeps the buttons locked.
            if (!playingAgain)
            {
                if (mainMenuButton)
                    mainMenuButton.AcceptsInput = true;
                if (rideAgainButton)
                    rideAgainButton.AcceptsInput = true;
            }
        }
        yield return new WaitForSeconds(1f);
    }

    /// <summary>
    /// Locks both end buttons and sets playingAgain, which also blocks the GUI button and repeated
    /// Ride Again. It fades the music, plays the voice line, fades to black and starts a new round
    /// 2.5 seconds after the voice line begins; NewGame clears playingAgain.
    /// </summary>
    private IEnumerator PlayAgainHelper()
    {
        UIButton mainMenuButton = UIButton.Find("End Game Screen/Menu Button");
        UIButton rideAgainButton = UIButton.Find("End Game Screen/Ride Again Button");
        mainMenuButton.AcceptsInput = false;
        rideAgainButton.AcceptsInput = false;
        playingAgain = true;

        // Voice over
        StartCoroutine(FadeOutMusicHelper());
		SingletonScript<VOManager>.i.Play(VOManager.Type.PlayAgain);
        yield return new WaitForSeconds(1f);

        // Fade out
        SingletonScript<FadeManager>.i.FadeToBlack(.75f);
        yield return new WaitForSeconds(1.5f);

        // Start a new game
        NewGame();
    }
	
	/// <summary>
	/// Public restart that skips the replay voice line and fades.
	/// </summary>
	public void Rematch()
	{
		Debug.Log("new game time");
		NewGame();
	}
	
	/// <summary>
	/// Pausing is refused in multiplayer, outside an active round, and during the crash sequence.
	/// </summary>
	public bool CanPause()
	{
		if(MultiplayerGame)
			return false;
		if(!gameActive)
			return false;
		if(gameState == GameState.Crashing)
			return false;
		return true;
	}

	/// <summary>
	/// Toggles pause: clearing the flag lets PauseHelper's loop exit and restore time; otherwise
	/// the helper starts.
	/// </summary>
	public void Pause()
	{
        if(!CanPause())
            return;

        if(paused)
			paused = false;
        else
            StartCoroutine(PauseHelper());
	}
	
	/// <summary>
	/// Drops timeScale to 0.001 and shows the pause screen a frame later. On resume it restores the
	/// recorded scale, so a pause during slow motion resumes at 0.5.
	/// </summary>
	private IEnumerator PauseHelper()
	{
		float startTimeScale = Time.timeScale;
		paused = true;
		Time.timeScale = 0.001f;
		yield return null;
	
		SingletonScript<PauseScreen>.i.Show();
		while(paused)
			yield return null;
	
		Time.timeScale = startTimeScale;
		SingletonScript<PauseScreen>.i.Hide();
	}

	void ResumeButtonPressed()
	{
		if(paused)
			Pause();
	}
	
	/// <summary>
	/// Storing 0 makes FirstRunOfSession true again before the "Game" scene is reloaded.
	/// </summary>
	void TutorialButtonPressed()
	{
        PlayerPrefs.SetInt("FirstRunOfSession", 0);
        Application.LoadLevel("Game");
	}
	
	void CameraButtonPressed()
	{
		SingletonScript<GameCamera>.i.SetThirdPersonCamera(!SingletonScript<GameCamera>.i.ThirdPersonCamera);
	}
	
	
	bool shouldShowBackButton = false;
	float timeSinceBackButtonVisible = 0f;
	float turnValue = 0f;
	/// <summary>
	/// Draws the pause button (or back button in multiplayer) scaled to screen height: at 640
	/// pixels s is 2 and the button is 128 by 93. It is hidden on the end screen and while paused.
	/// </summary>
	void OnGUI()
	{
		float s = Screen.height/320f;
		GUI.skin = mainSkin;
		
		if(gameState != GameState.EndGame && shouldShowBackButton && !paused)
		{
			string pauseStyle = MultiplayerGame ? "back" : "pause";
			GUI.color = new Color(1, 1, 1, .7f);
			// Shifts the button left by (1 - Mathfx.Berp(0, 1, t)) * 80 pixels, where t is the
			// time since it became visible.
			GUI.matrix = Matrix4x4x.Translate(Vector3.left*(1f - Mathfx.Berp(0f, 1f, timeSinceBackButtonVisible))*80f);
			// A press pauses in single player and leaves the match in multiplayer; it is ignored
			// once a replay has started.
			if(GUI.Button(new Rect(-10, 0, 64*s, 46.5f*s), string.Empty, pauseStyle) && !playingAgain)
			{
				if(!MultiplayerGame)
				{
					Pause();
				}
				else
					MenuButtonPressed();
			}
		}
	}

	/// <summary>
	/// Single player starts the replay once; multiplayer requests a rematch unless one is already
	/// awaited, hiding the button and showing "MP Waiting".
	/// </summary>
	private void RideAgainButtonPressed()
	{
		if(!MultiplayerGame)
		{
            if (!playingAgain)
            {
                wooshCrumb.Play();
                StartCoroutine(PlayAgainHelper());
            }
		}
		else
		{
            if (!SingletonScript<MultiplayerManager>.i.WaitingForRematch())
            {
		        UIButton.Hide("Ride Again Button");
				
				if(GameObject.Find("MP Waiting"))
					GameObject.Find("MP Waiting").renderer.enabled = true;
				
		        SingletonScript<MultiplayerManager>.i.Rematch();

                wooshCrumb.Play();
            }
		}
	}
	
	/// <summary>
	/// Leaves the match only when a MultiplayerManager instance exists, then loads the "Title"
	/// scene.
	/// </summary>
	private void MenuButtonPressed()
	{
		if(SingletonScript<MultiplayerManager>.i)
			SingletonScript<MultiplayerManager>.i.LeaveMatch();
		
		Application.LoadLevel("Title");
	}
	
	/// <summary>
	/// Only a "Leave" button acts: it leaves the match and returns to "Title".
	/// </summary>
	public void AlertButtonClicked(string buttonName)
	{
		if(buttonName == "Leave")
		{
			SingletonScript<MultiplayerManager>.i.LeaveMatch();
			Application.LoadLevel("Title");
		}
	}
	
	/// <summary>
	/// Pauses when the application is paused; Pause still applies CanPause, so multiplayer and
	/// crash sequences are not paused.
	/// </summary>
	private void OnApplicationPause(bool p)
	{
		if(p)
		{
			if(!paused)
				Pause();
		}
	}
}
