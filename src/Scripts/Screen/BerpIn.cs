using UnityEngine;

public class BerpIn : MonoBehaviour
{
	public float startScale = 0.01f;
	public float length = 0.5f;
	
	private Vector3 targetScale;
	private float timer;
	
	// callers set the scale to grow to just before they add this
	void Awake()
	{
		targetScale = transform.localScale;
	}
	
	void Start()
	{
		transform.localScale = targetScale * startScale;
	}
	
	void Update()
	{
		timer += Time.deltaTime;
		
		if (timer >= length)
		{
			transform.localScale = targetScale;
			Destroy(this);
		}
		else
		{
			transform.localScale = targetScale * Mathfx.Berp(startScale, 1.0f, timer / length);
		}
	}
}
