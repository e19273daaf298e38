/*
 * On enable it saves the local position and makes the material fully transparent. Each frame it
 * moves from startPos + startOffset back to startPos with Vector3x.Berp while alpha rises with
 * timer / length, then removes only this component once length is passed. Disabling restores the
 * saved position.
 */
using UnityEngine;

public class FadeInFromSide : MonoBehaviour {
	Vector3 startPos;
	float timer;
	
	public float length = 2f;
	public Vector3 startOffset = Vector3.right;
	
	void OnEnable() {
		startPos = transform.localPosition;
		renderer.material.color = new Color(1, 1, 1, 0);
	}
	
	void OnDisable() {
		transform.localPosition = startPos;
	}
	
	void Update () {
		timer += Time.deltaTime;
		transform.localPosition = Vector3x.Berp(startPos + startOffset, startPos, timer / length);
		renderer.material.color = new Color(1, 1, 1, timer / length);
		if(timer > length) {
			Destroy(this);
		}
	}
}
