/*
 * Keeps two highway segments leapfrogging ahead of the player and feeds traffic from fixed pools
 * of cars, hazards and roadblocks. NewGame places the segments, then NewGameHelper builds the
 * prefab index lists and PreSpawnObjects instantiates the pools and starts the spawn coroutines.
 * Each coroutine loops forever, picks a free pool entry and calls SpawnObject, which places it 200
 * units ahead of the leading rider. In multiplayer the server broadcasts each spawn with a fire
 * time, and both peers run it through SpawnObjectAtTime so the same entry appears at once. The
 * roadblock loop raises spawningRoadBlock, which pauses the car and hazard loops during its
 * opening wait.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HighwayManager : SingletonScript<HighwayManager>
{
	public Transform vehiclesTransform;
	public Transform backgroundTransform;
	public Transform hazardTransform;
	public Transform roadBlocksTransform;

	/// <summary>
	/// Also selects the highway prefab (laneCount 2 uses element 0, 3 uses element 1) and sets lane
	/// positions; lanes run 1..laneCount with shoulders at 0 and laneCount + 1.
	/// </summary>
	public int laneCount = 2;

	public Car[] botPrefabs;
	public Hazard[] hazardPrefabs;
	public Highway[] highwayPrefabs;
	private Highway highway;
	private Highway highwayAlt;
	public PoliceCar policePrefab;
	public RoadBlock[] roadBlockPrefabs;

	private List<Car> carsList;
	private List<Hazard> hazardsList;
	private List<RoadBlock> roadBlocksList;

	private Vector3 initialHighwayPos;
	private Quaternion initialHighwayRot;

	public List<Car> CarsList
	{
		get
		{
			return carsList;
		}
	}
	public List<Hazard> HazardsList
	{
		get
		{
			return hazardsList;
		}
	}
	public List<RoadBlock> RoadBlocksList
	{
		get
		{
			return roadBlocksList;
		}
	}

	/// <summary>
	/// Set by SpawnRoadBlockHelper during its opening wait; the car and hazard loops spin on it
	/// before scheduling their next spawn.
	/// </summary>
	private bool spawningRoadBlock;

	/// <summary>
	/// Pool sizes are fixed; the prespawn index lists and PreSpawnObjects both loop exactly these
	/// counts, so list lengths must match them.
	/// </summary>
	public int CarPoolCount
	{
		get
		{
			return 30;
		}
	}
	public int HazardPoolCount
	{
		get
		{
			return 12;
		}
	}
	public int RoadBlockPoolCount
	{
		get
		{
			return 12;
		}
	}

	/// <summary>
	/// Recounted every physics step in FixedUpdate so DistanceToNextRoadBlock can return early when
	/// none are enabled.
	/// </summary>
	private int roadblocksActive;

	/// <summary>
	/// Set by EmergencyVehicleIncoming and cleared only by NewGame.
	/// </summary>
	public bool inPursuit = false;

	void Awake()
	{
		carsList = new List<Car>();
		hazardsList = new List<Hazard>();
		roadBlocksList = new List<RoadBlock>();

		initialHighwayPos = new Vector3(0.0f, -4.052727f, 31.24525f);
		initialHighwayRot = Quaternion.Euler(0.0f, -180.0f, 0.0f);
	}

	public void NewGame()
	{
		inPursuit = false;

		if (highway == null)
		{
			// The second segment starts at the first one's end transform so the two meet with no
			// gap.
			highway = (Highway)Instantiate(highwayPrefabs[laneCount - 2], initialHighwayPos, initialHighwayRot);

			highwayAlt = (Highway)Instantiate(highwayPrefabs[laneCount - 2], highway.end.position, highway.end.rotation);
		}
		else
		{
			// On later games the existing segments are reused and only moved back to the start
			// pose.
			highway.transform.position = initialHighwayPos;
			highway.transform.rotation = initialHighwayRot;
			highwayAlt.transform.position = highway.end.position;
			highwayAlt.transform.rotation = highway.end.rotation;
		}
		highway.Show();
	}
	public void NewGameHelper()
	{
		// Both spawners are armed and the first segment marked main, which MoveHighways relies on
		// to decide which segment to move next.
		highway.spawner.isactive = true;
		highwayAlt.spawner.isactive = true;
		highway.isMain = true;
		highwayAlt.isMain = false;

		//if in multiplayer, only let one of the players spawn the prespawned objects, and give the randoms to the other through the network

		if (!GameManager.i.MultiplayerGame || MultiplayerManager.i.isServer)
		{
			List<int> carIndexList = new List<int>();
			List<int> hazardIndexList = new List<int>();
			List<int> roadBlockIndexList = new List<int>();

			Debugx.DevelopmentLog("ng11");
			// Indices cycle through the prefabs round robin, e.g. with 3 bot prefabs the car list
			// is 0,1,2,0,1,2,... for all 30 entries.
			for (int i = 0; i < CarPoolCount; i++)
			{
				int carIndex = i % botPrefabs.Length;
				carIndexList.Add(carIndex);
			}
			for (int i = 0; i < HazardPoolCount; i++)
			{
				int hazardIndex = i % hazardPrefabs.Length;
				hazardIndexList.Add(hazardIndex);
			}
			for (int i = 0; i < RoadBlockPoolCount; i++)
			{
				int roadBlockIndex = i % roadBlockPrefabs.Length;
				roadBlockIndexList.Add(roadBlockIndex);
			}

			Debugx.DevelopmentLog("ng12");
			if (GameManager.i.MultiplayerGame && MultiplayerManager.i.isServer)
			{
				ByteStream bs = new ByteStream();
				// Packet holds the type tag, then 30 car, 12 hazard and 12 roadblock indices in
				// that order, with no counts written.
				bs.Serialize((int)PacketType.PRE_SPAWN_OBJECTS);

				foreach (int i in carIndexList)
				{
					bs.Serialize(i);
				}
				foreach (int i in hazardIndexList)
				{
					bs.Serialize(i);
				}
				foreach (int i in roadBlockIndexList)
				{
					bs.Serialize(i);
				}
				Debugx.DevelopmentLog("sending prespawn message");
				GameCenterMultiplayerBinding.sendRawMessageToAllPeers("MultiplayerManager", "ReceivePacket", bs.Bytes, true);
			}

			PreSpawnObjects(carIndexList, hazardIndexList, roadBlockIndexList);
		}
	}

	public void PreSpawnObjects(List<int> carIndexList, List<int> hazardIndexList, List<int> roadBlockIndexList)
	{
		for (int i = 0; i < CarPoolCount; i++)
		{
			int carIndex = carIndexList[i];

			Car car;
			//occassionaly spawn a police outfit
			if (GameManager.i.GameType == GameType.Fugitive && i % 8 == 0)
			{
				car = (Car)Instantiate(policePrefab);
			}
			else
			{
				car = (Car)Instantiate(botPrefabs[carIndex]);
			}
			car.transform.parent = vehiclesTransform;
			car.Setup();

			// Pool order defines the index that SpawnObject and network packets refer to, so every
			// peer must build the lists in the same order.
			carsList.Add(car);
		}
		for (int i = 0; i < HazardPoolCount; i++)
		{
			int hazardIndex = hazardIndexList[i];

			Hazard hazard = (Hazard)Instantiate(hazardPrefabs[hazardIndex]);
			hazard.transform.parent = hazardTransform;
			hazard.Setup();

			hazardsList.Add(hazard);
		}
		for (int i = 0; i < RoadBlockPoolCount; i++)
		{
			int roadBlockIndex = roadBlockIndexList[i];

			RoadBlock roadBlock = (RoadBlock)Instantiate(roadBlockPrefabs[roadBlockIndex]);
			roadBlock.transform.parent = roadBlocksTransform;
			roadBlock.Setup();

			roadBlocksList.Add(roadBlock);
		}
		// Only single player or the server runs spawn loops; the other peer only spawns through
		// received packets.
		if (!GameManager.i.MultiplayerGame || MultiplayerManager.i.isServer)
		{
			if (GameManager.i.GameType == GameType.Fugitive)
			{
				StartCoroutine("SpawnCarHelper");
				StartCoroutine("SpawnHazardHelper");
				StartCoroutine("SpawnRoadBlockHelper");
			}
			else
			{
				StartCoroutine("SpawnCarHelper");
				StartCoroutine("SpawnHazardHelper");
			}
		}

		Debugx.DevelopmentLog("prespawning objects");
	}

	IEnumerator SpawnCarHelper()
	{
		// In multiplayer, waits each frame until the match reports ready, then adds a delay; the
		// extra 9 s applies only to a first single player run.
		while (GameManager.i.MultiplayerGame && !MultiplayerManager.i.MatchReady())
		{
			yield return null;
		}
		bool needsWait = (!GameManager.i.MultiplayerGame && GameManager.i.FirstRunOfSession);
		if (needsWait)
		{
			yield return new WaitForSeconds(9.0f);
		}
		yield return new WaitForSeconds(1.0f);

		while (true)
		{
			//find an empty car
			int carNum = -1;
			int backCar = -1;
			// Up to 200 random probes; the first dead, unreserved car wins, and otherwise backCar
			// ends as the probed car with the smallest z.
			for (int i = 0; i < 200; i++)
			{
				int rand = Random.Range(0, carsList.Count);
				if (!carsList[rand].IsAlive() && !carsList[rand].IsReserved())
				{
					carNum = rand;
					break;
				}
				//if it's farther back than the farthest back yet, save it for later
				else if (backCar != -1)
				{
					if (carsList[rand].transform.position.z >= carsList[backCar].transform.position.z)
					{
						continue;
					}
				}
				backCar = rand;
			}
			//if you couldn't find an empty car, use the car that was most behind you
			if (carNum == -1 && GameManager.i.GameState == GameState.Playing)
			{
				carNum = backCar;
				Debugx.DevelopmentLog("no cars available");
			}

			if (carNum != -1)
			{
				int laneNumber = GetRandomLane(true);
				float laneOffset = Car.LaneOffset();
				float secondsUntilSignal = Random.Range(0.0f, 5.0f);
				float secondsUntilLaneChange = Random.Range(0.0f, 1.5f);

				if (!GameManager.i.MultiplayerGame)
				{
					SpawnObject(0, carNum, laneNumber, laneOffset, secondsUntilSignal, secondsUntilLaneChange);
				}
				else
				{
					// The fire time is 2 s ahead of network time, giving the packet time to reach
					// the other peer before both spawn.
					SpawnObjectAtTime(0, carNum, laneNumber, laneOffset, secondsUntilSignal, secondsUntilLaneChange, (NetworkTime.Time() + 2.0f));
				}
			}

			//carryout roadblock spawning code
			while (spawningRoadBlock)
			{
				yield return null;
			}

			//set up next spawn
			float playerSpeed = GameManager.i.Player.Speed;
			if (GameManager.i.MultiplayerGame)
			{
				playerSpeed = GameManager.i.MultiplayerMotorcycleSpeed;
			}
			// Delay shrinks with speed: below 85 it is 5.5 s, above 200 it is 0.52 s, and at 142.5
			// it is 3.01 s, randomised up to 3.61 s; dividing by laneCount * 0.5 leaves 2 lanes
			// unchanged and gives 2.01 to 2.41 s with 3 lanes.
			float createCarsSpeed = Mathf.Lerp(5.5f, 0.52f, Mathf.InverseLerp(85.0f, 200.0f, playerSpeed));
			float createInSeconds = Random.Range(createCarsSpeed, createCarsSpeed * 1.2f);
			createInSeconds /= laneCount * 0.5f;

			yield return new WaitForSeconds(createInSeconds);
		}
	}

	IEnumerator SpawnHazardHelper()
	{
		while (GameManager.i.MultiplayerGame && !MultiplayerManager.i.MatchReady())
		{
			yield return null;
		}
		bool needsWait = (!GameManager.i.MultiplayerGame && GameManager.i.FirstRunOfSession);
		if (needsWait)
		{
			yield return new WaitForSeconds(9.0f);
		}
		yield return new WaitForSeconds(3.0f);

		while (true)
		{
			// Each tick has a one in three chance to try a hazard; a failed 200-probe search just
			// skips the tick.
			if (Random.Range(0, 3) == 0)
			{
				for (int i = 0; i < 200; i++)
				{
					int rand = Random.Range(0, hazardsList.Count);
					if (!hazardsList[rand].IsAlive() && !hazardsList[rand].IsReserved())
					{
						// Hazards always get a shoulder lane from GetRandomLane(false).
						int laneNumber = GetRandomLane(false);
						float laneOffset = 0;

						if (!GameManager.i.MultiplayerGame)
						{
							SpawnObject(1, rand, laneNumber, laneOffset, 0, 0);
						}
						else
						{
							SpawnObjectAtTime(1, rand, laneNumber, laneOffset, 0, 0, (NetworkTime.Time() + 2.0f));
						}
						break;
					}
				}
			}

			//carryout roadblock spawning code
			while (spawningRoadBlock)
			{
				yield return null;
			}

			//set up next spawn
			float playerSpeed = GameManager.i.Player.Speed;
			if (GameManager.i.MultiplayerGame)
			{
				playerSpeed = GameManager.i.MultiplayerMotorcycleSpeed;
			}
			// Same scaling as cars but between 2.0 s and 0.4 s.
			float createCarsSpeed = Mathf.Lerp(2.0f, 0.4f, Mathf.InverseLerp(85.0f, 200.0f, playerSpeed));
			float createInSeconds = Random.Range(createCarsSpeed, createCarsSpeed * 1.2f);
			createInSeconds /= laneCount * 0.5f;

			yield return new WaitForSeconds(createInSeconds);
		}
	}

	/// <summary>
	/// Same search and fallback as SpawnCarHelper, with a longer signal range and hazard-style
	/// timing.
	/// </summary>
	IEnumerator SpawnPoliceHelper()
	{
		while (GameManager.i.MultiplayerGame && !MultiplayerManager.i.MatchReady())
		{
			yield return null;
		}
		bool needsWait = (!GameManager.i.MultiplayerGame && GameManager.i.FirstRunOfSession);
		if (needsWait)
		{
			yield return new WaitForSeconds(9.0f);
		}
		yield return new WaitForSeconds(3.0f);

		while (true)
		{
			//find an empty car
			int carNum = -1;
			int backCar = -1;
			for (int i = 0; i < 200; i++)
			{
				int rand = Random.Range(0, carsList.Count);
				if (!carsList[rand].IsAlive() && !carsList[rand].IsReserved())
				{
					carNum = rand;
					break;
				}
				//if it's farther back than the farthest back yet, save it for later
				else if (backCar != -1)
				{
					if (carsList[rand].transform.position.z >= carsList[backCar].transform.position.z)
					{
						continue;
					}
				}
				backCar = rand;
			}
			//if you couldn't find an empty car, use the car that was most behind you
			if (carNum == -1 && GameManager.i.GameState == GameState.Playing)
			{
				carNum = backCar;
				Debugx.DevelopmentLog("no cars available");
			}

			if (carNum != -1)
			{
				int laneNumber = GetRandomLane(true);
				float laneOffset = Car.LaneOffset();
				float secondsUntilSignal = Random.Range(0.0f, 8.0f);
				float secondsUntilLaneChange = Random.Range(0.0f, 1.5f);

				if (!GameManager.i.MultiplayerGame)
				{
					SpawnObject(0, carNum, laneNumber, laneOffset, secondsUntilSignal, secondsUntilLaneChange);
				}
				else
				{
					SpawnObjectAtTime(0, carNum, laneNumber, laneOffset, secondsUntilSignal, secondsUntilLaneChange, (NetworkTime.Time() + 2.0f));
				}
			}

			//carryout roadblock spawning code
			while (spawningRoadBlock)
			{
				yield return null;
			}

			//set up next spawn
			float playerSpeed = GameManager.i.Player.Speed;
			if (GameManager.i.MultiplayerGame)
			{
				playerSpeed = GameManager.i.MultiplayerMotorcycleSpeed;
			}
			float createCarsSpeed = Mathf.Lerp(2.0f, 0.4f, Mathf.InverseLerp(85.0f, 200.0f, playerSpeed));
			float createInSeconds = Random.Range(createCarsSpeed, createCarsSpeed * 1.2f);
			createInSeconds /= laneCount * 0.5f;

			yield return new WaitForSeconds(createInSeconds);
		}
	}

	IEnumerator SpawnRoadBlockHelper()
	{
		while (GameManager.i.MultiplayerGame && !MultiplayerManager.i.MatchReady())
		{
			yield return null;
		}
		bool needsWait = (!GameManager.i.MultiplayerGame && GameManager.i.FirstRunOfSession);
		if (needsWait)
		{
			yield return new WaitForSeconds(5.0f);
		}
		yield return new WaitForSeconds(10.0f);

		while (true)
		{
			float playerSpeed = GameManager.i.Player.Speed;
			if (GameManager.i.MultiplayerGame)
			{
				playerSpeed = GameManager.i.MultiplayerMotorcycleSpeed;
			}
			//wait the opening time
			spawningRoadBlock = true;
			// The opening wait runs from 8 s at speed 85 down to 1.5 s at 200, with car and hazard
			// spawning held for its length.
			yield return new WaitForSeconds(Mathf.Lerp(8f, 1.5f, Mathf.InverseLerp(85.0f, 200.0f, playerSpeed)));
			spawningRoadBlock = false;

			//spawn one
			for (int i = 0; i < 200; i++)
			{
				int rand = Random.Range(0, roadBlocksList.Count);
				if (!roadBlocksList[rand].IsAlive() && !roadBlocksList[rand].IsReserved())
				{
					int laneNumber = GetRandomLane(false);
					float laneOffset = 0;

					if (!GameManager.i.MultiplayerGame)
					{
						SpawnObject(2, rand, laneNumber, laneOffset, 0, 0);
					}
					else
					{
						SpawnObjectAtTime(2, rand, laneNumber, laneOffset, 0, 0, (NetworkTime.Time() + 2.0f));
					}

					break;
				}
			}

			// Gap to the next roadblock cycle runs from 30 s down to 10 s, randomised up to 20%
			// longer and divided by laneCount * 0.5.
			float createCarsSpeed = Mathf.Lerp(30.0f, 10.0f, Mathf.InverseLerp(85.0f, 200.0f, playerSpeed));
			float createInSeconds = Random.Range(createCarsSpeed, createCarsSpeed * 1.2f);
			createInSeconds /= (laneCount * 0.5f);

			yield return new WaitForSeconds(createInSeconds);
		}
	}

	//called either around when the player hits a highway spawning collider, or when a multiplayer peer sends a packet through
	public void SpawnObject(int type, int index, int laneNumber, float laneOffset, float secondsUntilSignal, float secondsUntilLaneChange)
	{
		//don't spawn any random objects when the game is already over
		if (GameManager.i.MultiplayerGame && !GameManager.i.GameActive)
		{
			return;
		}

		//if remote packet is garbage or unforeseen circumstances
		if (type == 0 && index >= carsList.Count)
		{
			return;
		}
		else if (type == 1 && index >= hazardsList.Count)
		{
			return;
		}
		else if (type == 2 && index >= roadBlocksList.Count)
		{
			return;
		}

		//find the motorcycle to use as a reference if the players have different speeds (some powerups)
		Motorcycle motorcycle = GameManager.i.Player;
		if (GameManager.i.MultiplayerGame)
		{
			//find out who's farther ahead
			if (GameManager.i.Opponent.transform.position.z > GameManager.i.Player.transform.position.z)
			{
				motorcycle = GameManager.i.Opponent;
			}
		}

		float zDifference = motorcycle.transform.position.z;

		// While crashing, the ragdoll body's z is used when a ragdoll exists, since it keeps
		// moving forward.
		if (GameManager.i.GameState == GameState.Crashing)
		{
			if (motorcycle.RiderRagdoll != null)
			{
				zDifference = motorcycle.RiderRagdoll.body.transform.position.z;
			}
		}
		const float spawnHighwayAheadDistance = 200.0f;

		if (type == 0)
		{
			// Cars get x 0 and place themselves from laneNumber and laneOffset inside Show.
			Vector3 carPos = new Vector3(0, highway.transform.position.y, zDifference + spawnHighwayAheadDistance);
			carsList[index].Show(carPos, laneNumber, laneOffset, secondsUntilSignal, secondsUntilLaneChange);
		}
		else if (type == 1)
		{
			// Hazards are put straight on their lane's x position.
			Vector3 hazardPos = new Vector3(LaneNumberToPosition(laneNumber), highway.transform.position.y, zDifference + spawnHighwayAheadDistance);
			hazardsList[index].Show(hazardPos, laneNumber);
		}
		else if (type == 2)
		{
			// Roadblocks are placed at x 0 and y 0, not at the highway height.
			Vector3 roadBlockPos = new Vector3(0, 0, zDifference + spawnHighwayAheadDistance);
			roadBlocksList[index].Show(roadBlockPos);
		}
	}

	//used for multiplayer games
	public void SpawnObjectAtTime(int type, int index, int laneNumber, float laneOffset, float secondsUntilSignal, float secondsUntilLaneChange, float time, bool remote = false)
	{
		//tell the other player to spawn it too
		if (!remote)
		{
			ByteStream bs = new ByteStream();
			bs.Serialize((int)PacketType.SPAWN_OBJECT);

			bs.Serialize(type);
			bs.Serialize(index);
			bs.Serialize(laneNumber);
			bs.Serialize(laneOffset);
			bs.Serialize(secondsUntilSignal);
			bs.Serialize(secondsUntilLaneChange);
			bs.Serialize(time);
			GameCenterMultiplayerBinding.sendRawMessageToAllPeers("MultiplayerManager", "ReceivePacket", bs.Bytes, true);
		}

		StartCoroutine(SpawnObjectAtTimeHelper(type, index, laneNumber, laneOffset, secondsUntilSignal, secondsUntilLaneChange, time));
	}

	IEnumerator SpawnObjectAtTimeHelper(int type, int index, int laneNumber, float laneOffset, float secondsUntilSignal, float secondsUntilLaneChange, float time)
	{
		float waitTime = 0;

		//if remote packet is garbage or unforeseen circumstances
		if (type == 0 && index >= carsList.Count)
		{
			Debug.Log("car index too large: " + index);
		}
		else if (type == 1 && index >= hazardsList.Count)
		{
			Debug.Log("hazard index too large: " + index);
		}
		else if (type == 2 && index >= roadBlocksList.Count)
		{
			Debug.Log("roadblock index too large: " + index);
		}

		//if remote packet is garbage or unforeseen circumstances
		if (type == 0 && index >= carsList.Count)
		{
			yield break;
		}
		else if (type == 1 && index >= hazardsList.Count)
		{
			yield break;
		}
		else if (type == 2 && index >= roadBlocksList.Count)
		{
			yield break;
		}

		//save it in the reserve state
		if (type == 0)
		{
			carsList[index].Reserve();
		}
		else if (type == 1)
		{
			hazardsList[index].Reserve();
		}
		else if (type == 2)
		{
			roadBlocksList[index].Reserve();
		}

		//don't actually do anything until we wait for this many second until the fire time has come
		while (NetworkTime.Time() < time)
		{
			// Gives up once more than 5 s of frame time has passed while the match is active,
			// leaving the entry reserved.
			if (waitTime > 5.0f && MultiplayerManager.i.MatchActive)
			{
				Debug.Log("wait time too long, bailing on: " + type);
				yield break;
			}
			waitTime += Time.deltaTime;
			yield return null;
		}

		//then actually spawn the vehicle(s)
		SpawnObject(type, index, laneNumber, laneOffset, secondsUntilSignal, secondsUntilLaneChange);
	}

	void LateUpdate()
	{
		//always keep background trees relatively still relative to player
		Vector3 backgroundPos = backgroundTransform.position;
		// Pins the background 400 units ahead of the camera each frame, after movement has run.
		backgroundPos.z = GameCamera.i.CameraTransform.position.z + 400;
		backgroundTransform.position = backgroundPos;
	}

	void FixedUpdate()
	{
		roadblocksActive = 0;
		for (int i = 0; i < roadBlocksList.Count; i++)
		{
			// Counts roadblock components with enabled set, whatever their position.
			if (roadBlocksList[i].enabled)
			{
				roadblocksActive++;
			}
		}
	}

	public void EmergencyVehicleIncoming()
	{
		foreach (Car car in carsList)
		{
			car.EmergencyVehicleIncoming();
		}
		inPursuit = true;
	}

	public void EndGame()
	{
		//get rid of props
		foreach (Car car in carsList)
		{
			// These calls destroy the pool components; the lists are then cleared so the next
			// PreSpawnObjects, which only appends, refills from empty.
			Destroy(car);
		}
		foreach (Hazard hazard in hazardsList)
		{
			Destroy(hazard);
		}
		foreach (RoadBlock roadBlock in roadBlocksList)
		{
			Destroy(roadBlock);
		}
		carsList.Clear();
		hazardsList.Clear();
		roadBlocksList.Clear();

		// Also stops any pending SpawnObjectAtTimeHelper, so queued spawns never fire into the
		// cleared pools.
		StopAllCoroutines();
	}

	public void HitSpawner(Collider collider)
	{
		//if we're just hitting the rider, not the body, ignore it
		if (GameManager.i.GameState == GameState.Crashing && collider.gameObject.layer == 16)
		{
			MoveHighways();
		}
		//if we're still on the bike, only let us respawn
		else if (GameManager.i.GameState != GameState.Crashing && collider.gameObject.layer == 9)
		{
			MoveHighways();
		}
	}
	void MoveHighways()
	{
		//do that wonderful highway shifting
		if (highway.isMain)
		{
			highwayAlt.transform.position = new Vector3(0, highway.end.position.y, highway.end.position.z);
			highway.isMain = false;
			highwayAlt.isMain = true;
			highwayAlt.Show();
			highwayAlt.spawner.isactive = true;
		}
		else
		{
			highway.transform.position = new Vector3(0, highwayAlt.end.position.y, highwayAlt.end.position.z);
			highway.isMain = true;
			highway.Show();
			highwayAlt.isMain = false;
			highway.spawner.isactive = true;
		}
	}

	//the closer to zero the more danger, and the roadblock system uses the distance to adjust sound, shake, potential crash
	public float DistanceToNextRoadBlock(float zPos)
	{
		//if they are all disabled, there's no danger
		if (roadblocksActive == 0)
		{
			// -100 is a sentinel meaning no roadblock is in play.
			return -100;
		}
		// Works on a copy so the pool order, which packet indices depend on, is not changed.
		List<RoadBlock> sortedRoadblocks = new List<RoadBlock>(roadBlocksList);
		//remove all the roadblocks that are behind you
		sortedRoadblocks.RemoveAll(delegate(RoadBlock arg)
		{
			return arg.transform.position.z < zPos;
		});
		//sort them based on how close they are
		sortedRoadblocks.Sort(delegate(RoadBlock a, RoadBlock b)
		{
			return a.transform.position.z.CompareTo(b.transform.position.z);
		});
		//it's too far ahead if there's no more enabled roadblocks
		if (sortedRoadblocks.Count > 0)
		{
			// E.g. roadblocks at z 50, 120 and 300 with zPos 100: 50 is dropped, 120 sorts first
			// and 20 is returned.
			return sortedRoadblocks[0].transform.position.z - zPos;
		}
		else
		{
			return -100;
		}
	}

	public int GetRandomLane(bool forCar)
	{
		int laneNumber = 0;

		if (forCar)
		{
			// Integer Random.Range excludes the max, so this yields 1..laneCount; outside
			// Fugitive, one spawn in five is moved to a shoulder, either side equally.
			laneNumber = Random.Range(1, laneCount + 1);
			//if it's not fugitive, occuassionally make the car occupy the shoulder
			if (GameManager.i.GameType != GameType.Fugitive && Random.Range(0, 5) == 0)
			{
				laneNumber = (Random.Range(0, 2) == 0) ? 0 : laneCount + 1;
			}
		}
		//only let hazards occupy the shoulder lanes
		else
		{
			laneNumber = (Random.Range(0, 2) == 0) ? 0 : laneCount + 1;
		}

		return laneNumber;
	}

	public float LaneNumberToPosition(int lane)
	{
		// Index is the lane number with shoulders at both ends; e.g. with 2 lanes, lane 0 is -11
		// and lane 3 is 11; other lane counts return -1.
		if (laneCount == 2)
		{
			float[] positions = {
				-11,
				-4,
				4,
				11,
			};
			return positions[lane];
		}
		else if (laneCount == 3)
		{
			float[] positions = {
				-17,
				-10,
				0,
				10,
				17,
			};
			return positions[lane];
		}
		else
		{
			return -1;
		}
	}

	public bool LaneIsShoulder(int laneNumber)
	{
		return (laneNumber == 0 || laneNumber == laneCount + 1);
	}

	public int ClosestAvailableLane(int laneNumber)
	{
		//move one lane in the random direction, then subtract that direction until you're not in a shoulder
		int laneChange = (Random.Range(0, 2) == 0) ? 1 : -1;
		if (LaneIsShoulder(laneNumber + laneChange))
		{
			return laneNumber - laneChange;
		}
		else
		{
			return laneNumber + laneChange;
		}
	}
}
