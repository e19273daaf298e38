/*
 * Gives a ragdoll its starting motion, plays its slide, impact and bone-break sounds, and reports
 * which of its joints are broken. Start adds a looping AudioSource and takes clip arrays from
 * RagdollManager and the character's VO entry. It gives every descendant rigidbody startVel, and
 * the first Update then applies random torque and forces once. RagdollJoint children report
 * collisions through Hit and breaks through BrokeBone. Timers advanced in Update throttle those
 * sounds, and RagdollBody writes the longest airborne stretch into TimeInAir.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Ragdoll : MonoBehaviour
{
	public Renderer bodyRenderer;
	public Transform bipedTransform;
	public Rigidbody body;
	public Rigidbody[] randomTorqueRBs;
	public Transform shadowTransform;
	public Vector3 startVel;
	public ParticleEmitter birdsEmitter;
	/// <summary>
	/// Key passed to VOManager to look up this character's soft and hard hit voice clips.
	/// </summary>
	public int characterID = 1000;
	private AudioSource audioSource;
	private AudioClip[] hitClips;
	private AudioClip[] softHitClips;
	private AudioClip[] hardHitClips;
	private AudioClip[] constructionHitClips;
	private AudioClip[] carHitClips;
	/// <summary>
	/// Written only through TimeInAir. RagdollBody raises it to the longest stretch any body part
	/// moved before touching layer 8.
	/// </summary>
	private float timeInAir;
	private float secondsSinceLastGroundHit;
	private float secondsSinceLastHitSound;
	private float secondsSinceLastBoneBreakSound;
	private float aliveTime;
	/// <summary>
	/// Filled only when the loaded level is "Game". Elsewhere it stays empty, so BrokenBoneNames
	/// returns an empty list.
	/// </summary>
	private List<RagdollJoint> jointList;
	/// <summary>
	/// Set at the end of Start so the one-off random push happens in the first Update, after the
	/// start velocities are in place.
	/// </summary>
	private bool addInitialForce;
	private List<int> carsHitList;
	private List<string> brokenBoneNames;
	private List<RagdollJoint> brokenBoneJoints;

	public float TimeInAir
	{
		get
		{
			return timeInAir;
		}
		set
		{
			timeInAir = value;
		}
	}

	void Start()
	{
		carsHitList = new List<int>();
		jointList = new List<RagdollJoint>();
		if (Application.loadedLevelName == "Game")
		{
			BuildJointList(transform);
		}
		// The AudioSource goes on the renderer's object and carries the sliding loop. Linear
		// rolloff makes it fade out between 15 and 20 units.
		audioSource = bodyRenderer.gameObject.AddComponent<AudioSource>();
		audioSource.loop = true;
		audioSource.playOnAwake = false;
		audioSource.dopplerLevel = 0f;
		audioSource.rolloffMode = AudioRolloffMode.Linear;
		audioSource.minDistance = 15f;
		audioSource.maxDistance = 20f;
		hitClips = RagdollManager.i.hitClips;
		constructionHitClips = RagdollManager.i.constructionHitClips;
		carHitClips = RagdollManager.i.carHitClips;
		CharacterVO characterVO = VOManager.i.VOForCharacter(characterID);
		// With no VO entry, softHitClips and hardHitClips stay null. Hit and BrokeBone check only
		// hardHitClips before picking from either array.
		if (characterVO)
		{
			softHitClips = characterVO.softHitClips;
			hardHitClips = characterVO.hardHitClips;
		}
		// Timers start at 10 so the first ground hit, hit sound and bone sound are not throttled.
		secondsSinceLastGroundHit = 10f;
		secondsSinceLastHitSound = 10f;
		secondsSinceLastBoneBreakSound = 10f;
		// SetVelocity visits descendants only, so a rigidbody on this root object keeps its own
		// velocity.
		SetVelocity(transform, startVel);
		// Collisions between layers 9 and 16 are off until PhysicsHelper turns them back on after
		// 2 seconds of scaled time.
		Physics.IgnoreLayerCollision(9, 16, true);
		if (QualitySettings.GetQualityLevel() == 0 && shadowTransform)
		{
			Destroy(shadowTransform.gameObject);
		}
		StartCoroutine(PhysicsHelper());
		addInitialForce = true;
	}
	
	/// <summary>
	/// Depth-first walk that collects every RagdollJoint below the root, not on the root itself.
	/// </summary>
	private void BuildJointList(Transform trans)
	{
		foreach (Transform child in trans)
		{
			RagdollJoint joint = child.GetComponent<RagdollJoint>();
			if (joint != null)
			{
				jointList.Add(joint);
			}
			BuildJointList(child);
		}
	}

	IEnumerator PhysicsHelper()
	{
		yield return new WaitForSeconds(2f);
		Physics.IgnoreLayerCollision(9, 16, false);
	}

	private void SetVelocity(Transform trans, Vector3 vel)
	{
		foreach (Transform child in trans)
		{
			if (child.gameObject.rigidbody)
			{
				child.gameObject.rigidbody.velocity = vel;
			}
			SetVelocity(child, vel);
		}
	}
	
	/// <summary>
	/// A ground hit within 0.2 s of the last accepted one is ignored. Each accepted hit starts or
	/// keeps the sliding loop, which Update stops once 0.3 s pass without one.
	/// </summary>
	private void HitGround(float force)
	{
		if (secondsSinceLastGroundHit < 0.2f)
		{
			return;
		}
		AudioClip newClip = RagdollManager.i.slidingClip;
		if (audioSource.clip != newClip || !audioSource.isPlaying)
		{
			if (audioSource.clip != newClip)
			{
				audioSource.clip = newClip;
			}
			// Pitch follows the time scale, so the slide sounds lower in slow motion.
			audioSource.pitch = Time.timeScale;
			audioSource.volume = 0.35f;
			audioSource.loop = true;
			audioSource.Play();
		}
		// Volume is InverseLerp(5, 20, force), clamped. For example, force 12.5 gives 0.5 and
		// force 30 gives 1. Int Random.Range excludes its upper bound, so hitClips needs at least
		// six entries: indices 4–5 for hard hits, 2–3 for medium ones.
		Rangef hitRange = new Rangef(5f, 20f);
		if (force > 25f)
		{
			AudioSourcex.PlayClipAtPosition(hitClips[Random.Range(4, 6)], transform.position, Mathf.Clamp(Mathf.InverseLerp(hitRange.min, hitRange.max, force), 0.1f, 1f), Random.Range(0.85f, 1f) * Time.timeScale);
		}
		else if (force > 3f)
		{
			AudioSourcex.PlayClipAtPosition(hitClips[Random.Range(2, 4)], transform.position, Mathf.Clamp(Mathf.InverseLerp(hitRange.min, hitRange.max, force), 0.2f, 1f), Random.Range(0.85f, 1f) * Time.timeScale);
		}
		secondsSinceLastGroundHit = 0f;
	}
	
	/// <summary>
	/// Called by RagdollJoint for collisions on layers 8, 10, 13 and 15, with the relative speed as
	/// force.
	/// </summary>
	public void Hit(int layer, Collision collision, float force)
	{
		if (layer == 8)
		{
			HitGround(force);
		}
		// Each other object on layer 10 adds 50000 to the bill only once, keyed by its instance
		// ID.
		if (layer == 10 && !carsHitList.Contains(collision.gameObject.GetInstanceID()))
		{
			GameManager.i.IncreaseBill(50000);
			carsHitList.Add(collision.gameObject.GetInstanceID());
			Debugx.DevelopmentLog("hit car");
		}
		// Voice reaction: at most once a second, never for layer 8, and on a coin flip. Force
		// above 15 picks a hard clip, otherwise a soft one.
		if (secondsSinceLastHitSound > 1f && layer != 8 && hardHitClips != null && Random.Range(0, 2) == 0)
		{
			if (force > 15f)
			{
				AudioCrumb.PlayWithPitchAdjustment(hardHitClips[Random.Range(0, hardHitClips.Length)]);
				secondsSinceLastHitSound = 0f;
			}
			else
			{
				AudioCrumb.PlayWithPitchAdjustment(softHitClips[Random.Range(0, softHitClips.Length)]);
				secondsSinceLastHitSound = 0f;
			}
		}
		// Because the voice branch resets the timer to 0, this branch is skipped on the same call
		// whenever a voice clip just played.
		if (secondsSinceLastHitSound > 0.2f && force > 6f)
		{
			if (layer == 10)
			{
				AudioCrumb.PlayWithPitchAdjustment(carHitClips[Random.Range(0, carHitClips.Length)]);
				secondsSinceLastHitSound = 0f;
			}
			else if (layer == 15 || layer == 13)
			{
				AudioCrumb.PlayWithPitchAdjustment(constructionHitClips[Random.Range(0, constructionHitClips.Length)]);
				secondsSinceLastHitSound = 0f;
			}
		}
	}
	
	/// <summary>
	/// Silent during the first 0.5 s alive, within 0.2 s of the last bone sound, or when the
	/// character has no VO clips.
	/// </summary>
	public void BrokeBone()
	{
		if (aliveTime < 0.5f)
		{
			return;
		}
		if (secondsSinceLastBoneBreakSound < 0.2f)
		{
			return;
		}
		if (hardHitClips == null)
		{
			return;
		}
		AudioCrumb.PlayWithPitchAdjustment(RagdollManager.i.boneBreakClip);
		if (Random.Range(0, 2) == 0)
		{
			AudioCrumb.PlayWithPitchAdjustment(hardHitClips[Random.Range(0, hardHitClips.Length)]);
			// Resetting the hit timer here also keeps Hit's sounds quiet briefly after a break.
			secondsSinceLastHitSound = 0f;
		}
		else
		{
			AudioCrumb.PlayWithPitchAdjustment(softHitClips[Random.Range(0, softHitClips.Length)]);
			secondsSinceLastHitSound = 0f;
		}
		secondsSinceLastBoneBreakSound = 0f;
	}
	
	/// <summary>
	/// All four timers advance by deltaTime times timeScale.
	/// </summary>
	void Update()
	{
		if (addInitialForce)
		{
			// One-off push: a random 1–200 torque about the ragdoll's right axis, plus a
			// random-direction force of up to 600 on each listed body.
			body.AddTorque(transform.right * Random.Range(1f, 200f));
			foreach (Rigidbody rb in randomTorqueRBs)
			{
				rb.AddForce(Random.insideUnitSphere * Random.Range(-600f, 600f));
			}
			addInitialForce = false;
		}
		if (secondsSinceLastGroundHit > 0.3f && audioSource.isPlaying)
		{
			audioSource.Stop();
		}
		if (audioSource.isPlaying)
		{
			audioSource.pitch = Time.timeScale;
		}
		secondsSinceLastGroundHit += Time.deltaTime * Time.timeScale;
		secondsSinceLastHitSound += Time.deltaTime * Time.timeScale;
		secondsSinceLastBoneBreakSound += Time.deltaTime * Time.timeScale;
		aliveTime += Time.deltaTime * Time.timeScale;
	}
	
	void LateUpdate()
	{
		// Keeps the shadow 2.5 units above its parent and facing straight down, whatever the
		// ragdoll's rotation.
		if (shadowTransform)
		{
			shadowTransform.position = shadowTransform.parent.position + Vector3.up * 2.5f;
			shadowTransform.rotation = Quaternion.LookRotation(-Vector3.up);
		}
	}
	
	/// <summary>
	/// Builds a new list on each call. A fractured joint is listed as "Fractured", and only
	/// unfractured broken joints as "Broken".
	/// </summary>
	public List<string> BrokenBoneNames()
	{
		brokenBoneNames = new List<string>();
		foreach (RagdollJoint joint in jointList)
		{
			if (joint != null && joint.Fractured)
			{
				brokenBoneNames.Add("Fractured " + joint.boneName);
			}
			else if (joint != null && joint.Broken)
			{
				brokenBoneNames.Add("Broken " + joint.boneName);
			}
		}
		return brokenBoneNames;
	}

	/// <summary>
	/// Walks the live hierarchy on each call rather than jointList, so it also finds joints outside
	/// the "Game" level.
	/// </summary>
	public List<RagdollJoint> BrokenBoneJoints()
	{
		brokenBoneJoints = new List<RagdollJoint>();
		BrokenBoneJointsFromTransform(transform);
		return brokenBoneJoints;
	}
	
	private void BrokenBoneJointsFromTransform(Transform trans)
	{
		foreach (Transform child in trans)
		{
			RagdollJoint joint = child.GetComponent(typeof(RagdollJoint)) as RagdollJoint;
			if (joint != null && joint.Fractured)
			{
				brokenBoneJoints.Add(joint);
			}
			else if (joint != null && joint.Broken)
			{
				brokenBoneJoints.Add(joint);
			}
			BrokenBoneJointsFromTransform(child);
		}
	}
}
