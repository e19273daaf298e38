using UnityEngine;

public class Jitter : MonoBehaviour {
	const float amount = 0.02f;
	
	Vector3 startPosition;
	
	/// <summary>
	/// Captured on enable; any outside change to localPosition is overwritten while enabled.
	/// </summary>
	void OnEnable () {
		startPosition = transform.localPosition;
	}
	
	void Update () {
		// Two unrelated frequencies keep the shake irregular, moving up to 0.02 units on x and y.
		transform.localPosition = startPosition + new Vector3(Mathf.Sin(Time.time * 71f), Mathf.Sin(Time.time * 53f), 0f) * amount;
	}
	
	void OnDisable () {
		transform.localPosition = startPosition;
	}
}
