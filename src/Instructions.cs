/*
 * Plays a one-shot instruction animation and then destroys its own object. The object glides from
 * the offscreen pose to the center and turns to the left pose. It then sways between the left and
 * right poses, and two seconds into the sway it shrinks to nothing over one second. Each step
 * blends position with Berp and rotation with Slerp between the serialized transforms.
 */
using UnityEngine;
using System.Collections;

public class Instructions : MonoBehaviour
{
	public Transform offscreenTransform;
	public Transform centerTransform;
	public Transform leftRotTransform;
	public Transform rightRotTransform;

	private IEnumerator Start()
	{
		yield return StartCoroutine(ShowHelper());
		yield return StartCoroutine(RotateLeftHelper());
		// This call is not awaited. A full sway would take four seconds (two round trips, one
		// second per leg), but Destroy runs after the two-second wait and one-second fade, so it
		// ends the sway about three seconds in.
		StartCoroutine(RotateHelper());
		
		yield return new WaitForSeconds(2f);
		yield return StartCoroutine(FadeOutHelper());
		
		Destroy(gameObject);
		
		yield return null;
	}

	private IEnumerator ShowHelper()
	{
		float timer = 0;
		float length = 1f;
		
		while (timer < length)
		{
			transform.position = Vector3x.Berp(offscreenTransform.position, centerTransform.position, timer / length);
			transform.rotation = Quaternion.Slerp(offscreenTransform.rotation, centerTransform.rotation, timer / length);
			
			timer += Time.deltaTime;
			yield return null;
		}
	}
	
	private IEnumerator RotateLeftHelper()
	{
		float timer = 0;
		float length = 0.5f;

		while (timer < length)
		{
			transform.position = Vector3x.Berp(centerTransform.position, leftRotTransform.position, timer / length);
			transform.rotation = Quaternion.Slerp(centerTransform.rotation, leftRotTransform.rotation, timer / length);
			
			timer += Time.deltaTime;
			yield return null;
		}
	}
	
	private IEnumerator RotateHelper()
	{
		for(int i = 0; i < 2; i++)
		{
			float timer = 0;
			float length = 1f;

			while (timer < length)
			{
				transform.position = Vector3x.Berp(leftRotTransform.position, rightRotTransform.position, timer / length);
				transform.rotation = Quaternion.Slerp(leftRotTransform.rotation, rightRotTransform.rotation, timer / length);
				
				timer += Time.deltaTime;
				yield return null;
			}
			
			timer = 0;
			
			while (timer < length)
			{
				transform.position = Vector3x.Berp(rightRotTransform.position, leftRotTransform.position, timer / length);
				transform.rotation = Quaternion.Slerp(rightRotTransform.rotation, leftRotTransform.rotation, timer / length);
				
				timer += Time.deltaTime;
				yield return null;
			}
			
		}
		
	}

	private IEnumerator FadeOutHelper()
	{
		float timer = 0;
		float length = 1f;
		
		// The scale is captured once, so the fade always shrinks from the scale it had when the
		// fade began toward zero.
		Vector3 startScale = transform.localScale;
		
		while (timer < length)
		{
			transform.localScale = Vector3.Lerp(startScale, Vector3.zero, timer / length);
			
			timer += Time.deltaTime;
			yield return null;
		}
	}
}
