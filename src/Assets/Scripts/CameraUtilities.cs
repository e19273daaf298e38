/*
 * Moves and zooms the main camera through coroutines. Static wrappers find the CameraUtilities on
 * Camera.main and start the work there. Each step interpolates by timer / length, and each
 * coroutine finishes by snapping to the end value. Every instance and running helper shares the
 * static panning and zooming flags. StopPan and StopZoom clear those flags, so a running loop
 * exits on its next frame without snapping.
 */
using UnityEngine;
using System.Collections;

public class CameraUtilities : MonoBehaviour {
	public static bool panning = false;
	public static bool zooming = false;
	public Transform cameraTransform;
	public static float defaultFOV = 60;
	
	public static Coroutine PanCamera(Transform start, Transform end, float length, bool updateEnds, Vector3InterpolationFunction iFunc) {
		return Camera.main.GetComponent<CameraUtilities>().Pan(start, end, length, updateEnds, iFunc);
	}
	public static Coroutine PanCamera(Transform start, Transform end, float length, bool updateEnds) {
		return Camera.main.GetComponent<CameraUtilities>().Pan(start, end, length, updateEnds, Vector3InterpolationFunction.Lerp);
	}
	
	public Coroutine Pan(Transform start, Transform end, float length, bool updateEnds, Vector3InterpolationFunction iFunc) {
		return StartCoroutine(PanHelper(start, end, length, updateEnds, iFunc));
	}
	
	public void StopPan() {
		panning = false;
	}
	
	IEnumerator PanHelper(Transform start, Transform end, float length, bool updateEnds, Vector3InterpolationFunction iFunc) {
		float timer = 0;
		panning = true;
		
		// The ends are captured once, unless updateEnds is set; then they are re-read every frame
		// so the pan follows moving transforms.
		Vector3 startPos = start.position;
		Vector3 endPos = end.position;
		Quaternion startRot = start.rotation;
		Quaternion endRot = end.rotation;
		
		while (timer < length) {
			// The timer advances before use, so the first frame already moves. For example, length
			// 2 with 0.5 s frames gives t of 0.25, 0.5, 0.75 and 1. A length of 0 or less skips
			// the loop and snaps straight to the end.
			timer += Time.deltaTime;
			if (!panning) yield break;
			
			if (updateEnds) {
				startPos = start.position;
				endPos = end.position;
				startRot = start.rotation;
				endRot = end.rotation;
			}
			
			if (iFunc == Vector3InterpolationFunction.Lerp) {
				cameraTransform.position = Vector3.Lerp(startPos, endPos, timer / length);
			} else if (iFunc == Vector3InterpolationFunction.Hermite) {
				cameraTransform.position = Vector3x.Hermite(startPos, endPos, timer / length);
			} else if (iFunc == Vector3InterpolationFunction.Berp) {
				cameraTransform.position = Vector3x.Berp(startPos, endPos, timer / length);
			}
			cameraTransform.rotation = Quaternion.Slerp(startRot, endRot, timer / length);
			yield return null;
		}
		
		cameraTransform.position = endPos;
		cameraTransform.rotation = endRot;
		panning = false;
	}
	
	public static Coroutine ZoomCamera(float start, float end, float length, InterpolationFunction iFunc) {
		return Camera.main.GetComponent<CameraUtilities>().Zoom(start, end, length, iFunc);
	}
	
	public static Coroutine ZoomCamera(float start, float end, float length) {
		return Camera.main.GetComponent<CameraUtilities>().Zoom(start, end, length, InterpolationFunction.Lerp);
	}
	
	public Coroutine Zoom(float start, float end, float length, InterpolationFunction iFunc) {
		return StartCoroutine(ZoomHelper(start, end, length, iFunc));
	}
	
	public void StopZoom() {
		zooming = false;
	}
	
	IEnumerator ZoomHelper(float start, float end, float length, InterpolationFunction iFunc) {
		float timer = 0;
		zooming = true;
		
		while (timer < length) {
			timer += Time.deltaTime;
			if (!zooming) yield break;
			
			// Only Lerp changes the field of view here; any other function leaves it unchanged
			// until the final snap to end.
			if (iFunc == InterpolationFunction.Lerp) {
				Camera.main.fieldOfView = Mathf.Lerp(start, end, timer / length);
			}
			yield return null;
		}
		
		Camera.main.fieldOfView = end;
		zooming = false;
	}
}
