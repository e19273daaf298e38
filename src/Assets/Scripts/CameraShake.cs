using UnityEngine;

// Shakes the camera about its resting place under its rig; each shake dies away.
public class CameraShake : MonoBehaviour {
	const float ShakeDistance = 0.5f; // at a full shake
	const float Decay = 1.5f; // shake lost per second
	
	float amount;
	Vector3 lastOffset;
	
	public void Add(float shake) {
		amount = Mathf.Clamp01(amount + shake);
	}
	
	public void Stop() {
		amount = 0f;
		Apply(Vector3.zero);
	}
	
	void LateUpdate() {
		if (amount <= 0f)
			return;
		
		amount = Mathf.MoveTowards(amount, 0f, Decay * Time.deltaTime);
		Apply(Random.insideUnitSphere * amount * ShakeDistance);
	}
	
	// The offset is added to whatever else (a sway) moves the camera.
	void Apply(Vector3 offset) {
		transform.localPosition += offset - lastOffset;
		lastOffset = offset;
	}
}
