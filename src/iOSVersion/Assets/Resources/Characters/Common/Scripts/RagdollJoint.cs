/*
 * Lets one ragdoll joint break under hard collisions on layers 8, 10, 13 and 15. A break charges
 * the bill, triggers sounds and slow motion through the nearest ancestor Ragdoll, and later slow
 * contacts spawn blood splats. Start must find that ancestor Ragdoll, since collisions and breaks
 * call into it. ShowBone turns on a line drawn from the joint to its parent.
 */
using UnityEngine;

public class RagdollJoint : MonoBehaviour
{
	public string boneName;
	public int brokenCost;
	public bool hasParent = true;
	/// <summary>
	/// A break is only rolled on a hit faster than every earlier hit on this joint.
	/// </summary>
	private float maxHitVelocity;
	private bool broken;
	private bool fractured;
	private LineRenderer lineRenderer;
	private Ragdoll ragdoll;
	private bool showBone;
	
	public float MaxHitVelocity
	{
		get
		{
			return maxHitVelocity;
		}
		set
		{
			maxHitVelocity = value;
		}
	}

	public bool Broken
	{
		get
		{
			return broken;
		}
	}
	
	public bool Fractured
	{
		get
		{
			return fractured;
		}
	}

	private void Start()
	{
		if (brokenCost == 0 || boneName == string.Empty)
		{
			Debug.Log("Bone " + boneName + " costs " + brokenCost + "!");
		}
		lineRenderer = gameObject.AddComponent<LineRenderer>();
		Transform parent = transform.parent;
		while (parent != null)
		{
			ragdoll = parent.GetComponent<Ragdoll>();
			if (ragdoll != null)
			{
				break;
			}
			parent = parent.parent;
		}
		lineRenderer.material = RagdollManager.i.boneMaterial;
		lineRenderer.useWorldSpace = true;
		lineRenderer.SetVertexCount(2);
		lineRenderer.SetWidth(0.22f, 0.22f);
		lineRenderer.enabled = false;
	}

	void Update()
	{
		if (!hasParent || !lineRenderer.enabled)
		{
			return;
		}
		lineRenderer.SetPosition(0, transform.position);
		lineRenderer.SetPosition(1, transform.parent.position);
	}
	
	void OnCollisionEnter(Collision collision)
	{
		int layer = collision.gameObject.layer;
		if (layer == 8 || layer == 10 || layer == 13 || layer == 15)
		{
			float hitVelocity = collision.relativeVelocity.magnitude;
			// Hits on layers other than 8 need double the speed and face halved odds. For example,
			// on layer 8 a full break needs speed above a random 15–45 and a 1-in-2 roll; on layer
			// 13 it needs above 30–90 and a 1-in-4 roll.
			int divisor = layer != 8 ? 2 : 1;
			ragdoll.Hit(layer, collision, hitVelocity);
			if (hitVelocity > maxHitVelocity)
			{
				if (!broken)
				{
					if (hitVelocity > Random.Range(15f, 45f) * divisor && Random.Range(0, 2 * divisor) == 0)
					{
						BreakHelper(false);
						// Reaches this object and its descendants. Descendants without a collider
						// may then break too, while this joint ignores it because it is already
						// broken.
						gameObject.BroadcastMessage("BreakOrphan", null, SendMessageOptions.DontRequireReceiver);
					}
					else if (layer == 10 && hitVelocity > 5f && Random.Range(0, 3 * divisor) == 0)
					{
						BreakHelper(false);
						gameObject.BroadcastMessage("BreakOrphan", null, SendMessageOptions.DontRequireReceiver);
					}
					else if (hitVelocity > Random.Range(5f, 35f) * divisor && Random.Range(0, 3 * divisor) == 0)
					{
						BreakHelper(true);
					}
				}
				maxHitVelocity = hitVelocity;
			}
			// Blood is left only by slow contacts (under 3) after breaking, and not on layers 10
			// or 13. Scale is 0.15 × speed clamped to 0.01–1, so speed 2 gives 0.3.
			if (layer != 10 && layer != 13 && broken && collision.contacts.Length > 0 && hitVelocity < 3f)
			{
				BloodSplat bloodSplat = Instantiate(BloodManager.instance.bloodPrefab, collision.contacts[0].point, Quaternion.Euler(0f, Random.Range(-120f, 120f), 0f) * Quaternion.LookRotation(collision.contacts[0].normal)) as BloodSplat;
				bloodSplat.transform.parent = BloodManager.instance.bloodParentTransform;
				bloodSplat.player = ragdoll;
				bloodSplat.transform.localScale = bloodSplat.transform.localScale * Mathf.Clamp(hitVelocity * 0.15f, 0.01f, 1f);
			}
		}
	}

	/// <summary>
	/// Only a collider-less, unbroken joint reacts: a 1-in-3 chance to break, with fracture or full
	/// break on a coin flip.
	/// </summary>
	private void BreakOrphan()
	{
		if (collider != null || broken)
		{
			return;
		}
		if (Random.Range(0, 3) != 0)
		{
			return;
		}
		BreakHelper(Random.Range(0, 2) == 0);
	}

	/// <summary>
	/// Only the first break counts. A fracture adds brokenCost to the bill and a full break twice
	/// that. Outside the "Game" level only the sound plays.
	/// </summary>
	private void BreakHelper(bool fracture)
	{
		if (broken)
		{
			return;
		}
		broken = true;
		if (fracture)
		{
			fractured = true;
		}
		ragdoll.BrokeBone();
		if (Application.loadedLevelName != "Game")
		{
			return;
		}
		GameManager.i.SlowMo(ragdoll.TimeInAir > 0.2f ? Random.Range(0f, 0.7f) : Random.Range(0.8f, 1.5f));
		if (fracture)
		{
			GameManager.i.IncreaseBill(brokenCost);
		}
		else
		{
			GameManager.i.IncreaseBill(brokenCost * 2);
		}
	}
	
	/// <summary>
	/// Update then keeps the line between this joint and its parent unless hasParent is false.
	/// </summary>
	public void ShowBone()
	{
		showBone = true;
		lineRenderer.enabled = true;
	}
	
	public bool BoneVisible()
	{
		return showBone;
	}
}
