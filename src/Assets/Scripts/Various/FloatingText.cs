/*
 * Shows a text popup, plus a gas cap icon outside multiplayer, that faces the camera, drifts by
 * moveVel and fades out. A timer of -1 from Awake keeps Update idle until Spawn resets the timer
 * to 0 and moves the text back to the position saved in OnEnable.
 */
using UnityEngine;

public class FloatingText : MonoBehaviour {
	Vector3 screenPos;
	
	Vector3 startPos;
	float timer;
	
	public TextMesh textMesh;
	public Renderer gasCapRenderer;
	
	public float fadeStart = 1f;
	float fadeLengthRecip;
	public float fadeLength = 1f;
	
	public bool updateDirection = true;
	public bool autoDestroy = true;
	
	public Color originalColor;
	
	public Vector3 moveVel;
	
	void OnEnable () {
		startPos = transform.localPosition;
	}
	
	void Awake () {
		timer = -1f;
		textMesh.renderer.enabled = false;
		if(gasCapRenderer) {
			gasCapRenderer.enabled = false;
		}
	}
	
	public void Spawn(string text) {
		textMesh.text = text;
		transform.localPosition = startPos;
		textMesh.renderer.enabled = true;
		textMesh.renderer.material.color = originalColor;
		if(gasCapRenderer && !SingletonScript<GameManager>.i.MultiplayerGame) {
			gasCapRenderer.enabled = true;
			gasCapRenderer.material.color = originalColor;
		}
		timer = 0;
		fadeLengthRecip = 1f / fadeLength ;
		transform.LookAt(transform.position + Camera.main.transform.rotation * -Vector3.back, Camera.main.transform.rotation * Vector3.up);
	}
	
	void Update () {
		if(timer < 0) {
			return;
		}
		timer += Time.deltaTime;
		
		transform.position += moveVel * Time.deltaTime;
		
		if(timer > fadeStart) {
			// Alpha falls linearly after fadeStart. With fadeStart 1 and fadeLength 1, timer 1.5
			// gives alpha 0.5, and the text is destroyed or hidden once alpha drops below 0, just
			// after 2 s. Without autoDestroy the timer keeps running until the next Spawn.
			float alpha = 1f - ((timer - fadeStart) * fadeLengthRecip);
			textMesh.renderer.material.color = new Color(originalColor.r, originalColor.g, originalColor.b, originalColor.a * alpha);
			if(gasCapRenderer) {
				gasCapRenderer.material.color = textMesh.renderer.material.color;
			}
			if(alpha < 0) {
				if(autoDestroy) {
					Destroy(gameObject);
				} else {
					textMesh.renderer.enabled = false;
					if(gasCapRenderer) {
						gasCapRenderer.enabled = false;
					}
				}
			}
		}
	}
}
