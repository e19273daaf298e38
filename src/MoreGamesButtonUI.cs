/*
 * Singleton button, reached through i, that pops in and out by scale. Show and Hide cancel any
 * running animation and start BerpIn or BerpOut by name, because the string StopCoroutine calls
 * can only stop coroutines started that way. BerpIn calls base.Show before growing the button.
 * BerpOut shrinks it linearly, restores the full scale and only then calls base.Hide.
 */
using UnityEngine;
using System.Collections;

public class MoreGamesButtonUI : UIButton
{
	private static MoreGamesButtonUI s_Instance = null;
	
	public static MoreGamesButtonUI i
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(MoreGamesButtonUI)) as MoreGamesButtonUI;
				if (s_Instance == null)
				{
					Debug.Log("Error: There needs to be exactly one MoreGamesButtonUI in the scene.");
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
	
	private Vector3 startScale;

	private void Start()
	{
		// The button starts invisible. The recorded scale is the size BerpIn grows to and the
		// value BerpOut restores.
		renderer.enabled = false;
		startScale = transform.localScale;
	}
	
	public override void Show()
	{
		StopCoroutine("BerpIn");
		StopCoroutine("BerpOut");

		StartCoroutine("BerpIn");
	}

	public override void Hide(bool immediately = true)
	{
		StopCoroutine("BerpIn");
		StopCoroutine("BerpOut");
		
		StartCoroutine("BerpOut");
	}
	
	private IEnumerator BerpIn()
	{
		float timer = 0;
		float length = 0.5f;
		
		base.Show();
		
		while (timer < length)
		{
			transform.localScale = Vector3x.Berp(Vector3.one * 0.01f, startScale, timer / length);
			
			timer += Time.deltaTime;
			yield return null;
		}
	}
	
	private IEnumerator BerpOut()
	{
		float timer = 0;
		float length = 0.5f;

		while (timer < length)
		{
			transform.localScale = Vector3.Lerp(startScale, Vector3.one * 0.01f, timer / length);
			
			timer += Time.deltaTime;
			yield return null;
		}

		transform.localScale = startScale;
		
		base.Hide(true);
	}
}
