/*
 * Runs the intro scene: it fades in, waits, plays the intro audio and bubble, then fades out and
 * loads the Title scene. Two helper coroutines run alongside this sequence. One loads Title as
 * soon as input is pressed, and the other swings the motorcycle back and forth.
 */
using UnityEngine;
using System.Collections;

public class IntroManager : SingletonScript<IntroManager>
{
	public Transform motorcycleTransform;
	public AudioCrumb introCrumb;

	// Use this for initialization
	IEnumerator Start()
	{
		// Both helpers start before the first yield, so skipping and motorcycle motion already
		// work during the fade-in.
		StartCoroutine(SkipHelper());
		StartCoroutine(MotorcycleHelper());

		yield return FadeManager.i.FadeFromBlack(1.0f);

		yield return new WaitForSeconds(3.0f);

		introCrumb.Play();
		IntroBubbleUI.i.Show();

		yield return new WaitForSeconds(3.0f);

		yield return FadeManager.i.FadeToBlack(1.0f);

		Application.LoadLevel("Title");
	}

	IEnumerator SkipHelper()
	{
		while (true)
		{
			if (Inputx.InputDown())
			{
				Application.LoadLevel("Title");
			}
			yield return null;
		}
	}

	IEnumerator MotorcycleHelper()
	{
		Vector3 startPos = motorcycleTransform.position;
		while (true)
		{
			float timer = 0;
			// The integer overload of Random.Range excludes its maximum, so each leg lasts a whole
			// 2 to 9 seconds.
			float length = Random.Range(2, 10);

			// The start position is captured once, so every cycle moves between the same two
			// points.
			Vector3 endPos = startPos + new Vector3(-15, -5, 0);
			while (timer < length)
			{
				motorcycleTransform.position = Vector3x.Hermite(startPos, endPos, timer / length);
				timer += Time.deltaTime;
				yield return null;
			}

			timer = 0;
			length = Random.Range(2, 10);
			while (timer < length)
			{
				motorcycleTransform.position = Vector3x.Hermite(endPos, startPos, timer / length);
				timer += Time.deltaTime;
				yield return null;
			}
		}
	}
}
