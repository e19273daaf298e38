/*
 * Grows and shrinks its object forever by a cosine: factor 1 at timer 0, maxScale (1.1) at half of
 * length, 1 again at length.
 */
using UnityEngine;

public class Pulse : MonoBehaviour
{
	public float maxScale = 1.1f;
	public float length = 1.0f;
	
	private Vector3 startScale;
	private bool pulsing;
	private float timer;
	
	void Start()
	{
		startScale = transform.localScale;
		pulsing = true;
	}
	
	void Update()
	{
		timer += Time.deltaTime;
		transform.localScale = startScale * Mathf.Lerp(1.0f, maxScale, (1.0f - Mathf.Cos(timer / length * 2.0f * Mathf.PI)) * 0.5f);
	}
	
	// also called when the pulse is destroyed
	void OnDisable()
	{
		// False until Start has stored the scale, so a disable before Start leaves the scale
		// alone.
		if (pulsing)
		{
			transform.localScale = startScale;
		}
	}
}
