/*
 * When it starts, it scales x from startWidth times the original width back to the original width
 * over length seconds using Mathfx.Berp, then restores the exact starting scale.
 */
using UnityEngine;
using System.Collections;

public class Stretcher : MonoBehaviour {
	Vector3 startScale;
	
	public float startWidth = 1.25f;
	public float length = 0.6f;
	
	IEnumerator Start () {
		startScale = transform.localScale;
		float timer = 0;
		while(timer < length) {
			float scale = Mathfx.Berp(startWidth, 1f, timer / length);
			transform.localScale = new Vector3(startScale.x * scale, startScale.y, startScale.z);
			timer += Time.deltaTime;
			yield return null;
		}
		transform.localScale = startScale;
	}
}
