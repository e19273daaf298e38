/*
 * Shows a two-minute countdown that exists only in Fugitive games. TimeHelper waits until
 * GameManager reports the game active, then ticks once per second. At zero it asks GameManager for
 * medical scores and ends the game if it is still running, then destroys itself. Show and Hide
 * slide the clock sideways the same way the other HUD widgets do.
 */
using UnityEngine;
using System.Collections;

public class ClockUI : SingletonScript<ClockUI> {
	
	public TextMesh textMesh;
	int timeLeft = 0;
	
	void Start () {
		// Off and done if we're not playing in fugitive mode.
		if (SingletonScript<GameManager>.i.GameType != GameType.Fugitive) {
			Destroy(gameObject);
		}
		
		StartCoroutine(TimeHelper());
	}
	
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
		gameObject.SetActiveRecursively(true);
		StartCoroutine(Animate(2f, 0f));
	}
	
	public void Hide (bool hideImmediately) {
		if (!hideImmediately) {
			StartCoroutine(Animate(0f, 2f));
		}
		else {
			gameObject.SetActiveRecursively(false);
		}
	}
	
	IEnumerator TimeHelper () {
		timeLeft = 120;
		textMesh.text = "2:00";
		
		// Wait for the game to start
		while (!SingletonScript<GameManager>.i.GameActive) {
			yield return null;
		}
		
		// Count down the time every second.
		while (timeLeft != 0) {
			yield return new WaitForSeconds(1f);
			// The clamp keeps the count from going below zero, so the loop's != 0 test is always
			// reached.
			timeLeft = Mathf.Clamp(timeLeft - 1, 0, 1000);
			
			int minutes = 0;
			int seconds = timeLeft;
			
			// Splits the seconds into minutes: 75 becomes 1 and 15, displayed as "1:15".
			while (seconds >= 60) {
				minutes++;
				seconds -= 60;
			}
			
			textMesh.text = minutes.ToString("0") + ":" + seconds.ToString("00");
		}
		
		// Skipped if the game has already ended some other way.
		if (SingletonScript<GameManager>.i.GameActive) {
			SingletonScript<GameManager>.i.GetMedicalScores();
			SingletonScript<GameManager>.i.EndGame();
		}
		Destroy(gameObject);
	}
}
