/*
 * Single-instance button that scales in with an eased animation when shown and shrinks over half a
 * second before really hiding, using its scale from Awake as full size.
 */
using UnityEngine;
using System.Collections;

public class FullscreenButtonUI  : UIButton
{	
	private static FullscreenButtonUI s_Instance = null;
	public static FullscreenButtonUI i {
		get {
			if (s_Instance == null) {
				s_Instance = FindObjectOfType(typeof(FullscreenButtonUI)) as FullscreenButtonUI;
				if (s_Instance == null)
					Debug.Log("Error: There needs to be exactly one FullscreenButtonUI in the scene.");
			}
			return s_Instance;
		}
	}
	
	
	private void OnDisable ()
	{
		s_Instance = null;
	}
	
	private void OnEnable ()
	{
		s_Instance = this;
	}
	
	private Vector3 startUpScale;
	
	private void Awake ()
	{
		// Full size for BerpIn, restored after BerpOut so the object is not left shrunk.
		startUpScale = transform.localScale;
	}

	public override void Show()
	{
		// Both coroutines are stopped by name first so the grow and shrink animations never run
		// together.
		StopCoroutine("BerpIn");
		StopCoroutine("BerpOut");
		
		base.Show();
		
		StartCoroutine("BerpIn");
	}
	
	public override void Hide(bool immediately=true)
	{
		StopCoroutine("BerpIn");
		StopCoroutine("BerpOut");
		
		// The immediately flag is ignored: the button always animates out, and base.Hide(true)
		// runs at the end of BerpOut.
		StartCoroutine("BerpOut");
	}
	
	public override void InputDown()
	{
		base.InputDown();
	}
	
	public override void InputUp(bool finished)
	{
		base.InputUp(finished);
	}
	
	IEnumerator BerpIn()
	{
		float timer = 0;
		float length = 0.5f;
		
		Vector3 startScale = Vector3.one * 0.01f;
		Vector3 targetScale = startUpScale;
		
		while(timer < length)
		{
			// timer/length climbs from 0 toward 1, but the last frame can stop short of 1, so the
			// scale is snapped to the target after the loop.
			transform.localScale = Vector3x.Berp(startScale, targetScale, timer/length);
			
			timer += Time.deltaTime;
			yield return null;
		}
		transform.localScale = targetScale;
	}
	
	IEnumerator BerpOut()
	{
		float timer = 0;
		float length = 0.5f;
		
		Vector3 targetScale = Vector3.one * 0.01f;
		Vector3 startScale = transform.localScale;
		
		while(timer < length)
		{
			transform.localScale = Vector3.Lerp(startScale, targetScale, timer/length);
			
			timer += Time.deltaTime;
			yield return null;
		}
		transform.localScale = startUpScale;
		base.Hide(true);	// get rid of us for real
	}
}
