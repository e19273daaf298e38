/*
 * Bubble singleton whose Show enables its renderer and adds a temporary BerpIn component, and
 * which is moved down and shrunk in Fugitive games.
 */
using UnityEngine;
using System.Collections;

public class MansBubbleUI : SingletonScript<MansBubbleUI>
{
	public Renderer bubbleRenderer;

	private Vector3 startPos;
	
	private void Awake()
	{
		startPos = transform.position;
	}

	public void Show()
	{
		bubbleRenderer.enabled = true;

		if (GameManager.i.GameType == GameType.Fugitive)
		{
			// The offset is taken from the position saved in Awake, so repeated Show calls don't
			// drift further down.
			transform.position = startPos + Vector3.up * -0.5f;
			bubbleRenderer.transform.localScale = Vector3.one * 0.8f;
		}
		
		StartCoroutine(BerpIn());
	}
	
	private IEnumerator BerpIn()
	{
		BerpIn berp = gameObject.AddComponent(typeof(BerpIn)) as BerpIn;
		yield return new WaitForSeconds(1f);
		Destroy(berp);
	}
}
