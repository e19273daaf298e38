/*
 * Runs a two-player Game Center match from handshake to rematch. It subscribes to matchmaking and
 * connection callbacks and starts a handshake coroutine in which the peers exchange random seeds
 * and character choices, and the higher seed becomes server. The client then syncs its clock
 * through NetworkTime, and both sides agree on a start time. ReceivePacket is the single entry for
 * raw peer messages: it reads an int packet type and hands the rest of the stream to a handler.
 * The coroutines and handlers share the connection and readiness flags, and Reset must run before
 * a new handshake so those flags and the seed start fresh.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Kept alive across scene loads by Awake; other scripts reach it through the singleton accessor i.
/// </summary>
public class MultiplayerManager : SingletonScript<MultiplayerManager> {
	public bool connected;
	public bool isServer;
	private bool opponentConnected;
	private bool opponentReady;
	/// <summary>
	/// Sent in each OPPONENT_READY packet; OpponentReadyMessage makes this side server only when
	/// its seed is strictly larger than the peer's.
	/// </summary>
	private float handshakeSeed;
	private bool matchReady;
	private bool opponentMatchReady;
	/// <summary>
	/// Start moment on the shared NetworkTime.Time() clock; -1 means no start time has been
	/// proposed or received yet.
	/// </summary>
	public float matchStartTime;
	private bool matchActive;
	private bool opponentInGame;
	private bool rematchReady;
	private bool opponentWantsRematch;
	public string opponentName = "Name_Sample";
	private int opponentBodyTex = 1;
	private int opponentCharacterID = 1000;
	private int opponentBikeTex = 1;
	public string winnersName = String.Empty;
	public string endGameReason = String.Empty;
	/// <summary>
	/// Sender's localTime from the last applied MOTORCYCLE_UPDATE; it is zeroed on Reset and
	/// Rematch so the first update of a new match passes the ordering check.
	/// </summary>
	private float lastMotorcycleUpdateTime;
	
	public int OpponentBodyTex {
		get { return opponentBodyTex; }
	}
	
	public int OpponentCharacterID {
		get { return opponentCharacterID; }
	}
	
	public int OpponentBikeTex {
		get { return opponentBikeTex; }
	}
	
	//version number needs to be incremented every time multiplayer code is changed
	public uint MultiplayerVersionNumber {
		get { return 2; }
	}
	
	public bool MatchActive {
		get { return matchActive; }
	}
	
	public bool OpponentInGame {
		get { return opponentInGame; }
	}
	
	/// <summary>
	/// Each handler added here is removed in OnDisable; keep both lists matched so a disabled
	/// manager gets no callbacks.
	/// </summary>
	void OnEnable() {
		GameCenterMultiplayerManager.matchmakerFoundMatch += matchmakerFoundMatch;
		GameCenterMultiplayerManager.matchmakerFailedEvent += matchmakerFailedEvent;
		GameCenterMultiplayerManager.friendRequestControllerFinished += friendRequestControllerFinished;
		GameCenterMultiplayerManager.playerConnected += playerConnected;
		GameCenterMultiplayerManager.playerConnectionFailed += playerConnectionFailed;
		GameCenterMultiplayerManager.playerDisconnected += playerDisconnected;
		GameCenterMultiplayerManager.inviteRequestWasReceived += inviteRequestWasReceived;
		GameCenterMultiplayerManager.findMatchFailed += findMatchFailed;
		GameCenterMultiplayerManager.findMatchFinished += findMatchFinished;
		GameCenterMultiplayerManager.addPlayersToMatchFailed += addPlayersToMatchFailed;
		GameCenterMultiplayerManager.findActivityFailed += findActivityFailed;
		GameCenterMultiplayerManager.findActivityFinished += findActivityFinished;
		GameCenterMultiplayerManager.matchmakerCancelled += matchmakerCancelled;
		
		GameCenterManager.playerAuthenticated += playerAuthenticated;
		GameCenterManager.playerFailedToAuthenticate += noAuthenticatedPlayer;
	}
	
	void OnDisable() {
		GameCenterMultiplayerManager.matchmakerFoundMatch -= matchmakerFoundMatch;
		GameCenterMultiplayerManager.matchmakerFailedEvent -= matchmakerFailedEvent;
		GameCenterMultiplayerManager.friendRequestControllerFinished -= friendRequestControllerFinished;
		GameCenterMultiplayerManager.playerConnected -= playerConnected;
		GameCenterMultiplayerManager.playerConnectionFailed -= playerConnectionFailed;
		GameCenterMultiplayerManager.playerDisconnected -= playerDisconnected;
		GameCenterMultiplayerManager.inviteRequestWasReceived -= inviteRequestWasReceived;
		GameCenterMultiplayerManager.findMatchFailed -= findMatchFailed;
		GameCenterMultiplayerManager.findMatchFinished -= findMatchFinished;
		GameCenterMultiplayerManager.addPlayersToMatchFailed -= addPlayersToMatchFailed;
		GameCenterMultiplayerManager.findActivityFailed -= findActivityFailed;
		GameCenterMultiplayerManager.findActivityFinished -= findActivityFinished;
		GameCenterMultiplayerManager.matchmakerCancelled -= matchmakerCancelled;
		
		GameCenterManager.playerAuthenticated -= playerAuthenticated;
		GameCenterManager.playerFailedToAuthenticate -= noAuthenticatedPlayer;
	}
	
	void Awake () {
		DontDestroyOnLoad(this);
		connected = false;
		// The editor has no real opponent, so a random character and textures are picked; integer
		// Random.Range excludes its upper bound, so each index stays inside its array.
		if (Application.isEditor) {
			Character c = CharacterManager.i.characters[UnityEngine.Random.Range(0,CharacterManager.i.characters.Length)];
			opponentCharacterID = c.id;
			opponentBodyTex = UnityEngine.Random.Range(0,c.bodyTextures.Length);
			opponentBikeTex = UnityEngine.Random.Range(0,c.bikeTextures.Length);
		}
	}
	
	public string Alias() {
		return GameCenterBinding.playerAlias();
	}

	/// <summary>
	/// With rematch set, only per-match state is cleared and the connection, server role and clock
	/// sync are kept. Otherwise a new handshake is prepared with a fresh seed, cleared opponent
	/// flags, connected set to true and NetworkTime reset.
	/// </summary>
	void Reset(bool rematch=false) {
		winnersName = String.Empty;
		matchStartTime = -1.0f;
		opponentMatchReady = false;
		opponentInGame = false;
		matchReady = false;
		endGameReason = String.Empty;
		lastMotorcycleUpdateTime=0;
		if (!rematch) {
			handshakeSeed = UnityEngine.Random.Range(-500f,1000f);
			opponentConnected = false;
			opponentReady = false;
			connected = true;
			matchActive = false;
			NetworkTime.Reset();
		}
	}
	
	public void ShowMatchmaker() {
		Debug.Log("showing matchmaker");
		GameCenterMultiplayerBinding.showMatchmakerWithFilters(2,2,MultiplayerVersionNumber,0);
		Reset();
		// With no Game Center match in the editor, the title screen is told to start the game as
		// if the handshake had finished.
		if (Application.isEditor) {
			connected = true;
			TitleManager.i.gameObject.SendMessage("MultiplayerGameStart");
		}
	}
	
	/// <summary>
	/// The send calls in this document name this method as the receiver. Each packet begins with an
	/// int PacketType, and the handler then reads the remaining fields in the order the sender
	/// wrote them. Packets are ignored while not connected, and unknown types are dropped by the
	/// default case.
	/// </summary>
	public static void ReceivePacket(byte[] packet) {
		if (!SingletonScript<MultiplayerManager>.i.connected) return;
		ByteStream stream = new ByteStream(packet);
		int packetType=0;
		stream.Deserialize(ref packetType);
		switch ((PacketType)packetType) {
			case PacketType.DISCONNECT:
				SingletonScript<MultiplayerManager>.i.Disconnect();
				break;
			case PacketType.OPPONENT_READY:
				SingletonScript<MultiplayerManager>.i.OpponentReadyMessage(stream);
				break;
			case PacketType.OPPONENT_READY_ACK:
				SingletonScript<MultiplayerManager>.i.OpponentReadyAckMessage(stream);
				break;
			case PacketType.MATCH_START_TIME:
				SingletonScript<MultiplayerManager>.i.MatchStartTime(stream);
				break;
			case PacketType.TIME_REQUEST:
				// TIME_REQUEST travels both ways, as a request to the server and as its reply;
				// NetworkTime decides which by role.
				SingletonScript<NetworkTime>.i.recieveTimeRequest(stream);
				break;
			case PacketType.CLOCK_SYNC:
				SingletonScript<NetworkTime>.i.clockSyncComplete();
				break;
			case PacketType.OPPONENT_IN_GAME:
				SingletonScript<MultiplayerManager>.i.OpponentStartedGame();
				break;
			case PacketType.PRE_SPAWN_OBJECTS:
				SingletonScript<MultiplayerManager>.i.PreSpawnObjects(stream);
				break;
			case PacketType.INCREASE_SPEED:
				SingletonScript<MultiplayerManager>.i.IncreaseSpeed(stream);
				break;
			case PacketType.MOTORCYCLE_UPDATE:
				SingletonScript<MultiplayerManager>.i.MotorcycleUpdate(stream);
				break;
			case PacketType.SPAWN_OBJECT:
				SingletonScript<MultiplayerManager>.i.SpawnObject(stream);
				break;
			case PacketType.SCORE:
				SingletonScript<MultiplayerManager>.i.Score(stream);
				break;
			case PacketType.CRASH:
				SingletonScript<MultiplayerManager>.i.Crash(stream);
				break;
			case PacketType.OPPONENT_WANTS_REMATCH:
				SingletonScript<MultiplayerManager>.i.OpponentWantsRematch();
				break;
			default:
				break;
		}
	}
	
	public void addPlayersToMatchFailed (string error) {
		Debug.Log("addPlayersToMatchFailed: " + error);
	}
	
	public void findActivityFailed(string error) {
		Debug.Log("findActivityFailed: " + error);
	}
	
	public void findActivityFinished(int count) {
		Debug.Log("findActivityFinished with count: " + count);
	}
	
	public void findMatchFailed(string error) {
		Debug.Log("findMatchFailed: " + error);
	}

	public void findMatchFinished(int count) {
		Debug.Log("findMatchFinished with expected count: " + count );
	}

	public void matchmakerCancelled() {
		Debug.Log("matchmakerCancelled");
		// TitleManager exists only in some scenes, so it is looked up before the menu is reset.
		if (FindObjectOfType(typeof(TitleManager)) != null) {
			TitleManager.i.ResetMenu(2.0f);
		}
	}

	void matchmakerFoundMatch( int count ) {
		Debug.Log( "matchmakerFoundMatch with expected player count: " + count );
		// Started by name so Disconnect can stop it with StopCoroutine.
		StartCoroutine("WaitForMatchConnect");
	}

	void matchmakerFailedEvent( string eventStr ) {
		Debug.Log( "matchmakerfailedevent: " + eventStr );
	}

	public void AlertButtonClicked( string buttonName ) {
		// Only an "Okay" press while a game type is being chosen resets the menu.
		if (buttonName == "Okay") {
			if (FindObjectOfType(typeof(TitleManager)) != null && TitleManager.i.SelectingGameType) {
				TitleManager.i.ResetMenu(2.0f);
			}
		}
	}
		
	void friendRequestControllerFinished() {
		Debug.Log( "friendRequestControllerFinished" );
	}

	void playerAuthenticated() {
	}

	public void playerFailedToAuthenticate( string error ) {
		Debug.Log( "playerFailedToAuthenticate: " + error );
	}

	public void inviteRequestWasReceived() {
		Debug.Log( "inviteRequestWasReceived" );
		Reset();
	}

	void playerConnected( string playerId ) {
		Debug.Log( "playerConnected: " + playerId );
	}
	
	public void playerConnectionFailed (string error) {
		Debug.Log("playerConnectionFailed: " + error);
		// Clearing connected makes ReceivePacket drop any later packets from this match.
		connected = false;
		if (FindObjectOfType(typeof(TitleManager)) != null) {
			TitleManager.i.ResetMenu(2.0f);
		}
	}

	void noAuthenticatedPlayer( string error ) {
	}
	
	/// <summary>
	/// In a multiplayer game scene this ends a running game and switches the end screen to show the
	/// opponent left, hide the waiting marker and hide the rematch button. Elsewhere it resets the
	/// title menu. matchActive is cleared directly, without EndMatch, so winnersName is not set
	/// here.
	/// </summary>
	void playerDisconnected( string playerId ) {
		Debug.Log( "playerDisconnected: " + playerId );
		connected = false;
		if (FindObjectOfType(typeof(GameManager)) != null && GameManager.i.MultiplayerGame) {
			if (GameManager.i.GameActive) {
				GameManager.i.EndGame();
			}
			if (GameObject.Find("MP Opponent Left")) {
				GameObject.Find("MP Opponent Left").renderer.enabled=true;
			}
			if (GameObject.Find("MP Waiting")) {
				GameObject.Find("MP Waiting").renderer.enabled=false;
			}
			if (GameObject.Find("Ride Again Button")) {
				GameObject.Find("Ride Again Button").GetComponent<UIButton>().Hide(true);
			}
		} else if (FindObjectOfType(typeof(TitleManager)) != null) {
			TitleManager.i.ResetMenu(2.0f);
		}
		matchActive = false;
	}
	
	IEnumerator WaitForMatchConnect() {
		Debug.Log(">>>>>>>>> Setting Up Match");
		// Without a title scene, the Title level is loaded with the ForceMultiplayer pref set. The
		// loop below then waits frame by frame until both managers exist.
		if (!SingletonScript<TitleManager>.Exists()) {
			PlayerPrefs.SetInt("ForceMultiplayer",1);
			Application.LoadLevel("Title");
			Debug.Log("loading title");
			yield return new WaitForSeconds(3);
		}
		while (!SingletonScript<TitleManager>.Exists() || !SingletonScript<CharacterManager>.Exists()) {
			Debug.Log(SingletonScript<TitleManager>.Exists() + " " + SingletonScript<CharacterManager>.Exists());
			yield return null;
		}
		TitleManager.i.PrepareForMultiplayer();
		// opponentConnected means the peer's OPPONENT_READY arrived, and opponentReady means the
		// peer acknowledged ours. Resending stops once ours is acknowledged, but polling continues
		// every 0.25 s until the peer's ready also arrives.
		while (!opponentConnected || !opponentReady) {
			if (!opponentReady) {
				ByteStream packet = new ByteStream();
				packet.Serialize((int)PacketType.OPPONENT_READY);
				// The field order must match OpponentReadyMessage: seed, body index, character ID,
				// bike index.
				packet.Serialize(handshakeSeed);
				packet.Serialize(CharacterManager.i.GetBodyIndex(CharacterManager.i.SelectedCharacterID));
				packet.Serialize(CharacterManager.i.SelectedCharacterID);
				packet.Serialize(CharacterManager.i.GetBikeIndex(CharacterManager.i.SelectedCharacterID));
				GameCenterMultiplayerBinding.sendRawMessageToAllPeers("MultiplayerManager","ReceivePacket",packet.Bytes,true);
			}
			Debug.Log("opponentConnected: " + opponentConnected + " opponentReady: " + opponentReady);
			yield return new WaitForSeconds(0.25f);
		}
		Debugx.DevelopmentLog("waiting for match to connect");
		// Only the client measures the clock offset. The server answers TIME_REQUEST packets and
		// is marked complete by the client's CLOCK_SYNC packet.
		if (!isServer) {
			NetworkTime.SyncWithPeer();
		}
		while (!NetworkTime.clockSyncIsComplete) {
			yield return new WaitForSeconds(0.1f);
		}
		Debug.Log(">>>>>>>>> Handshake complete");
		TitleManager.i.gameObject.SendMessage("MultiplayerGameStart");
		yield return null;
	}
	
	/// <summary>
	/// Every OPPONENT_READY is acknowledged, repeats included, because the peer keeps resending
	/// until it sees an acknowledgement. The role is recomputed on each packet but comes out the
	/// same for the same seeds.
	/// </summary>
	public void OpponentReadyMessage (ByteStream packet) {
		float opponentHandshakeSeed=0;
		packet.Deserialize(ref opponentHandshakeSeed);
		packet.Deserialize(ref opponentBodyTex);
		packet.Deserialize(ref opponentCharacterID);
		packet.Deserialize(ref opponentBikeTex);
		if (!opponentConnected) {
			Debug.Log(">>>>>>>>> Received Opponent Ready!");
			opponentConnected = true;
		}
		ByteStream sendPacket = new ByteStream();
		sendPacket.Serialize((int)PacketType.OPPONENT_READY_ACK);
		sendPacket.Serialize(Alias());
		GameCenterMultiplayerBinding.sendRawMessageToAllPeers("MultiplayerManager","ReceivePacket",sendPacket.Bytes,true);
		// Example: our seed is 300 and the peer's is 120, so 300 > 120 makes us server, while the
		// peer tests 120 > 300 and becomes client.
		if (handshakeSeed > opponentHandshakeSeed) {
			isServer=true;
			Debug.Log("we're the server");
		} else {
			isServer=false;
			Debug.Log("we're not the server");
		}
	}
	
	/// <summary>
	/// The acknowledgement carries the sender's alias, which EndMatch uses to set winnersName.
	/// </summary>
	public void OpponentReadyAckMessage (ByteStream packet) {
		opponentReady=true;
		packet.Deserialize(ref opponentName);
		Debug.Log(">>>>>>>>> Got Opponent Ack Message");
	}
	
	public bool MatchReady() {
		return matchReady;
	}
	
	public void BeginMatch() {
		StartCoroutine("BeginMatchHelper");
	}
	
	/// <summary>
	/// The server proposes a start 4 s ahead on the shared clock and proposes again whenever that
	/// time passes without the client's confirmation. The client only waits here. The loop ends
	/// when MatchStartTime sets opponentMatchReady, and in the editor it is skipped.
	/// </summary>
	IEnumerator BeginMatchHelper() {
		matchReady=false;
		matchStartTime=-1;
		opponentInGame=false;
		Debug.Log(">>>>>>>>> Beginning match");
		while (!opponentMatchReady && !Application.isEditor) {
            if (isServer) {
                
				Debugx.DevelopmentLog("server waiting");
                // Example: at Time() 10 the server proposes 14; if no confirmation has come by
                // Time() 14.05, it proposes 18.05.
                if (matchStartTime < 0 || matchStartTime < NetworkTime.Time()) {
					if (!MultiplayerTutorial.visible) {
						ByteStream packet = new ByteStream();
						matchStartTime = NetworkTime.Time() + 4.0f;
						packet.Serialize((int)PacketType.MATCH_START_TIME);
						packet.Serialize(matchStartTime);
						Debug.Log(matchStartTime + " " + NetworkTime.Time());
						Debug.Log("sending match start time");
						//send the start time to the client
						GameCenterMultiplayerBinding.sendRawMessageToAllPeers("MultiplayerManager","ReceivePacket",packet.Bytes,true);
					}
                }
            } else {
				Debugx.DevelopmentLog("client waiting");
			}
			//otherwise we're the client. we don't need to send back a packet. just receive the server's start time
			yield return new WaitForSeconds(0.1f);
		}

		matchReady=true;
		matchActive=true;
	}
	
	//message from client to server (we're server) informing that it's ready to go
	//message from server to client (we're client) informing of game start time
	public void MatchStartTime (ByteStream packet) {
		// MATCH_START_TIME is used both ways: the server receives an empty confirmation, and the
		// client receives the time and replies with an empty packet. While the tutorial is
		// visible, the client stores the time without confirming, so the server proposes again
		// later.
		if (isServer) {
			opponentMatchReady = true;
			Debug.Log(">>>>>>>>> Opponent (client) ready to begin match " + matchStartTime);
		} else {
			packet.Deserialize(ref matchStartTime);
			if (!MultiplayerTutorial.visible) {
				opponentMatchReady = true;
				Debug.Log(">>>>>>>>> Opponent (server) ready to begin match " + matchStartTime);
				ByteStream clientPacket = new ByteStream();
				clientPacket.Serialize((int)PacketType.MATCH_START_TIME);
				GameCenterMultiplayerBinding.sendRawMessageToAllPeers("MultiplayerManager","ReceivePacket",clientPacket.Bytes,true);
			}
		}
	}
	
	/// <summary>
	/// The field order must match the sender: localTime, x, z, rotation, speed, braking flag,
	/// accelerating flag, lean. The two flags are ints where 1 means true.
	/// </summary>
	public void MotorcycleUpdate (ByteStream packet) {
		float localTime=0;
		float xpos=0;
		float zpos=0;
		float speed=0;
		Quaternion rot = new Quaternion();
		int isBraking=0;
		int isAccelerating=0;
		float leanRotation=0;
		packet.Deserialize(ref localTime);
		packet.Deserialize(ref xpos);
		packet.Deserialize(ref zpos);
		packet.Deserialize(ref rot);
		packet.Deserialize(ref speed);
		packet.Deserialize(ref isBraking);
		packet.Deserialize(ref isAccelerating);
		packet.Deserialize(ref leanRotation);
		// Updates with a localTime no newer than the last applied one are dropped. Example: after
		// 5.1 has been applied, a late 5.0 is ignored, and a 5.2 yields a delta of 0.1.
		if (GameManager.i.GameActive && (GameManager.i.Opponent != null) && localTime > lastMotorcycleUpdateTime) {
			Motorcycle moto = GameManager.i.Opponent;
			Vector3 pos = moto.transform.position;
			//update the lane position of the motorcycle
			pos.x=xpos;
			// Only the server takes the opponent's z; the client keeps the opponent's current z
			// and updates just the lane x.
			if (SingletonScript<MultiplayerManager>.i.isServer) {
				pos.z=zpos;
			}
			moto.rigidbody.MoveRotation(rot);
			moto.isBraking = isBraking == 1;
			moto.isAccelerating = isAccelerating == 1;
			moto.SetLeanRotation(leanRotation);
			moto.MultiplayerUpdateTargets(pos,rot,speed,localTime - lastMotorcycleUpdateTime);
			lastMotorcycleUpdateTime = localTime;
		}	
	}
	
	/// <summary>
	/// The reply is sent once per match, while opponentInGame was still false, so the two peers
	/// answer each other once instead of echoing forever.
	/// </summary>
	public void OpponentStartedGame () {
		bool alreadyInGame = opponentInGame;
		opponentInGame = true;
		Debugx.DevelopmentLog("opponent in game");
		//respond with a message here to indicate that we have started the game as well
		//in case the opponent is not receiving the messages we are sending ingame
		if (!alreadyInGame && GameManager.Exists() && GameManager.i.Player != null) {
			ByteStream packet = new ByteStream();
			packet.Serialize((int)PacketType.OPPONENT_IN_GAME);
			GameCenterMultiplayerBinding.sendRawMessageToAllPeers("MultiplayerManager","ReceivePacket",packet.Bytes,true);
		}
	}
	
	/// <summary>
	/// The packet holds no counts, so exactly CarPoolCount, then HazardPoolCount, then
	/// RoadBlockPoolCount ints are read. The local pool sizes must equal the sender's, or the lists
	/// shift.
	/// </summary>
	public void PreSpawnObjects (ByteStream packet) {
		List<int> cars = new List<int>();
		List<int> hazards = new List<int>();
		List<int> roadBlocks = new List<int>();
		for (int i=0; i<HighwayManager.i.CarPoolCount; i++) {
			int car=0;
			packet.Deserialize(ref car);
			Debug.Log(car);
			cars.Add(car);
		}
		for (int i=0; i<HighwayManager.i.HazardPoolCount; i++) {
			int hazard=0;
			packet.Deserialize(ref hazard);
			Debug.Log(hazard);
			hazards.Add(hazard);
		}
		for (int i=0; i<HighwayManager.i.RoadBlockPoolCount; i++) {
			int roadBlock=0;
			packet.Deserialize(ref roadBlock);
			Debug.Log(roadBlock);
			roadBlocks.Add(roadBlock);
		}
		Debug.Log("got message to prespawn objects");
		HighwayManager.i.PreSpawnObjects(cars,hazards,roadBlocks);
	}

	public void IncreaseSpeed (ByteStream packet) {
		float newSpeed=0;
		packet.Deserialize(ref newSpeed);
		GameManager.i.SetMultiplayerSpeed(newSpeed);
	}
	
	public void SpawnObject (ByteStream packet) {
		int type = 0;
		int index = 0;
		int laneNumber = 0;
		float laneOffset=0;
		float secondsUntilSignal=0;
		float secondsUntilLaneChange=0;
		float time=0;
		// The read order must match the sender's write order for these seven fields.
		packet.Deserialize(ref type);
		packet.Deserialize(ref index);
		packet.Deserialize(ref laneNumber);
		packet.Deserialize(ref laneOffset);
		packet.Deserialize(ref secondsUntilSignal);
		packet.Deserialize(ref secondsUntilLaneChange);
		packet.Deserialize(ref time);
		HighwayManager.i.SpawnObjectAtTime(type,index,laneNumber,laneOffset,secondsUntilSignal,secondsUntilLaneChange,time,true);
	}

	public void Score (ByteStream packet) {
		// The packet body is not read; the point goes to the opponent.
		GameManager.i.Score(GameManager.i.Opponent);
		Debug.Log(">>>>>>>>> Other player scored");
	}

	/// <summary>
	/// The meaning of winner depends on the reason. For HighScore and PlayerLeft it names the
	/// winner. For Crash it names the crasher, so the other player wins. Example: Crash with the
	/// opponent gives winnersName = Alias(). Any other reason leaves winnersName as it is. The
	/// matchActive guard keeps the first result of a match.
	/// </summary>
	public void EndMatch (MatchEnd endReason, Motorcycle winner) {
		if (!matchActive) return;
		
		if (endReason == MatchEnd.HighScore || endReason == MatchEnd.PlayerLeft) {
			if (winner == GameManager.i.Player) {
				winnersName = Alias();
			} else {
				winnersName = opponentName;
			}
		} else if (endReason == MatchEnd.Crash) {
			if (winner == GameManager.i.Player) {
				winnersName = opponentName;
			} else {
				winnersName = Alias();
			}
		}
		// Clearing rematchReady lets Rematch start a new wait for the next match.
		rematchReady=false;
		matchActive = false;
	}
	
	public void Crash (ByteStream packet) {
		if (!matchActive) return;
		// The reason text comes from the packet and is kept for display through endGameReason.
		packet.Deserialize(ref endGameReason);
		GameManager.i.Opponent.Crash();
		EndMatch(MatchEnd.Crash,GameManager.i.Opponent);
		Debug.Log(">>>>>>>>> Other player crashed");
	}
	
	/// <summary>
	/// The peer is told first, the Game Center match is closed next, and Disconnect(true) then
	/// records the local player as the one who left.
	/// </summary>
	public void LeaveMatch () {
		Debug.Log("leaving match");
		ByteStream packet = new ByteStream();
		packet.Serialize((int)PacketType.DISCONNECT);
		GameCenterMultiplayerBinding.sendRawMessageToAllPeers("MultiplayerManager","ReceivePacket",packet.Bytes,true);
		GameCenterMultiplayerBinding.disconnectFromMatch();
		Disconnect(true);
	}
	
	public void Rematch () {
		// The guard stops a second wait from starting while a rematch request is pending.
		if (rematchReady) return;
		Debug.Log (">>>>>>>>>>> Player Wants Rematch");
		Reset(true);
		lastMotorcycleUpdateTime=0;
		StartCoroutine("WaitForRematch");
	}
	
	/// <summary>
	/// Our request is sent once, and then the coroutine waits frame by frame for the peer's. If the
	/// peer's request arrived earlier, the loop exits at once. opponentWantsRematch is cleared
	/// afterwards, so the next rematch needs a new request.
	/// </summary>
	IEnumerator WaitForRematch() {
		rematchReady=true;
		ByteStream packet = new ByteStream();
		packet.Serialize((int)PacketType.OPPONENT_WANTS_REMATCH);
		GameCenterMultiplayerBinding.sendRawMessageToAllPeers("MultiplayerManager","ReceivePacket",packet.Bytes,true);
		Debug.Log("waiting for rematch");
		while (!opponentWantsRematch && !Application.isEditor) {
			Debugx.DevelopmentLog("rematch status: " + opponentWantsRematch);
			yield return null;
		}
		Debug.Log("waiting for rematch2");
		matchActive = true;
		GameManager.i.Rematch();
		opponentWantsRematch = false;
	}
	
	public bool WaitingForRematch() {
		// True only between our request and the peer's.
		return rematchReady && !opponentWantsRematch;
	}
	
	public void OpponentWantsRematch () {
		opponentWantsRematch = true;
		Debug.Log(">>>>>>>>> Other player wants rematch");
	}

	/// <summary>
	/// Serves both a local leave and a remote DISCONNECT packet. The connected guard makes it run
	/// once per connection. During an active game the side that left loses: a local leave makes the
	/// opponent the winner. All three coroutines are then stopped by name.
	/// </summary>
	void Disconnect(bool localDisconnect=false) {
		if (!connected) return;
		if (matchActive && GameManager.i.GameActive) {
			endGameReason = localDisconnect ? "you left" : "opponent disconnected";
			EndMatch(MatchEnd.PlayerLeft,localDisconnect ? GameManager.i.Opponent : GameManager.i.Player);
			GameManager.i.EndGame();
		}
		connected = false;
		matchReady=false;
		matchActive=false;
		Debug.Log("opponent disconnected");
		StopCoroutine("WaitForMatchConnect");
		StopCoroutine("BeginMatchHelper");
		StopCoroutine("WaitForRematch");
		if (FindObjectOfType(typeof(TitleManager)) != null) {
			TitleManager.i.ResetMenu(2.0f);
		}
	}
	
	public Motorcycle WinnerMotorcycle () {
		// The winner is found by alias, so if both aliases are equal the local player's prefab is
		// returned.
		if (winnersName == Alias()) {
			return CharacterManager.i.PlayerMotorcyclePrefab();
		} else {
			return CharacterManager.i.OpponentMotorcyclePrefab();
		}
	}
	
	public int WinnerCharacterID () {
		if (winnersName == Alias()) {
			return CharacterManager.i.SelectedCharacterID;
		} else {
			return OpponentCharacterID;
		}
	}

	void OnApplicationQuit () {
		// Quitting during a match sends DISCONNECT so the peer does not wait.
		if (matchActive) {
			LeaveMatch();
		}
	}
}

/// <summary>
/// Orders clock-sync samples by their ping in z, compared at millisecond resolution. Example: z
/// values 0.0123 and 0.0127 become 12 and 13, so the first sorts before the second.
/// </summary>
public class PingSorter : IComparer<Vector3> {
	public int Compare (Vector3 x, Vector3 y) {
		return Mathf.RoundToInt(x.z*1000)-Mathf.RoundToInt(y.z*1000);
	}
}
