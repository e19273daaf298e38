/*
 * Starts each child of a parent at an offset from its local position and moves it back there with
 * Vector3x.Berp, one child every delay seconds; each child's component removes itself on arrival.
 */
using UnityEngine;

public class SlideIn : MonoBehaviour
{
	private Vector3 targetPosition;
	private Vector3 offset;
	private float length;
	private float timer;
	
	public static void SlideInChildren(Transform parent, float length, Vector3 offset, float delay)
	{
		float startTime = 0;
		foreach (Transform child in parent)
		{
			// a child still sliding keeps the place it slides to
			SlideIn previous = child.GetComponent<SlideIn>();
			Vector3 targetPosition = previous ? previous.targetPosition : child.localPosition;
			Destroy(previous);
			
			SlideIn slide = child.gameObject.AddComponent<SlideIn>();
			slide.targetPosition = targetPosition;
			slide.offset = offset;
			slide.length = length;
			// A negative timer holds the start back: with delay 0.1 the third child starts at -0.2
			// and arrives 0.2 s after the first.
			slide.timer = -startTime;
			child.localPosition = targetPosition + offset;
			
			startTime += delay;
		}
	}
	
	void Update()
	{
		timer += Time.deltaTime;
		
		if (timer >= length)
		{
			transform.localPosition = targetPosition;
			Destroy(this);
		}
		else
		{
			transform.localPosition = Vector3x.Berp(targetPosition + offset, targetPosition, timer / length);
		}
	}
}
