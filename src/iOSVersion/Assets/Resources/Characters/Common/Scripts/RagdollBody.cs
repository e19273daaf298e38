/*
 * Adds frame time while this rigidbody moves faster than 1 unit/s. On touching layer 8 it
 * publishes the longest such stretch to parent.TimeInAir and resets. After 2 s of that, fast
 * upward motion randomly triggers slow motion.
 */
using UnityEngine;

public class RagdollBody : MonoBehaviour
{
	public Ragdoll parent;
	private float timeInAir;

	private void Update()
	{
		if (timeInAir > 2f)
		{
			if (rigidbody.velocity.y > 10f && Random.Range(0, 3) == 0)
			{
				GameManager.i.SlowMo(Random.Range(0f, 0.1f));
			}
		}
		if (rigidbody.velocity.magnitude > 1f)
		{
			timeInAir += Time.deltaTime;
		}
	}
	
	private void OnCollisionEnter(Collision collision)
	{
		int layer = collision.gameObject.layer;
		if (layer == 8)
		{
			if (timeInAir > parent.TimeInAir)
			{
				parent.TimeInAir = timeInAir;
			}
			timeInAir = 0f;
		}
	}
}
