/*
 * Bubble singleton, reached through i, whose Show enables the bubble renderer and briefly attaches
 * a BerpIn component.
 */
using UnityEngine;
using System.Collections;

public class IntroBubbleUI : MonoBehaviour
{
	public Renderer bubbleRenderer;

	private static IntroBubbleUI s_Instance = null;
	
	public static IntroBubbleUI i
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(IntroBubbleUI)) as IntroBubbleUI;
				if (s_Instance == null)
				{
					Debug.Log("Error: There needs to be exactly one IntroBubbleUI in the scene.");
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

	public void Show()
	{
		bubbleRenderer.enabled = true;
		StartCoroutine(BerpIn());
	}
	
	private IEnumerator BerpIn()
	{
		// BerpIn here names the component type, not this coroutine. The added component lives for
		// one second and is then destroyed.
		BerpIn berp = gameObject.AddComponent(typeof(BerpIn)) as BerpIn;
		yield return new WaitForSeconds(1f);
		Destroy(berp);
	}
}
