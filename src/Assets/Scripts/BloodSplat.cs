/*
 * Grows a blood decal that faces mostly upward until the linked ragdoll moves more than one unit
 * away from it.
 */
using UnityEngine;

public class BloodSplat : MonoBehaviour { 
	
	bool facingUp;
	float sizeGrow;
	float size;
	
	public Ragdoll player;
	
	void Awake() {
		// A dot above 0.75 means forward is within about 41 degrees of straight up; the coin flip
		// then lets only half of these splats grow.
		if (Vector3.Dot(Vector3.up, transform.forward) > 0.75f && Random.Range(0, 2) == 0) {
			facingUp = true;
			sizeGrow = Random.Range(0.05f, 0.1f);
		}
	}
	
	void Update() {
		if (facingUp && player) {
			if (player != null) {
				if ((player.bipedTransform.position - transform.position).sqrMagnitude > 1) {
					facingUp = false;
				}
			}
			
			if (size < 0.2f) {
				// Assigned, not added, so size is one frame's growth: at 0.1 per second and 60 fps
				// that is about 0.0017 per frame.
				size = sizeGrow * Time.deltaTime;
			}
			
			transform.localScale = new Vector3(transform.localScale.x + size, transform.localScale.y + size, 1);
		}
	}
}
