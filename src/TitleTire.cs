/*
 * Makes a title-screen tire bounce when it is tapped. While the tire is enabled, HandleInput waits
 * for a press and raycasts it against layer 0. If the ray hits any TitleTire, it starts a scale
 * pulse.
 */
using UnityEngine;
using System.Collections;

public class TitleTire : MonoBehaviour {
	
	public AudioCrumb bumpCrumb;
	Vector3 startScale;
	
	void OnEnable () {
		StartCoroutine("HandleInput");
	}
	
	void OnDisable () {
		StopCoroutine("HandleInput");
	}
	
	bool Raycast (Vector3 pos, int layerNum, out RaycastHit hitDetails) {
		Ray ray = Camera.main.ScreenPointToRay(pos);
		// Builds a single-bit layer mask: layer 0 gives 1.
		LayerMask mask = 1 << layerNum;
		bool hit = Physics.Raycast(ray, out hitDetails, Mathf.Infinity, mask);
		
		return hit;
	}
	
	IEnumerator HandleInput () {
		while (true) {
			while (!Inputx.InputDown()) {
				yield return null;
			}
			if (Inputx.InputDown()) {	
				// We can disable this script during the rest of the input time.
				RaycastHit hitDetails;
					
				bool hit = Raycast(Inputx.InputPosition(), 0, out hitDetails);
				
				if (hit && hitDetails.collider.gameObject.GetComponent(typeof(TitleTire)) as TitleTire != null) {
					StartCoroutine("TouchTire");
					// Waits for the same 0.5 seconds that the pulse lasts, so pulses do not
					// overlap.
					yield return new WaitForSeconds(0.5f);
				}
				yield return null;
			}			
				
			while (!Inputx.InputDown()) {
				yield return null;
			}
		}
	}
	
	IEnumerator TouchTire () {
		float timer = 0f;
		float length = 0.5f;
		
		startScale = transform.localScale;
		bumpCrumb.Play();
		
		while (timer < length) {
			// Shrinks from 1.5 times the starting scale back to normal on all three axes.
			float scale = Mathfx.Berp(1.5f, 1f, timer/length);
			transform.localScale = new Vector3(startScale.x * scale, startScale.y * scale, startScale.z * scale);
			
			timer += Time.deltaTime;
			yield return null;
		}
		transform.localScale = startScale;
	}
}
