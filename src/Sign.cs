/*
 * Checks every 0.3 seconds and hides the sign once it is more than 410 units from the main camera
 * along z, or behind it.
 */
using UnityEngine;
using System.Collections;

public class Sign : MonoBehaviour {

	void Start () {
		StartCoroutine(CullHelper());
	}
	
	IEnumerator CullHelper () {
		yield return new WaitForSeconds(0.1f);
		
		while (true) {
			float cameraPos = Camera.main.transform.position.z;
			float distance = Mathf.Abs(transform.position.z - cameraPos);
			
			if (distance > 410f || cameraPos > transform.position.z) {
				transform.SetVisibility (false);
			}
			else {
				transform.SetVisibility (true);
			}
			yield return new WaitForSeconds(0.3f);
		}
	}
}
