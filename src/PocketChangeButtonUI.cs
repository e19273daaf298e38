/*
 * Singleton button, reached through i, whose child renderers start switched off. Show re-enables
 * input and grows the button from 0.01 to its Start scale over half a second. Hide passes true to
 * the base hide and then switches every child renderer off. PocketChangeButtonPressed opens a shop
 * through PocketChangeAndroidControl when GetInstance yields one.
 */
using UnityEngine;
using System.Collections;

public class PocketChangeButtonUI : UIButton
{
	private static PocketChangeButtonUI s_Instance = null;
	
	public static PocketChangeButtonUI i
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(PocketChangeButtonUI)) as PocketChangeButtonUI;
				if (s_Instance == null)
				{
					Debug.Log("Error: There needs to be exactly one PocketChangeButtonUI in the scene.");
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
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		foreach (Renderer rend in renderers)
		{
			rend.enabled = false;
		}
		startUpScale = transform.localScale;
	}
	
	private void PocketChangeButtonPressed()
	{
		if (PocketChangeAndroidControl.GetInstance())
		{
			PocketChangeAndroidControl.GetInstance().OpenShop();
		}
	}
	
	public override void Show()
	{
		SetAcceptsInput(true);
		StopCoroutine("BerpIn");
		StopCoroutine("BerpOut");

		base.Show();

		// BerpIn is started by name so that the string StopCoroutine calls above can cancel one
		// that is already running.
		StartCoroutine("BerpIn");
	}
	
	public override void Hide(bool immediately)
	{
		base.Hide(true);
		
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		foreach (Renderer rend in renderers)
		{
			rend.enabled = false;
		}
	}

	public override void InputDown()
	{
		base.InputDown();
	}

	public override void InputUp(bool finished)
	{		
		base.InputUp(finished);
	}

	public override void SetAcceptsInput(bool accept)
	{
		base.SetAcceptsInput(accept);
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

		// The scale snaps to the exact start scale because the loop ends with timer divided by
		// length just short of 1.
		transform.localScale = startUpScale;
	}
}
