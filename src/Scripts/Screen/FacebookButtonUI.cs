/*
 * Gives scene-wide access to a single button and, when shown, grows it from a tiny scale to the
 * scale it had at Start over half a second.
 */
using UnityEngine;
using System.Collections;

public class FacebookButtonUI  : UIButton
{	
	private static FacebookButtonUI s_Instance = null;
	/// <summary>
	/// Falls back to a scene search when no instance is registered, for example while the button is
	/// disabled and OnDisable has cleared the field.
	/// </summary>
	public static FacebookButtonUI i {
		get {
			if (s_Instance == null) {
				s_Instance = FindObjectOfType(typeof(FacebookButtonUI)) as FacebookButtonUI;
				if (s_Instance == null)
					Debug.Log("Error: There needs to be exactly one FacebookButtonUI in the scene.");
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
	
	private Vector3 startScale;
	/// <summary>
	/// Records the scene-set scale as the target size that the scaling coroutines grow towards.
	/// </summary>
	private void Start ()
	{
		renderer.enabled = false;
		startScale = transform.localScale;
	}

	public override void Show()
	{
		// Stopping both by name before restarting keeps two coroutines from writing localScale in
		// the same frame.
		StopCoroutine("BerpIn");
		StopCoroutine("BerpOut");
		
		base.Show();
		
		StartCoroutine("BerpIn");
	}
	
	public override void Hide(bool immediately=true)
	{
		base.Hide(immediately);
	}
	
	IEnumerator BerpIn()
	{
		float timer = 0;
		float length = 0.5f;
		
		while(timer < length)
		{
			// timer/length runs from 0 towards 1, so 0.25 s in gives 0.5 of the way.
			transform.localScale = Vector3x.Berp(Vector3.one * 0.01f, startScale, timer/length);
			
			timer += Time.deltaTime;
			yield return null;
		}
	}
	
	IEnumerator BerpOut()
	{
		float timer = 0;
		float length = 0.5f;
		
		while(timer < length)
		{
			transform.localScale = Vector3.Lerp(startScale, Vector3.one * 0.01f, timer/length);
			
			timer += Time.deltaTime;
			yield return null;
		}
		transform.localScale = startScale;
		base.Hide(true);	// get rid of us for real
	}
}
