/*
 * Records each child light's starting local scale in Awake so DoubleSize and OriginalSize can
 * scale from it by matching child index. Start waits one frame and then destroys the object unless
 * the game type is ArcadeMultiplayer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RearLights : MonoBehaviour
{
	private List<Vector3> rearLightStartScale;

	private void Awake()
	{
		rearLightStartScale = new List<Vector3>();
		foreach (Transform light in transform)
		{
			rearLightStartScale.Add(light.localScale);
		}
	}
	
	private IEnumerator Start()
	{
		yield return null;
		if (GameManager.i.GameType != GameType.ArcadeMultiplayer)
		{
			Destroy(gameObject);
		}
	}
	
	public void DoubleSize()
	{
		int index = 0;
		foreach (Transform light in transform)
		{
			light.localScale = 2f * rearLightStartScale[index];
			index++;
		}
	}
	
	public void OriginalSize()
	{
		int index = 0;
		foreach (Transform light in transform)
		{
			light.localScale = rearLightStartScale[index];
			index++;
		}
	}
}
