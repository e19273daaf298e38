/*
 * Drives a Car as traffic until it comes within 55 units of the player. It then pursues: sirens
 * and alternating top lights, weaving between lane limits, half the player's speed, and slowing
 * before a roadblock. A hit on layers 13, 10 or 15 spins it out, and it hides once 30 units behind
 * the player. Show resets all of this so a pooled car can be reused.
 */
using UnityEngine;
using System.Collections;

public class PoliceCar : Car
{
	public Renderer[] topLights;
	public AudioClip[] sirenClips;
	private float targetSpeed;
	private bool crashed;
	private float turnSpeed;
	private bool pursuingMotorcycle;
	private PhysicMaterial frictionLessMat;
	private float speedMultiplier;

	void Awake()
	{
		// The body collider's material is kept so Show can put it back on every collider in the
		// car.
		frictionLessMat = transform.Find("Mesh/body").collider.material;
		doesChangeLanes = false;
	}

	public override void Setup()
	{
		base.Setup();
		accelerateSpeed = Random.Range(40f, 60f);
		brakeSpeed = Random.Range(20f, 40f);
		speedMultiplier = Random.Range(0.9f, 1.05f);
	}
	
	public override void Show(Vector3 origin, int lane, float laneOff, float signal, float changeLane)
	{
		base.Show(origin, lane, laneOff, signal, changeLane);
		StopAllCoroutines();
		for (int i = 0; i < topLights.Length; i++)
		{
			topLights[i].enabled = false;
		}
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		SetColliderMaterial(transform, frictionLessMat);
		pursuingMotorcycle = false;
		crashed = false;
		// The weave rate is random, from 0.015 up to a cap that rises from 0.05 to 0.08 as player
		// speed goes from 85 to 200, with a random sign. At speed 142.5 the cap is 0.065.
		turnSpeed = Random.Range(0.015f, Mathf.Lerp(0.05f, 0.08f, Mathf.InverseLerp(85f, 200f, player.Speed))) * (Random.Range(0, 2) == 0 ? -1f : 1f);
	}
	
	private IEnumerator PursueMotorcycleHelper()
	{
		pursuingMotorcycle = true;
		PlaySirens();
		HighwayManager.i.EmergencyVehicleIncoming();
		while (true)
		{
			if (player != null && player.IsAlive())
			{
				targetSpeed = player.Speed * 0.5f;
			}
			// Below speed 50 the car holds its heading. Past ±18% of the highway width it turns
			// back toward the centre, with the rate growing 2% per frame.
			if (speed < 50f)
			{
				turnSpeed = 0f;
			}
			else if (transform.position.x > Highway.Width() * 0.18f)
			{
				turnSpeed = -Mathf.Abs(turnSpeed) * 1.02f;
			}
			else if (transform.position.x < -Highway.Width() * 0.18f)
			{
				turnSpeed = Mathf.Abs(turnSpeed) * 1.02f;
			}
			Turn(turnSpeed);
			// A roadblock 0–100 units ahead forces braking. Otherwise speed is kept within 8 of
			// the target.
			float distToRoadBlock = HighwayManager.i.DistanceToNextRoadBlock(transform.position.z);
			if (distToRoadBlock > 0f && distToRoadBlock < 100f)
			{
				Decelerate();
			}
			else if (Mathf.Abs(speed - targetSpeed) > 8f)
			{
				if (speed < targetSpeed)
				{
					Accelerate();
				}
				else
				{
					Decelerate();
				}
			}
			yield return null;
		}
	}
	
	public void PlaySirens()
	{
		StartCoroutine("PlaySirensHelper");
	}

	/// <summary>
	/// Started by name so RoadBlock can stop it by name. After a 0–0.3 s delay it loops a random
	/// siren clip and swaps the two light pairs every 0.3 s, so topLights needs at least four
	/// entries.
	/// </summary>
	private IEnumerator PlaySirensHelper()
	{
		yield return new WaitForSeconds(Random.Range(0f, 0.3f));
		audio.loop = true;
		audio.clip = sirenClips[Random.Range(0, sirenClips.Length)];
		audio.Play();
		while (true)
		{
			topLights[0].enabled = true;
			topLights[1].enabled = true;
			topLights[2].enabled = false;
			topLights[3].enabled = false;
			yield return new WaitForSeconds(0.3f);
			topLights[0].enabled = false;
			topLights[1].enabled = false;
			topLights[2].enabled = true;
			topLights[3].enabled = true;
			yield return new WaitForSeconds(0.3f);
		}
	}
	
	private void Turn(float x)
	{
		// Yaws by 75 × x degrees per second.
		transform.Rotate(0, (x * 75f) * Time.deltaTime, 0);
	}
	
	public override void FixedUpdate()
	{
		if (!alive)
		{
			return;
		}
		float playerPosZ = player.transform.position.z;
		// While crashing, distances are measured from the rider ragdoll's body instead of the
		// motorcycle.
		if (GameManager.i.GameState == GameState.Crashing && player.RiderRagdoll != null)
		{
			playerPosZ = player.RiderRagdoll.body.transform.position.z;
		}
		if (!crashed)
		{
			// A 1-in-1000 chance per physics step to reverse the weave direction.
			if (Random.Range(0, 1000) == 0)
			{
				turnSpeed = -turnSpeed;
			}
			if (pursuingMotorcycle)
			{
				// Speed shrinks as yaw rises from 0 to 45 degrees: 22.5 degrees gives a factor of
				// 0.575. A negative DeltaAngle clamps to 0 and keeps the full speed.
				float s = speed * Mathf.Lerp(1f, 0.15f, Mathf.InverseLerp(0, 45f, Mathf.DeltaAngle(0, transform.rotation.eulerAngles.y)));
				rigidbody.velocity = transform.TransformDirection(Vector3.forward * s * speedMultiplier);
			}
			else
			{
				base.FixedUpdate();
				// StartCoroutine runs the coroutine up to its first yield, which sets
				// pursuingMotorcycle at once, so this branch starts pursuit only once.
				if (transform.position.z - playerPosZ < 55f)
				{
					StopCoroutine("ChangeLaneHelper");
					StopCoroutine("DriftHelper");
					StartCoroutine("PursueMotorcycleHelper");
				}
			}
		}
		if (playerPosZ - transform.position.z > 30f)
		{
			Hide();
		}
	}
	
	private void OnCollisionEnter(Collision collision)
	{
		int layer = collision.gameObject.layer;
		if (layer == 13 || layer == 10 || layer == 15)
		{
			if (alive)
			{
				Crash(layer);
			}
		}
	}

	protected override void Hide()
	{
		HighwayManager.i.inPursuit = false;
		base.Hide();
		for (int i = 0; i < topLights.Length; i++)
		{
			topLights[i].enabled = false;
		}
	}
	
	/// <summary>
	/// Picks one of four torques about the right axis. Once crashed, FixedUpdate stops steering the
	/// car and only checks whether to hide it.
	/// </summary>
	public void Crash(int layer)
	{
		crashed = true;
		rigidbody.angularVelocity = Vector3.zero;
		float[] spinSpeeds = new float[] { 6500f, -6500f, 3000f, -3000f };
		rigidbody.AddTorque(transform.right * spinSpeeds[Random.Range(0, spinSpeeds.Length)]);
		HighwayManager.i.inPursuit = false;
	}
	
	/// <summary>
	/// Sets the material on every collider in the hierarchy, the root included.
	/// </summary>
	private void SetColliderMaterial(Transform trans, PhysicMaterial mat)
	{
		if (trans.collider)
		{
			trans.collider.material = mat;
		}
		foreach (Transform child in trans)
		{
			if (child.collider)
			{
				child.collider.material = mat;
			}
			SetColliderMaterial(child, mat);
		}
	}
	
	/// <summary>
	/// Empty override, so this car does nothing when EmergencyVehicleIncoming is called on it.
	/// </summary>
	public override void EmergencyVehicleIncoming()
	{
	}
}
