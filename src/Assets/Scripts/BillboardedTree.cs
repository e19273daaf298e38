/*
 * Turns a tree to face the main camera around its vertical axis only, and every 0.3 seconds hides
 * it when it is more than 410 units from the camera along z.
 */
using UnityEngine;
using System.Collections;

public class BillboardedTree : MonoBehaviour {
	
	Transform cameraToLookAtTransform;
	
	void Start() {
		cameraToLookAtTransform = Camera.main.transform;
		StartCoroutine(CullHelper());
	}
	
	void Update() {
		if (!renderer.enabled) return;
		
		Vector3 diff = cameraToLookAtTransform.position - transform.position;
		// Only the height difference remains, so the tree looks at the camera's x and z at its own
		// height; for example, camera (5,10,20) and tree (0,0,0) give a target of (5,0,20).
		diff.x = diff.z = 0;
		transform.LookAt(cameraToLookAtTransform.position - diff);
	}
	
	IEnumerator CullHelper() {
		yield return new WaitForSeconds(0.1f);
		while(true) {
			float cameraPos = cameraToLookAtTransform.position.z;
			float distance = Mathf.Abs(transform.position.z - cameraPos);
			if (distance > 410) {
				renderer.enabled = false;
			} else {
				renderer.enabled = true;
			}
			
			yield return new WaitForSeconds(0.3f);
		}
	}
}
