/*
 * Registers itself as a static instance while enabled, and grows from near-zero scale to its
 * startup scale each time it is shown.
 */
using UnityEngine;
using System.Collections;

public class MuteButtonUI : UIToggleButton
{
	private static MuteButtonUI s_Instance = null;
	
	/// <summary>
	/// Prefers the instance set in OnEnable, then searches the scene; when none is found it only
	/// logs, so callers can get null.
	/// </summary>
	public static MuteButtonUI i
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(MuteButtonUI)) as MuteButtonUI;
				if (s_Instance == null)
				{
					Debug.Log("Error: There needs to be exactly one MuteButtonUI in the scene.");
				}
			}

			return s_Instance;
		}
	}
	
	private void OnDisable()
	{
		s_Instance = null;
	}
	
	private void OnEnable()
	{
		s_Instance = this;
	}
	
	private Vector3 startUpScale;
	
	private void Start()
	{
		// The scale set in the editor, which BerpIn grows to and BerpOut shrinks from.
		startUpScale = transform.localScale;
	}
	
	public override void Show()
	{
		// Stopping by name only affects coroutines started by name, as BerpIn is below; stopping
		// both keeps an earlier animation from fighting the new one.
		StopCoroutine("BerpIn");
		StopCoroutine("BerpOut");

		base.Show();

		StartCoroutine("BerpIn");
	}
	
	public override void Hide(bool immediately = true)
	{
		base.Hide(immediately);
	}
	
	private IEnumerator BerpIn()
	{
		float timer = 0f;
		float length = 0.5f;
		
		Vector3 startScale = Vector3.one * 0.01f;
		
		while (timer < length)
		{
			transform.localScale = Vector3x.Berp(startScale, startUpScale, timer / length);
			
			timer += Time.deltaTime;
			yield return null;
		}
		transform.localScale = startUpScale;
	}
	
	private IEnumerator BerpOut()
	{
		float timer = 0;
		float length = 0.5f;

		Vector3 targetScale = Vector3.one * 0.01f;
		
		while (timer < length)
		{
			transform.localScale = Vector3.Lerp(startUpScale, targetScale, timer / length);

			timer += Time.deltaTime;
			yield return null;
		}
		
		// Restores full scale before hiding, so the button has its normal size when shown again.
		transform.localScale = startUpScale;
		
		Hide(true);
	}
}
