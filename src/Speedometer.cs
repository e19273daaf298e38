/*
 * Updates the speed readout each frame from the player's visible speed. The number eases toward
 * the target, turns red above 85% of max speed, and drives a needle that wobbles more as speed
 * rises.
 */
using UnityEngine;
using System.Collections;

public class Speedometer : MonoBehaviour {
	public GameObject background = null;
	public Transform needleTransform = null;
	public TextMesh speedText = null;
	
	bool redText = false;
	float speed = 55f;
	float displaySpeed = 55f;

	void Update () {
		if (SingletonScript<GameManager>.i.Player) {
			Motorcycle motor = SingletonScript<GameManager>.i.Player;
			speed = motor.VisibleSpeed();
			
			// If we're going faster than 85% of max speed, the text is red.
			if (motor.Speed > Motorcycle.MaxSpeed * 0.85f) {
				if (!redText) {
					speedText.renderer.material.color = new Color(1f, 0.1f, 0.1f, 1f);
					redText = true;
				}
			}
			else if (redText) {
				speedText.renderer.material.color = new Color(1f, 1f, 1f, 1f);
				redText = false;
			}
		}
		
		// Lets the shown value approach the real speed by at most 80 units per second.
		displaySpeed = Mathf.MoveTowards(displaySpeed, speed, Time.smoothDeltaTime * 80f);
		// Comparing strings first avoids reassigning the mesh text on every frame.
		if (((int)displaySpeed).ToString() != speedText.text) {
			speedText.text = ((int)displaySpeed).ToString();
		}

		// Tween the needle based on the speed.
		float pct = Mathf.InverseLerp(22f, 170f, displaySpeed);
		float rotCurve = Mathf.Lerp(-120f, 140f, pct);
		
		needleTransform.localRotation = Quaternion.Euler(0f, 0f,
			-rotCurve + Mathfx.PingPong(Mathf.Lerp(0f, -3f, pct), Mathf.Lerp(0f, 3f, pct),
			Time.timeSinceLevelLoad * Mathf.Lerp(0f, 15f, pct)));
	}
	
	/// <summary>
	/// Slides the speedometer along x in the same way as the other HUD widgets: Show enters from
	/// two units right, and Hide leaves toward it.
	/// </summary>
	IEnumerator Animate (float inOffset, float outOffset) {
		float timer = 0f;
		float length = 1f;
		Vector3 startPos = transform.position;
		
		while (timer < length) {
			transform.position = new Vector3(Mathfx.Berp(startPos.x + inOffset, startPos.x + outOffset, timer/length), startPos.y, startPos.z);
			timer += Time.deltaTime;
			yield return null;
		}
		transform.position = new Vector3(startPos.x + outOffset, startPos.y, startPos.z);
	}

	public void Show () {
		StartCoroutine(Animate(2f, 0f));
		background.SetActiveRecursively(true);
		
		needleTransform.gameObject.SetActiveRecursively(true);
		speedText.gameObject.SetActiveRecursively(true);
	}
	
	public void Hide (bool hideImmediately) {
		if (!hideImmediately) {
			StartCoroutine(Animate(0f, 2f));
		}
		else {
			background.SetActiveRecursively(false);
			
			needleTransform.gameObject.SetActiveRecursively(false);
			speedText.gameObject.SetActiveRecursively(false);
		}
	}
}
