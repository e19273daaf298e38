/*
 * Drifts the title truck sideways without end. Each leg picks a duration of 2 to 8 seconds and a
 * target x from -4.2 to -2, then eases toward it with Mathfx.Hermite.
 */
using UnityEngine;
using System.Collections;

public class TitleTruck : MonoBehaviour {
	public Transform[] wheelTransforms;
	public Renderer[] rearLights;
	public Renderer[] signalLights;

	void Start () {
		StartCoroutine("TruckDriveHelper");
	}
	
	IEnumerator TruckDriveHelper () {
		while (true) {
			float timer = 0f;
			float length = Random.Range(2f, 8f);
			// Each leg starts from wherever the last one stopped, since the final frame may fall
			// short of the target.
			float startOffset = transform.position.x;
			float targetOffset = Random.Range(-4.2f, -2f);
			
			while (timer < length) {
				Vector3 truckPos = transform.position;
				truckPos.x = Mathfx.Hermite(startOffset, targetOffset, timer/length);
				transform.position = truckPos;
				timer += Time.deltaTime;
				yield return null;
			}
		}
	}
}
