/*
 * Drives a display-only motorcycle. On load it sets up a looping additive drive animation with two
 * lean clips layered above it, and it strips physics from the whole hierarchy. On request it plays
 * tricks, a voice line, a name label and an endless side-to-side drifting drive. It works through
 * the Motorcycle component on the same object, using its characterID, nameTextMesh, SetFlames and
 * SetLeanRotation. StopDriving returns the bike to the position recorded in Start.
 */
using UnityEngine;
using System.Collections;

public class AnimatedMotorcycle : SingletonScript<AnimatedMotorcycle> {
	
	Vector3 startPos;
	
	public Renderer bikeRenderer;
	public Renderer bikerRenderer;
	public Transform rearTireTransform;
	public Transform frontTireTransform;
	
	Animation animationTarget;
	Motorcycle motorcycle;
	
	AnimationState leftLean;
	AnimationState rightLean;
	
	void Awake() {
		motorcycle = GetComponent<Motorcycle>();
		SetFlames(false);
		animationTarget = GetComponentInChildren<Animation>();
		
		animationTarget["drive-loop"].wrapMode = WrapMode.Loop;
		animationTarget["drive-loop"].blendMode = AnimationBlendMode.Additive;
		animationTarget["drive-loop"].speed = 1;
		
		leftLean = animationTarget["drive-left"];
		leftLean.wrapMode = WrapMode.Loop;
		leftLean.blendMode = AnimationBlendMode.Blend;
		// Layer 1 sits above drive-loop, and speed 0 stops the lean clips from advancing on their
		// own, so each holds its pose at normalizedTime 0 with a tiny weight.
		leftLean.layer = 1;
		leftLean.speed = 0.0f;
		
		rightLean = animationTarget["drive-right"];
		rightLean.wrapMode = WrapMode.Loop;
		rightLean.blendMode = AnimationBlendMode.Blend;
		rightLean.layer = 1;
		rightLean.speed = 0.0f;
		
		leftLean.enabled = true;
		rightLean.enabled = true;
		leftLean.weight = 0.01f;
		rightLean.weight = 0.01f;
		leftLean.normalizedTime = 0;
		rightLean.normalizedTime = 0;
	}
	
	void Start() {
		startPos = transform.position;
		// Kinematic, so that positions set directly by DriveHelper are not moved by the physics
		// simulation.
		rigidbody.isKinematic = true;
		StopCollisions(transform);
	}
	
	/// <summary>
	/// Walks the hierarchy depth-first, turning off collision detection on every rigidbody and
	/// destroying every collider it finds.
	/// </summary>
	void StopCollisions(Transform trans) {
		if (trans.rigidbody) trans.rigidbody.detectCollisions = false;
		if (trans.collider) Destroy(trans.collider);
		foreach(Transform childTrans in trans)
			StopCollisions(childTrans);
	}
	
	public void Taunt(int trickIndex = -1) {
		string[] trickNames = {"whellie", "drive-act-2", "drive-act-1", "drift"};
		// The default of -1 picks a trick at random: Random.Range(0, 4) gives 0 to 3. If any of
		// the four tricks is already playing, the call does nothing.
		int trickNum = (trickIndex == -1) ? Random.Range(0, trickNames.Length) : trickIndex;
		
		foreach(string s in trickNames)
			if (animationTarget.IsPlaying(s)) return;
		
		animationTarget.Play(trickNames[trickNum]);
	}
	
	public void TauntWithVO() {
		Taunt();
		StartCoroutine(VOHelper());
	}
	
	IEnumerator VOHelper() {
		CharacterVO charVO = VOManager.i.VOForCharacter(motorcycle.characterID);
		if (charVO != null) {
			VOManager.i.Play(VOManager.Type.MenuCustomize, charVO);
		}
		
		yield return null;
	}
	
	public void StartDriving() {
		// Started by name, so StopCoroutine("DriveHelper") could also end it.
		StartCoroutine("DriveHelper");
	}
	
	IEnumerator DriveHelper() {
		yield return new WaitForSeconds(3f);
		while (true) {
			float timer = 0;
			// With ints, Random.Range excludes the max, so each leg lasts 2 to 9 whole seconds.
			// The target is 0 to 1.4 units to one side plus 2 units forward; for example,
			// direction -1 and 0.7 give startPos + (-0.7, 0, 2).
			float length = Random.Range(2, 10);
			float direction = (Random.Range(0, 2) == 0) ? 1 : -1;
			Vector3 endPos = startPos + new Vector3(Random.Range(0f, 1.4f) * direction, 0, 2);

			while (timer < length) {

				transform.position = Vector3x.Hermite(startPos, endPos, timer / length);
				motorcycle.SetLeanRotation(Mathfx.Sin(0f, direction * 0.05f, timer / length));
				timer += Time.deltaTime;
				yield return null;
			}
			
			// The return leg gets a fresh duration and leans the opposite way.
			timer = 0;
			length = Random.Range(2, 10);
			while (timer < length) {
				transform.position = Vector3x.Hermite(endPos, startPos, timer / length);
				motorcycle.SetLeanRotation(Mathfx.Sin(0f, direction * -0.05f, timer / length));
				timer += Time.deltaTime;
				yield return null;
			}
		}
	}
	
	public void StopDriving(bool resetPos = true) {
		// Stops every coroutine on this object, including the drive loop and any running
		// voice-over helper.
		StopAllCoroutines();
		if (resetPos) transform.position = startPos;
	}
	
	public void ShowName() {
		motorcycle.nameTextMesh.transform.localRotation = Quaternion.Euler(0, 90, 0);
		motorcycle.nameTextMesh.text = CharacterManager.i.CharacterFromID(motorcycle.characterID).name;
	}
	
	public void HideName() {
		motorcycle.nameTextMesh.text = string.Empty;
	}
	
	public void SetFlames(bool f) {
		// Does nothing when Awake found no Motorcycle component.
		if (motorcycle)
			motorcycle.SetFlames(f);
	}
}
