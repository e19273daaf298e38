/*
 * Drives one race motorcycle. Awake sets up the animation layers and a separate booster audio
 * source. The Start coroutine spawns a hidden rider ragdoll, waits out an intro delay (and, in
 * multiplayer, until the match is ready), then plays a drive-in swerve or a wheelie. Each physics
 * step, FixedUpdate turns the current speed into a forward rigidbody velocity; it adjusts speed
 * from boost input in Arcade or Fugitive and from accelerate or brake input in ArcadeMultiplayer.
 * Remote bikes follow targets stored by MultiplayerUpdateTargets and consumed by
 * MultiplayerUpdate. A collision on certain layers triggers Crash, which frees the body, shows the
 * ragdoll, reports to GameManager and, in multiplayer, broadcasts a crash packet.
 */
using UnityEngine;
using System.Collections;

public class Motorcycle : MonoBehaviour {
	/// <summary>
	/// Incremented once per IncreaseScore call; Crash also uses it to scale the launch after a
	/// vehicle hit.
	/// </summary>
	private int score;

	public Transform firstPersonViewTransform;
	public Transform thirdPersonViewTransform;
	public GameObject rider;
	public Transform mesh;
	public GameObject riderMesh;
	
	public Renderer shadowRenderer;
	public Renderer rearLightRenderer;
	public Transform frontTireTransform;
	public Transform rearTireTransform;
	
	public GameObject crashCollidersGO;
	
	/// <summary>
	/// ScreamHelper passes this to VOManager to pick the yelling clips.
	/// </summary>
	public int characterID = 1000;
	
	public ScoreCollider scoreCollider;
	public Renderer bikeRenderer;
	public Renderer bikerRenderer;
	public Animation animationTarget;
	public FloatingText floatingText;
	public GameObject crashParticlesPrefab;

	public RearLights rearLight;
	
	public ParticleEmitter[] flameEmitters;
	public ParticleEmitter backSmokeEmitter;
	
	public TextMesh nameTextMesh;
	public TextMesh recordTextMesh;
	
	public AudioClip engineLoopClip;
	public AudioCrumb engineRevCrumb;
	
	/// <summary>
	/// Added in Awake so boost sounds don't interrupt the component's own audio, whose pitch
	/// FixedUpdate ties to speed.
	/// </summary>
	AudioSource boosterSource;
	
	public bool isAccelerating;
	public bool isBraking;
	public bool isBoosting;
	/// <summary>
	/// True while boost effects are on, so SetFlames, the UI scaling and the booster audio change
	/// only when boosting starts or stops.
	/// </summary>
	bool usingBoost;
	/// <summary>
	/// True while BurstFlamesHelper runs; the FixedUpdate branches that turn flames off skip their
	/// work meanwhile so the burst isn't cut short.
	/// </summary>
	bool burstingFlames;
	
	// Multiplayer
	bool playerControlled = true;
	bool alive = true;
	
	float speed;
	float distanceTraveled;
	bool doingTrick;
	/// <summary>
	/// Interpolation state for a remote bike: MultiplayerUpdateTargets writes these fields, and
	/// MultiplayerUpdate reads them every frame.
	/// </summary>
	float targetXPosition;
	float startZOffset;
	float targetZOffset;
	Quaternion startRotation;
	Quaternion targetRotation;
	float startSpeed;
	float targetSpeed;
	float startNetworkTime;
	float targetNetworkTime;
	
	public bool PlayerControlled {
		get {
			return playerControlled;
		}
		set {
			playerControlled = value;
		}
	}
	
	public int Score {
		get { return score; }
	}
	
	public ScoreCollider ScoreCollider {
		get { return scoreCollider; }
	}
	
	public Renderer BikeRenderer {
		get { return bikeRenderer; }
	}
	
	public Renderer BikerRenderer {
		get { return bikerRenderer; }
	}
	
	public Animation Animation {
		get { return animationTarget; }
	}
	
	public RearLights RearLight {
		get { return rearLight; }
	}
	
	
	AudioCrumb[] carHitCrumbs;
	AudioCrumb[] constructionHitCrumbs;
	
	AudioClip boostStartClip;
	AudioClip boostClip;
	AudioClip boostEndClip;
	
	Ragdoll riderRagdoll;
	
	public Ragdoll RiderRagdoll {
		get { return riderRagdoll; }
	}
	
	public float Speed {
		get { return speed; }
	}
	
	/// <summary>
	/// Boosting eases speed toward 1.2 times this value (276), and the engine pitch spans half of
	/// it (115) up to this value.
	/// </summary>
	public static float MaxSpeed {
		get { return 230f; }
	}
	
	/// <summary>
	/// The drive loop plays additively on layer 10 and the tricks additively on layer 5. The lean
	/// clips sit on layer 1 with speed 0, so SetLeanRotation sets their pose directly through
	/// normalizedTime and weight.
	/// </summary>
	void Awake () {
	    nameTextMesh.text = string.Empty;
	    recordTextMesh.text = string.Empty;
		boosterSource = gameObject.AddComponent<AudioSource>();
		
		shadowRenderer.transform.localPosition = new Vector3(shadowRenderer.transform.localPosition.x, -0.11f, shadowRenderer.transform.localPosition.z);
		
	    animationTarget["drive-loop"].wrapMode = WrapMode.Loop;
		animationTarget["drive-loop"].blendMode = AnimationBlendMode.Additive;
	    animationTarget["drive-loop"].speed = 1.0f;
		animationTarget["drive-loop"].layer = 10;
		animationTarget["drive-loop"].enabled = true;
		animationTarget["drive-loop"].weight = 1;
		
		animationTarget["drive-act-1"].layer = 5;
		animationTarget["drive-act-1"].blendMode = AnimationBlendMode.Additive;
		animationTarget["drive-act-1"].speed = 1.5f;
		
		animationTarget["drive-act-2"].layer = 5;
		animationTarget["drive-act-2"].blendMode = AnimationBlendMode.Additive;
		
		animationTarget["whellie"].layer = 5;
		animationTarget["whellie"].blendMode = AnimationBlendMode.Additive;
		
		leftLean = animationTarget["drive-left"];
		leftLean.wrapMode = WrapMode.Loop;
	    leftLean.blendMode = AnimationBlendMode.Blend;
		leftLean.layer = 1;
		leftLean.speed = 0;
		
		rightLean = animationTarget["drive-right"];
		rightLean.wrapMode = WrapMode.Loop;
	    rightLean.blendMode = AnimationBlendMode.Blend;
		rightLean.layer = 1;
		rightLean.speed = 0;
		
		leftLean.enabled = true;
		rightLean.enabled = true;
		
		// Both leans start almost unweighted, before any turn input arrives.
		leftLean.weight = 0.01f;
		rightLean.weight = 0.01f;
		
		leftLean.normalizedTime = 0;
		rightLean.normalizedTime = 0;
	}
	
	IEnumerator Start() {
		alive = true;
		distanceTraveled = 0;
		speed = 115f;
		
		// When this bike is the opponent in a multiplayer game, the ragdoll uses the opponent's
		// character ID; otherwise it uses the locally selected character.
		var ragdollPrefab = SingletonScript<CharacterManager>.i.CharacterRagdoll(SingletonScript<GameManager>.i.MultiplayerGame && SingletonScript<GameManager>.i.Opponent == this ? SingletonScript<MultiplayerManager>.i.OpponentCharacterID : SingletonScript<CharacterManager>.i.SelectedCharacterID);
		riderRagdoll = Instantiate(ragdollPrefab) as Ragdoll;
		// Kept hidden until Crash positions and activates it.
		riderRagdoll.gameObject.SetActiveRecursively(false);
		
		SetFlames(false);
		backSmokeEmitter.emit = false;
		
		carHitCrumbs = SingletonScript<MotorcycleManager>.i.carHitCrumbs;
		constructionHitCrumbs = SingletonScript<MotorcycleManager>.i.constructionHitCrumbs;
		boostClip = SingletonScript<MotorcycleManager>.i.boostClip;
		boostEndClip = SingletonScript<MotorcycleManager>.i.boostEndClip;
		
		// At the lowest quality level the back smoke object is destroyed; Crash tests
		// backSmokeEmitter before using it.
		if(QualitySettings.GetQualityLevel() == 0) {
			Destroy(backSmokeEmitter.gameObject);
		}
		crashCollidersGO.SetActiveRecursively(false);
		
		StartCoroutine(DistanceTraveledHelper());
		
		animationTarget.Play("drive-loop");
		
		// On a repeat single-player run, the bike starts shifted 2.82 units left, and the
		// AnimateDriveIn swerve plays instead of the wheelie.
		if(!SingletonScript<GameManager>.i.FirstRunOfSession && !SingletonScript<GameManager>.i.MultiplayerGame) {
			transform.position += Vector3.right * -2.82f;
		}
		// The first run of a session waits 10.8 s; later runs wait 0.5 s. Both also wait one extra
		// frame first.
		float waitTime = SingletonScript<GameManager>.i.FirstRunOfSession ? 10.8f : 0.5f;
		yield return null;
		yield return new WaitForSeconds(waitTime);
		
		if(SingletonScript<GameManager>.i.MultiplayerGame) {
			// In multiplayer the bike waits frame by frame until MultiplayerManager reports the
			// match as ready.
			while(!SingletonScript<MultiplayerManager>.i.MatchReady()) {
				yield return null;
			}
		}
		
		engineRevCrumb.Play();
		if(!SingletonScript<GameManager>.i.FirstRunOfSession && !SingletonScript<GameManager>.i.MultiplayerGame) {
			StartCoroutine(AnimateDriveIn());
		} else {
			animationTarget.Play("whellie");
			SingletonScript<VOManager>.i.Play(VOManager.Type.LevelStart);
		}
		
		if(SingletonScript<GameManager>.i.MultiplayerGame && SingletonScript<GameManager>.i.Opponent == this) {
			riderRagdoll.bodyRenderer.material.mainTexture = SingletonScript<CharacterManager>.i.BodyTexture(SingletonScript<MultiplayerManager>.i.OpponentCharacterID, SingletonScript<MultiplayerManager>.i.OpponentBodyTex);
		} else {
			riderRagdoll.bodyRenderer.material.mainTexture = SingletonScript<CharacterManager>.i.BodyTexture(SingletonScript<CharacterManager>.i.SelectedCharacterID, SingletonScript<CharacterManager>.i.GetBodyIndex(SingletonScript<CharacterManager>.i.SelectedCharacterID));
		}
	}
	
	/// <summary>
	/// Steers with Mathfx.Sin from 0 toward 0.15 over 0.8 s, then toward -0.21 over 0.6 s, with
	/// boost flames and sound during both phases. It then keeps calling Turn(0) for at least 1.5 s,
	/// and longer until turnValue falls below 0.01, so the lean settles.
	/// </summary>
	IEnumerator AnimateDriveIn() {
		float timer = 0;
		float length = 0.8f;
		SetFlames(true, true);
		while(timer < length) {
			Turn(Mathfx.Sin(0, 0.15f, timer/length));
			timer += Time.deltaTime;
			yield return null;
		}
		
		timer = 0;
		length = 0.6f;
		while(timer < length) {
			Turn(Mathfx.Sin(0, -0.21f, timer/length));
			timer += Time.deltaTime;
			yield return null;
		}
		SetFlames(false, true);
		
		animationTarget.Play("drive-act-1");
		SingletonScript<VOManager>.i.Play(VOManager.Type.LevelStart);
		
		timer = 0;
		length = 1.5f;
		while(Mathf.Abs(turnValue) > 0.01f || timer < length) {
			Turn(0);
			timer += Time.deltaTime;
			yield return null;
		}
	}
	
	/// <summary>
	/// Passing -1 picks one of the three tricks at random; other values index the array directly,
	/// so only 0 to 2 are valid. A call is ignored while a trick is already running.
	/// </summary>
	public void Taunt(int trickIndex = -1) {
		string[] trickNames = new string[3]{"whellie", "drive-act-2", "drive-act-1"};
		var trickNum = trickIndex == -1 ? Random.Range(0, trickNames.Length) : trickIndex;
		if(doingTrick) { return; }
		
		SingletonScript<VOManager>.i.Play(VOManager.Type.CloseCall);
		StartCoroutine("TrickHelper", trickNames[trickNum]);
	}
	
	/// <summary>
	/// Holds doingTrick for the clip's length. It then stops all three trick clips and zeroes their
	/// weights, so the additive layer 5 no longer changes the pose.
	/// </summary>
	IEnumerator TrickHelper(string trickName) {
		var animationLength = animationTarget[trickName].length;
		doingTrick = true;
		animationTarget.Play(trickName);
		
		yield return new WaitForSeconds(animationLength);
		doingTrick = false;
		
		animationTarget.Stop("whellie");
		animationTarget.Stop("drive-act-1");
		animationTarget.Stop("drive-act-2");
		animationTarget["drive-act-2"].weight = 0f;
		animationTarget["drive-act-1"].weight = 0f;
		animationTarget["whellie"].weight = 0f;
	}
	
	void Update () {
		// Only bikes not controlled locally, during an active multiplayer game, follow network
		// targets.
		if(!playerControlled && SingletonScript<GameManager>.i.GameActive && SingletonScript<GameManager>.i.MultiplayerGame) {
			MultiplayerUpdate();
		}
		
		if(rearTireTransform != null) {
			// Rotates each tire by Time.deltaTime degrees per frame, which is about one degree per
			// second.
			rearTireTransform.Rotate(Vector3.right * Time.deltaTime);
			frontTireTransform.Rotate(Vector3.right * Time.deltaTime);
		}
	}
	
	void FixedUpdate() {
		if(!alive) { return; }
		
		// In Arcade or Fugitive, holding boost with boost available eases speed toward 276 and
		// uses boost on every such step.
		if(SingletonScript<GameManager>.i.GameType == GameType.Arcade || SingletonScript<GameManager>.i.GameType == GameType.Fugitive) {
			if(isBoosting && SingletonScript<BoostManager>.i.IsBoostAvailable()) {
				// SmoothStep with a t of 0.035 moves speed only a small step toward the target on
				// each physics step.
				speed = Mathf.SmoothStep(speed, MaxSpeed * 1.2f, 0.035f);
				SingletonScript<BoostManager>.i.UseBoost();
				
				if(!usingBoost) {
					SetFlames(true, true);
					SingletonScript<BoostsUI>.i.ScaleUp();
					usingBoost = true;
				}
				if(SingletonScript<GameCamera>.i.ThirdPersonCamera) {
					Camera.main.fieldOfView = Mathf.SmoothStep(Camera.main.fieldOfView, 70f, 0.1f);
				}
				if(!SingletonScript<Vignette>.i.Visible && !SingletonScript<Vignette>.i.Animating) {
					SingletonScript<Vignette>.i.Show();
				}
			} else {
				// While a flame burst is running, the boost shutdown, the field-of-view reset and
				// the vignette hiding are all deferred.
				if(!burstingFlames) {
					if(usingBoost) {
						SetFlames(false, true);
						SingletonScript<BoostsUI>.i.ScaleDown();
						usingBoost = false;
					}
					if(SingletonScript<GameCamera>.i.ThirdPersonCamera) {
						Camera.main.fieldOfView = Mathf.SmoothStep(Camera.main.fieldOfView, 60f, 0.1f);
					}
					if(SingletonScript<Vignette>.i.Visible && !SingletonScript<Vignette>.i.Animating) {
						SingletonScript<Vignette>.i.Hide(false);
					}
				}
			}
		} else if(SingletonScript<GameManager>.i.GameType == GameType.ArcadeMultiplayer) {
			// Multiplayer speed changes by 0.08 per step and is clamped to within 10 of the shared
			// base speed. For example, a base of 150 gives a range of 140 to 160; braking at 140
			// leaves speed unchanged, so the rear light returns to its original size.
			var minimumSpeed = SingletonScript<GameManager>.i.MultiplayerMotorcycleSpeed;
			if(isBraking) {
				var oldSpeed = speed;
				speed = Mathf.Clamp(speed - 0.08f, minimumSpeed - 10f, minimumSpeed + 10f);
				if(Mathf.Abs(speed - oldSpeed) > 0.01f) {
					rearLight.DoubleSize();
				} else {
					rearLight.OriginalSize();
				}
			} else {
				rearLight.OriginalSize();
			}
			
			if(isAccelerating) {
				var oldSpeed = speed;
				speed = Mathf.Clamp(speed + 0.08f, minimumSpeed - 10f, minimumSpeed + 10f);
				if(Mathf.Abs(speed - oldSpeed) > 0.01f) {
					// Flames show only while speed actually rose during this step, not while
					// accelerating against the upper clamp.
					SetFlames(true);
				} else {
					if(!burstingFlames) {
						SetFlames(false);
					}	
				}
			} else {
				if(!burstingFlames) {
					SetFlames(false);
				}	
			}
		}
		
		// Keeps the vertical velocity so gravity still acts, and replaces the horizontal part with
		// a push along -forward. For example, speed 115, a fixed step of 0.02 and mass 1 give 2.3
		// units per second.
		Vector3 velocity = rigidbody.velocity;
		var velY = velocity.y;
		
		velocity = -transform.forward * speed * Time.deltaTime * rigidbody.mass;
		velocity.y = velY;
		rigidbody.velocity = velocity;
		
		// InverseLerp clamps the blend, so pitch stays at 0.9 up to speed 115 and at 1.1 from
		// speed 230 upward.
		audio.pitch = Mathf.Lerp(0.9f, 1.1f, Mathf.InverseLerp(MaxSpeed * 0.5f, MaxSpeed, speed));
	}
	
	/// <summary>
	/// Stops working once the current network window ends. x moves toward targetXPosition at 1.5
	/// units per second. On the server, the opponent's z follows the local player at an offset that
	/// moves toward targetZOffset at 0.15 times speed per second; startZOffset is stored again each
	/// frame so the next step continues from there.
	/// </summary>
	void MultiplayerUpdate() {
		if(NetworkTime.Time() > targetNetworkTime) {
			return;
		}
		var player = SingletonScript<GameManager>.i.Player;
		
		var pos = transform.position;
		pos.x = Mathf.MoveTowards(transform.position.x, targetXPosition, Time.deltaTime * 1.5f);
		if(SingletonScript<MultiplayerManager>.i.isServer && SingletonScript<GameManager>.i.Opponent == this) {
			pos.z = Mathf.MoveTowards(player.transform.position.z + startZOffset, player.transform.position.z + targetZOffset, Time.deltaTime * 0.15f * speed);
			startZOffset = pos.z - player.transform.position.z;
		}
		if(!float.IsNaN(pos.x) && !float.IsNaN(pos.y) && !float.IsNaN(pos.z)) {
			rigidbody.MovePosition(pos);
		}
		// This is the fraction of the network window that has passed; Mathf.Lerp clamps it, and a
		// NaN result skips the speed update.
		var percent = (NetworkTime.Time() - startNetworkTime) / (targetNetworkTime - startNetworkTime);
		if(!float.IsNaN(percent)) {
			speed = Mathf.Clamp(Mathf.Lerp(startSpeed, targetSpeed, percent), 0, MaxSpeed);
		}
	}
	
	/// <summary>
	/// dt sets how long the interpolation window lasts. The x target overshoots by doubling the
	/// gap: with current x 1 and received x 2, the target is 3. The received z is used as the
	/// offset from the local player.
	/// </summary>
	public void MultiplayerUpdateTargets(Vector3 pos, Quaternion rot, float sp, float dt) {
		var player = SingletonScript<GameManager>.i.Player;
		
		startNetworkTime = NetworkTime.Time();
		targetNetworkTime = NetworkTime.Time() + dt;
		
		targetXPosition = transform.position.x + (pos.x - transform.position.x) * 2;
		startZOffset = transform.position.z - player.transform.position.z;
		targetZOffset = pos.z;

		startSpeed = speed;
		targetSpeed = sp;
	}
	
	/// <summary>
	/// Outside multiplayer, earnedGasCaps indexes the message array as earnedGasCaps - 1, so it
	/// must be between 1 and 5; for example, 3 shows "Dangerous! +3". Boost is earned only when not
	/// boosting and not in multiplayer.
	/// </summary>
	public void IncreaseScore(int earnedGasCaps) {
		score++;
		if(speed < MaxSpeed) {
			StartCoroutine(BurstFlamesHelper());
		}
		if(!isBoosting && !SingletonScript<GameManager>.i.MultiplayerGame) {
			SingletonScript<BoostManager>.i.EarnBoost();
			SingletonScript<BoostsUI>.i.QuickJitter();
		}

		if(SingletonScript<GameManager>.i.Player == this) {
			var messages = new string[] {"Close Call!", "Showoff!", "Dangerous!", "Mad Man!", "Perfect!"};
			if(!SingletonScript<GameManager>.i.MultiplayerGame) {
				floatingText.Spawn(messages[earnedGasCaps-1] + " +" + earnedGasCaps.ToString());
			} else {
				floatingText.Spawn("Close Call!");
			}
		}
	}
	
	/// <summary>
	/// In single player, the +6 applies while speed is below MaxSpeed, so speed can overshoot: 228
	/// becomes 234. In multiplayer the difference is added without a clamp here.
	/// </summary>
	public void IncreaseSpeed(float difference = 0f) {
	
		if(!SingletonScript<GameManager>.i.MultiplayerGame) {
			if(speed < MaxSpeed) {
				speed = speed + 6f;
			}
		} else {
			speed += difference;
		}
	}
	
	/// <summary>
	/// Returns at once if a burst is already running. Otherwise it shows flames for the given
	/// length without touching the booster audio.
	/// </summary>
	IEnumerator BurstFlamesHelper(float length = 0.5f) {
		if(burstingFlames) {
			yield break;
		}
		
		SetFlames(true);
		burstingFlames = true;
		yield return new WaitForSeconds(length);
		burstingFlames = false;
		SetFlames(false);
	}
	
	float turnValue;
	public float TurnValue {
		get { return turnValue; }
	}
	
	/// <summary>
	/// Yaw turns at x * 75 degrees per second, so x = 1 turns 75 degrees each second. turnValue
	/// eases toward x, rounded to two decimals, at a rate of 8 * deltaTime and drives the lean.
	/// </summary>
	public void Turn(float x) {
		if(!alive) { return; }
		
		turnValue = Mathf.Lerp(turnValue, (Mathf.Round(x * 100f) * 0.01f), 8f * Time.deltaTime);
		
		transform.Rotate(0, x * 75f * Time.deltaTime, 0);
		
		SetLeanRotation(turnValue);
	}
	
	AnimationState leftLean, rightLean;
		
	/// <summary>
	/// Each lean weight has a floor of 0.02. For example, a turnVal of 1 gives the right lean
	/// weight 1 at normalizedTime 0.4, and the left lean weight 0.02 at time 0.
	/// </summary>
	public void SetLeanRotation(float turnVal) {
		leftLean.weight = Mathf.Clamp(-turnVal, 0.02f, 1f);
		rightLean.weight = Mathf.Clamp(turnVal, 0.02f, 1f);
		leftLean.normalizedTime = Mathf.Clamp(-turnVal * 0.4f, 0f, 1f);
		rightLean.normalizedTime = Mathf.Clamp(turnVal * 0.4f, 0f, 1f);
	}

	public bool IsAlive() {
		return alive;
	}

	/// <summary>
	/// With updateAudio set, the booster source switches to the looping boost clip when on, or
	/// plays the end clip once when off.
	/// </summary>
	public void SetFlames(bool on, bool updateAudio = false) {
		if(updateAudio) {
			if(on) {
				boosterSource.clip = boostClip;
				boosterSource.loop = true;
				boosterSource.Play();
			} else {
				boosterSource.clip = boostEndClip;
				boosterSource.loop = false;
				boosterSource.Play();
			}
		}
		foreach(var emitter in flameEmitters) {
			emitter.emit = on;
		}
	}
	
	/// <summary>
	/// Only the local player's living bike crashes, and only on layers 10, 13, 15 and 22.
	/// </summary>
	void OnCollisionEnter(Collision collision) {
		var layer = collision.gameObject.layer;
		if(layer == 10 || layer == 13 || layer == 15 || layer == 22) {
			if(alive) {
				if(SingletonScript<GameManager>.i.Player == this) {
					Debugx.DevelopmentLog("Crashed into " + collision.gameObject.name);
					Crash(layer);
				}
			}
		}
	}
	
	/// <summary>
	/// Removing the constraints lets the bike body tumble freely. Marking the bike not alive stops
	/// FixedUpdate, Turn and the distance counter.
	/// </summary>
	public void Crash(int collisionLayer = 0) {
		alive = false;
		
		rigidbody.constraints = RigidbodyConstraints.None;
		
		isBoosting = false;
		SetFlames(false);
		boosterSource.Stop();
		if(shadowRenderer) {
			shadowRenderer.enabled = false;
		}
	
		var velocity = rigidbody.velocity;
		var ragdollPos = rider.transform.position - new Vector3(0.1f, 1.4f, 0);
		
		// Vehicle hits launch the ragdoll harder as score grows, up to a score of 10. For example,
		// a score of 5 adds 7.5 times the vector (up * 0.75 + forward).
		if(collisionLayer == 10) {
			velocity += (Vector3.up * 0.75f + transform.forward) * Mathf.Lerp(0, 15f, Mathf.Clamp(score * 0.1f, 0f, 1f));
		}
		
		riderRagdoll.gameObject.SetActiveRecursively(true);
		riderRagdoll.transform.position = ragdollPos;
		riderRagdoll.transform.rotation = Quaternion.Euler(0, 90, 44.5f) * rider.transform.rotation;
		riderRagdoll.startVel = velocity;
		
		crashCollidersGO.SetActiveRecursively(true);
		crashCollidersGO.transform.SetCollider(true);
		
		leftLean.enabled = false;
		rightLean.enabled = false;
		
		nameTextMesh.renderer.enabled = false;
		recordTextMesh.renderer.enabled = false;
		
		animationTarget.enabled = false;
		
		// Only the crashing local player ends the match and broadcasts the crash. Layer 22 shares
		// the vehicle phrases, and any other layer sends only "<alias> crashed".
		if(SingletonScript<GameManager>.i.MultiplayerGame && SingletonScript<GameManager>.i.Player == this) {
			SingletonScript<MultiplayerManager>.i.EndMatch(MatchEnd.Crash, this);
			
			string crashMessage = SingletonScript<MultiplayerManager>.i.Alias() + " crashed";
			if(collisionLayer == 10 || collisionLayer == 22) {
				var phrases = new string[] {"crashed into a vehicle", "didn't see that vehicle", "smashed into a vehicle"};
				crashMessage = SingletonScript<MultiplayerManager>.i.Alias() + " " + phrases[Random.Range(0, phrases.Length)];
			} else if(collisionLayer == 13) {
				var phrases = new string[] {"smacked into a metal railing", "ate some metal", "rode too close to the edge"};
				crashMessage = SingletonScript<MultiplayerManager>.i.Alias() + " " + phrases[Random.Range(0, phrases.Length)];
			} else if(collisionLayer == 15) {
				var phrases = new string[] {"doesn't respect construction equipment", "nailed into some hazards"};
				crashMessage = SingletonScript<MultiplayerManager>.i.Alias() + " " + phrases[Random.Range(0, phrases.Length)];
			}
			
			var stream = new ByteStream();
			stream.Serialize((int)PacketType.CRASH);
			stream.Serialize(crashMessage);
			GameCenterMultiplayerBinding.sendRawMessageToAllPeers("MultiplayerManager", "ReceivePacket", stream.Bytes, true);
		}
		
		if(backSmokeEmitter) {
			backSmokeEmitter.emit = false;
		}
		if(QualitySettings.GetQualityLevel() > 0) {
			Instantiate(crashParticlesPrefab, transform.position + Vector3.up * 2.5f, transform.rotation);
		}
		riderMesh.SetActiveRecursively(false);
		
		SingletonScript<GameManager>.i.Crash(this);
		
		// Layer 10 plays a car impact and layers 13 and 15 play a construction impact; layer 22
		// plays no impact sound here.
		if(collisionLayer == 10) {
			carHitCrumbs[Random.Range(0, carHitCrumbs.Length)].Play();
		} else if(collisionLayer == 15 || collisionLayer == 13) {
			constructionHitCrumbs[Random.Range(0, constructionHitCrumbs.Length)].Play();
		}
		StartCoroutine(ScreamHelper());
		StartCoroutine(CheckForCrashAchievements(collisionLayer));
		StartCoroutine(AddForces());
	}
	
	IEnumerator ScreamHelper() {
		yield return new WaitForSeconds(Random.Range(0.15f, 0.25f));
		var charVO = SingletonScript<VOManager>.i.VOForCharacter(characterID);
		if(charVO) {
			AudioClip yellClip = charVO.yellingClips[Random.Range(0, charVO.yellingClips.Length)];
			new AudioCrumb() {
				clip = yellClip
			}.PlayWithPitchAdjustment();
		}
	}
	
	/// <summary>
	/// Waits a frame, raises the mass to 60, waits again, then adds one of four flip torques about
	/// the bike's right axis. Random.Range(0, 3) excludes 3, so the extra upward force happens one
	/// time in three.
	/// </summary>
	IEnumerator AddForces() {
		yield return null;
		rigidbody.mass = 60;
		yield return null;
		var flipForces = new float[]{6500f, -6500f, 3000f, -3000f};
		rigidbody.AddTorque(transform.right * flipForces[Random.Range(0, flipForces.Length)]);
		
		if(Random.Range(0, 3) == 0) {
			var upForces = new float[]{10000f};
			rigidbody.AddForce(Vector3.up * upForces[Random.Range(0, upForces.Length)]);
		}
	}
	
	/// <summary>
	/// After 0.5 s, a construction crash (layer 15) adds one to the stored "constructioncrash"
	/// count.
	/// </summary>
	IEnumerator CheckForCrashAchievements(int collisionLayer) {
		yield return new WaitForSeconds(0.5f);
		if(collisionLayer == 15) {
			var constructionCrashes = PlayerPrefs.GetInt("constructioncrash") + 1;
			
			PlayerPrefs.SetInt("constructioncrash", constructionCrashes);
		}
	}
	
	/// <summary>
	/// Starts counting once the game is active and adds 0.002 per unit of forward z each frame
	/// until the crash. For example, 500 units of z give 1.0.
	/// </summary>
	IEnumerator DistanceTraveledHelper() {
		while(!SingletonScript<GameManager>.i.GameActive) {
			yield return null;
		}
		
		float lastPosition = transform.position.z;
		while(alive) {
			distanceTraveled += (transform.position.z - lastPosition) * 0.002f;
			lastPosition = transform.position.z;
			yield return null;
		}
	}
	
	public float DistanceTraveled() {
		return distanceTraveled;
	}
	
	float floatLERP(float start, float end, float alpha) {
		return start * (1f - alpha) + end * alpha;
	}
	
	float floatAlpha(float start, float end, float value) {
		return (value - start) / (end - start);
	}
	
	/// <summary>
	/// Maps speed linearly so that 105 becomes 47 and 230 becomes 175, with no clamp. For example,
	/// speed 115 gives 47 + 0.08 * 128 = 57.24, and boosted speeds read above 175.
	/// </summary>
	public float VisibleSpeed() {
		return floatLERP(47f, 175f, floatAlpha(105f, MaxSpeed, speed));
	}
	
	/// <summary>
	/// The ragdoll was instantiated as its own object, so it is destroyed here along with the bike.
	/// </summary>
	void OnDestroy() {
		if(riderRagdoll) {
			Destroy(riderRagdoll.gameObject);
		}
		Destroy(gameObject);
	}
}
