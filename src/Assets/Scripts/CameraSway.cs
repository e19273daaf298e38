using UnityEngine;
using System.Collections;

// Sways the camera gently about its resting place under its rig.
public class CameraSway : MonoBehaviour {
	public float swayLength = 4f; // seconds for one full sway
	
	const float SwayDistance = 0.05f;
	const float SwayAngle = 0.8f;
	
	Quaternion restRotation;
	Vector3 lastOffset;
	
	void Awake() {
		restRotation = transform.localRotation;
	}
	
	public void Begin() {
		StopCoroutine("SwayHelper");
		StartCoroutine("SwayHelper");
	}
	
	public void Stop() {
		StopCoroutine("SwayHelper");
		Apply(Vector3.zero, Quaternion.identity);
	}
	
	IEnumerator SwayHelper() {
		float timer = 0f;
		while (true) {
			float phase = timer / swayLength * Mathf.PI * 2f;
			Vector3 offset = new Vector3(Mathf.Sin(phase), Mathf.Sin(phase * 2f) * 0.5f, 0f) * SwayDistance;
			Apply(offset, Quaternion.Euler(Mathf.Sin(phase * 2f) * SwayAngle * 0.5f, 0f, Mathf.Sin(phase) * SwayAngle));
			timer += Time.deltaTime;
			yield return null;
		}
	}
	
	// The offset is added to whatever else (a shake) moves the camera.
	void Apply(Vector3 offset, Quaternion rotation) {
		transform.localPosition += offset - lastOffset;
		transform.localRotation = restRotation * rotation;
		lastOffset = offset;
	}
}
