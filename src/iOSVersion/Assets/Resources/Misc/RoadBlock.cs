/*
 * A pooled roadblock. Setup spawns police cars at the marker transforms, gathers the Scorables,
 * hides everything and disables the component. Show places and reveals the roadblock and starts
 * every car's sirens. Update retires it through Die once the player is gone or more than 200 units
 * past. Die hides it, resets the Scorables, stops the sirens and clears the reserved flag. Setup
 * must run before Show.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoadBlock : MonoBehaviour
{
	public Transform policeCarsTransform;
	private bool alive;
	private bool reserved;
	private Motorcycle player;
	private List<Scorable> scorableList;
	private List<PoliceCar> policeCarList;
	
	public void Setup()
	{
		scorableList = new List<Scorable>();
		policeCarList = new List<PoliceCar>();
		// Gathered before the police cars are spawned, so the cars are not in scorableList. Their
		// own Scorable is also destroyed below.
		Scorable[] scorables = gameObject.GetComponentsInChildren<Scorable>(true);
		for (int i = 0; i < scorables.Length; i++)
		{
			scorableList.Add(scorables[i]);
		}
		foreach (Transform police in policeCarsTransform)
		{
			PoliceCar policeCar = Instantiate(HighwayManager.i.policePrefab, police.position, police.rotation) as PoliceCar;
			policeCar.transform.parent = transform;
			policeCar.transform.localScale = police.localScale;
			if (policeCar.frontLights)
			{
				Destroy(policeCar.frontLights);
			}
			Destroy(policeCar.GetComponent<Scorable>());
			policeCarList.Add(policeCar);
		}
		SetVisibility(transform, false);
		for (int i = 0; i < scorableList.Count; i++)
		{
			scorableList[i].Reset();
		}
		enabled = false;
	}
	
	private void Start()
	{
		player = GameManager.i.Player;
	}

	public void Show(Vector3 pos)
	{
		SetVisibility(transform, true);
		transform.position = pos;
		enabled = true;
		alive = true;
		for (int i = 0; i < policeCarList.Count; i++)
		{
			policeCarList[i].PlaySirens();
		}
	}

	public bool IsAlive()
	{
		return alive;
	}
	
	/// <summary>
	/// Recursively toggles renderers, collision detection, kinematic state and audio playback
	/// together.
	/// </summary>
	private void SetVisibility(Transform trans, bool enabled)
	{
		if (trans.renderer)
		{
			trans.renderer.enabled = enabled;
		}
		if (trans.rigidbody)
		{
			trans.rigidbody.detectCollisions = enabled;
			trans.rigidbody.isKinematic = !enabled;
		}
		if (trans.audio)
		{
			if (enabled)
			{
				trans.audio.Play();
			}
			else
			{
				trans.audio.Stop();
			}
		}
		foreach (Transform child in trans)
		{
			SetVisibility(child, enabled);
		}
	}
	
	private void Update()
	{
		if (!alive)
		{
			return;
		}
		if (player == null)
		{
			Die();
			return;
		}
		float playerPosZ = player.transform.position.z;
		// While crashing, distance is measured from the rider ragdoll's body.
		if (GameManager.i.GameState == GameState.Crashing && player.RiderRagdoll != null)
		{
			playerPosZ = player.RiderRagdoll.body.transform.position.z;
		}
		if (playerPosZ - transform.position.z > 200f)
		{
			Die();
		}
	}

	private void Die()
	{
		alive = false;
		reserved = false;
		SetVisibility(transform, false);
		for (int i = 0; i < scorableList.Count; i++)
		{
			scorableList[i].Reset();
		}
		StopAllCoroutines();
		for (int i = 0; i < policeCarList.Count; i++)
		{
			// Stopping by name matches how PoliceCar starts PlaySirensHelper.
			policeCarList[i].StopCoroutine("PlaySirensHelper");
		}
		enabled = false;
	}
	
	public bool IsReserved()
	{
		return reserved;
	}
	
	public void Reserve()
	{
		reserved = true;
	}
	
	private void OnDestroy()
	{
		Destroy(gameObject);
	}
}
