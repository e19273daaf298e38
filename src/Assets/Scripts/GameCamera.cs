/*
 * Places the camera each frame from a state: copying the player's first- or third-person view
 * point, easing toward a spot behind and above a crashed rider's ragdoll, or, while Moving,
 * leaving the transform to coroutines and SetTransform. The intro swing and the pan to the player
 * are coroutines that write the camera transform directly. NewGame and SetTransform stop all
 * coroutines first, so nothing still running overwrites the pose they set. SetPlayer must come
 * before the coroutines, MoveCameraToRagdoll or the following state, since all of them read the
 * player.
 */
using UnityEngine;
using System.Collections;

// Lives on the game's main camera and places the rig the camera hangs from.
public class GameCamera : SingletonScript<GameCamera> {
	/// <summary>
	/// The transform that is actually moved; its pose at Awake is the one NewGame returns to.
	/// </summary>
	public Transform cameraTransform;
	
	CameraSway cameraSway;
	CameraShake cameraShake;
	CameraState cameraState;
	bool thirdPersonCamera;
	
	Motorcycle player;
	Transform ragdollTransform;
	
	Vector3 startPosition;
	Quaternion startRotation;
	
	public Transform CameraTransform {
		get { return cameraTransform; }
	}
	
	public CameraSway CameraSway {
		get { return cameraSway; }
	}
	
	public CameraShake CameraShake {
		get { return cameraShake; }
	}
	
	public CameraState CameraState {
		get { return cameraState; }
		set { cameraState = value; }
	}
	
	public bool ThirdPersonCamera {
		get { return thirdPersonCamera; }
	}
	
	void Awake() {
		cameraSway = GetComponent<CameraSway>();
		cameraShake = GetComponent<CameraShake>();
		startPosition = cameraTransform.position;
		startRotation = cameraTransform.rotation;
		// A missing key counts as third person; any stored value other than 1 means first person.
		thirdPersonCamera = PlayerPrefs.GetInt("ThirdPersonCamera", 1) == 1;
	}
	
	public void NewGame() {
		StopAllCoroutines();
		cameraState = CameraState.Moving;
		cameraSway.Stop();
		cameraShake.Stop();
		cameraTransform.position = startPosition;
		cameraTransform.rotation = startRotation;
	}
	
	public void SetPlayer(Motorcycle motorcycle) {
		player = motorcycle;
	}
	
	public void SetThirdPersonCamera(bool thirdPerson) {
		thirdPersonCamera = thirdPerson;
		PlayerPrefs.SetInt("ThirdPersonCamera", thirdPerson ? 1 : 0);
	}
	
	public void SetTransform(Transform target) {
		StopAllCoroutines();
		cameraState = CameraState.Moving;
		cameraTransform.position = target.position;
		cameraTransform.rotation = target.rotation;
	}
	
	public void MoveCameraToRagdoll() {
		cameraState = CameraState.Crashing;
		// LateUpdate chases this ragdoll transform from the next frame on.
		ragdollTransform = player.RiderRagdoll.bipedTransform;
	}
	
	Transform ViewTransform() {
		return thirdPersonCamera ? player.thirdPersonViewTransform : player.firstPersonViewTransform;
	}
	
	// A swing around the bike from its front to its back.
	public Coroutine IntroAnimation() {
		return StartCoroutine(IntroAnimationHelper());
	}
	
	IEnumerator IntroAnimationHelper() {
		float timer = 0f;
		float length = 1.5f;
		
		while (timer < length) {
			Vector3 target = player.transform.position + Vector3.up;
			float angle = Mathfx.Hermite(40f, 140f, timer / length);
			// The angle turns Vector3.forward about the world's vertical axis, not the bike's
			// heading: at 90 degrees the camera sits 6 units along world +x, 1.5 units above the
			// bike.
			cameraTransform.position = target + Quaternion.Euler(0f, angle, 0f) * Vector3.forward * 6f + Vector3.up * 0.5f;
			cameraTransform.LookAt(target);
			// The last pose written uses a timer below 1.5, and nothing sets the end pose after
			// the loop.
			timer += Time.deltaTime;
			yield return null;
		}
	}
	
	// From wherever the camera is into the player's view, keeping up with the bike.
	public Coroutine PanToPlayer() {
		return StartCoroutine(PanToPlayerHelper());
	}
	
	IEnumerator PanToPlayerHelper() {
		float timer = 0f;
		float length = 1f;
		// The offset is taken relative to the bike, so the pan travels along with it instead of
		// starting from a fixed world point.
		Vector3 startOffset = cameraTransform.position - player.transform.position;
		Quaternion startRot = cameraTransform.rotation;
		
		while (timer < length) {
			Transform view = ViewTransform();
			float t = timer / length;
			cameraTransform.position = player.transform.position + Vector3x.Hermite(startOffset, view.position - player.transform.position, t);
			cameraTransform.rotation = Quaternion.Slerp(startRot, view.rotation, Mathfx.Hermite(0f, 1f, t));
			timer += Time.deltaTime;
			yield return null;
		}
		
		// The loop's last t is below 1, so this snaps exactly onto the view.
		cameraTransform.position = ViewTransform().position;
		cameraTransform.rotation = ViewTransform().rotation;
	}
	
	/// <summary>
	/// Runs in LateUpdate, after Update, so the view transforms read here already hold this frame's
	/// bike position.
	/// </summary>
	void LateUpdate() {
		if (cameraState == CameraState.FollowingPlayer) {
			Transform view = ViewTransform();
			cameraTransform.position = view.position;
			cameraTransform.rotation = view.rotation;
		}
		else if (cameraState == CameraState.Crashing) {
			// 3.5 up and 8 back along world -z, whatever way the ragdoll faces.
			Vector3 target = ragdollTransform.position + new Vector3(0f, 3.5f, -8f);
			// A fixed fraction of the remaining gap per frame: at 60 fps, 1/60 × 3 = 0.05, so 5%
			// closer each frame, slowing as it nears the target.
			cameraTransform.position = Vector3.Lerp(cameraTransform.position, target, Time.deltaTime * 3f);
			// Same easing for the turn toward the ragdoll, about 8% of the remaining angle per
			// frame at 60 fps.
			cameraTransform.rotation = Quaternion.Slerp(cameraTransform.rotation, Quaternion.LookRotation(ragdollTransform.position - cameraTransform.position), Time.deltaTime * 5f);
		}
	}
}
