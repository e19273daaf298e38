/*
 * Animated menu label. Show scales it in from near zero, a press grows it to 1.25 times its size,
 * a release snaps it back, and Hide shrinks it away. Every coroutine is started by name so that
 * the string StopCoroutine calls can cancel it. Only x and y are scaled, and z keeps its original
 * value.
 */
using UnityEngine;
using System.Collections;

public class MenuText : MonoBehaviour
{
	public ButtonType buttonType;

	private Vector3 startScale;
	private bool touching;

	private void Awake()
	{
		renderer.enabled = false;
		collider.enabled = false;
		touching = false;
		startScale = transform.localScale;
	}

	public void Show()
	{
		StopCoroutine("ShowHelper");
		StopCoroutine("GrowHelper");
		StopCoroutine("HideHelper");

		touching = false;
		StartCoroutine("ShowHelper");
	}
	
	private IEnumerator ShowHelper()
	{
		float timer = 0;
		float length = 0.5f;

		// Two frames pass before the label appears and the show sound plays.
		yield return null;
		yield return null;
		
		transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
		renderer.enabled = true;
		collider.enabled = true;

		TitleManager.i.showCrumb.Play();
		
		while (timer < length)
		{
			float berp = Mathfx.Berp(0.001f, 1f, timer / length);
			transform.localScale = new Vector3(startScale.x * berp, startScale.y * berp, startScale.z);
			
			timer += Time.deltaTime;
			yield return null;	
		}
	}

	public void InputDown()
	{
		// The touching flag makes repeated downs, or repeated ups, do nothing until the opposite
		// event arrives.
		if (touching)
		{
			return;
		}
		
		StopCoroutine("ShrinkHelper");
		touching = true;

		StartCoroutine("GrowHelper");
	}

	public void InputUp()
	{
		if (!touching)
		{
			return;
		}
		
		StopCoroutine("GrowHelper");
		touching = false;

		StartCoroutine("ShrinkHelper");
	}
	
	private IEnumerator GrowHelper()
	{
		float timer = 0;
		float length = 0.15f;
		
		while (timer < length)
		{
			float berp = Mathfx.Berp(1f, 1.25f, timer / length);
			transform.localScale = new Vector3(startScale.x * berp, startScale.y * berp, startScale.z);
			
			timer += Time.deltaTime;
			yield return null;	
		}
	}
	
	private IEnumerator ShrinkHelper()
	{
		yield return null;
		transform.localScale = startScale;
	}

	public void Hide()
	{
		// Returns when the label is already hidden or hiding, because HideHelper disables the
		// collider on its first step.
		if (!renderer.enabled || !collider.enabled)
		{
			return;
		}
		
		StopAllCoroutines();
		touching = false;
		StartCoroutine("HideHelper");
		transform.localScale = startScale;
	}
	
	private IEnumerator HideHelper()
	{
		float timer = 0;
		float length = 0.4f;
		
		collider.enabled = false;
		
		while (timer < length)
		{
			// The scale falls linearly from full size to 0.001 over 0.4 seconds, so at 0.2 seconds
			// the label is about half size.
			float berp = Mathf.Lerp(1f, 0.001f, timer / length);
			transform.localScale = new Vector3(startScale.x * berp, startScale.y * berp, startScale.z);
			
			timer += Time.deltaTime;
			yield return null;	
		}
		
		renderer.enabled = false;
	}
}
