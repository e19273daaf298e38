/*
 * Drives an on-screen gas cap counter button, which is found through i as the one instance in the
 * scene. Start hides it at once and then polls CharacterManager.i.GasCaps every 0.8 seconds to
 * refresh the label. Show and Hide switch every child renderer and the collider on or off, and
 * Show also turns on the shimmer and slides the count text in. Touch input is dropped while
 * DeviceManager.i.amazonAppStore is true.
 */
using UnityEngine;
using System.Collections;

public class GasCapsUI : UIButton
{
	public TextMesh countText;
	public Shimmer shimmer;
	
	private static GasCapsUI s_Instance = null;
	
	/// <summary>
	/// Returns the instance recorded by OnEnable, or else searches the scene for one. If none
	/// exists, it logs an error and returns null.
	/// </summary>
	public static GasCapsUI i
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(GasCapsUI)) as GasCapsUI;
				if (s_Instance == null)
				{
					Debug.Log("Error: There needs to be exactly one GasCapsUI in the scene.");
				}
			}

			return s_Instance;
		}
	}
	
	/// <summary>
	/// Clearing the instance makes i search the scene again instead of returning a disabled button.
	/// </summary>
	private void OnDisable()
	{
		s_Instance = null;
	}
	
	private void OnEnable()
	{
		s_Instance = this;
	}

	private Vector3 startupScale;

	private void Start()
	{
		startupScale = transform.localScale;
		
		Hide(true);

		shimmer.enabled = false;
		
		// Format n0 groups thousands and drops decimals, so 12345 shows as 12,345 under an English
		// culture.
		countText.text = CharacterManager.i.GasCaps.ToString("n0");
		
		StartCoroutine(CheckForBoostsHelper());
	}
	
	private IEnumerator CheckForBoostsHelper()
	{
		while (true)
		{
			countText.text = CharacterManager.i.GasCaps.ToString("n0");
			yield return new WaitForSeconds(0.8f);
		}
	}
	
	public override void Show()
	{
		StopCoroutine("BerpIn");
		StopCoroutine("BerpOut");
		
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		foreach (Renderer rend in renderers)
		{
			rend.enabled = true;
		}
		collider.enabled = true;		
		
		shimmer.enabled = true;

		// Each Show adds a new FadeInFromSide, which starts the text 0.5 units to the left and
		// runs for 0.8 seconds.
		FadeInFromSide fadeIn = countText.gameObject.AddComponent<FadeInFromSide>();
		fadeIn.length = 0.8f;
		fadeIn.startOffset = Vector3.right * -0.5f;
		
		base.Show();
	}
	
	public override void Hide(bool immediately = false)
	{
		StopCoroutine("BerpIn");
		StopCoroutine("BerpOut");
		
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		foreach (Renderer rend in renderers)
		{
			rend.enabled = false;
		}
		collider.enabled = false;
	}
	
	public override void InputDown()
	{
		if (DeviceManager.i.amazonAppStore)
		{
			return;
		}
		
		base.InputDown();
	}

	public override void InputUp (bool finished)
	{
		if (DeviceManager.i.amazonAppStore)
		{
			return;
		}
		
		base.InputUp(finished);
	}
	
	private IEnumerator BerpIn()
	{
		float timer = 0;
		float length = 0.5f;
		Vector3 startScale = Vector3.one * 0.01f;
		Vector3 targetScale = startupScale;

		while (timer < length)
		{
			transform.localScale = Vector3x.Berp(startScale, targetScale, timer / length);
			
			timer += Time.deltaTime;
			yield return null;
		}
		
		transform.localScale = targetScale;
	}
	
	private IEnumerator BerpOut()
	{
		float timer = 0;
		float length = 0.5f;
		Vector3 targetScale = Vector3.one * 0.01f;
		Vector3 startScale = startupScale;

		while (timer < length)
		{
			transform.localScale = Vector3.Lerp(startScale, targetScale, timer / length);

			timer += Time.deltaTime;
			yield return null;
		}

		transform.localScale = startScale;

		base.Hide(true);
	}
}
