/*
 * Yaws a camera while the pointer is held and dragged, and RotatingCamera reports whether a drag
 * is in progress. Stop ends HandleInput only if HandleInput was started by name.
 */
using UnityEngine;
using System.Collections;

public class CameraOrbit : MonoBehaviour {
	
	public Transform cameraTransform;
	
	Vector3 rotationAngles;
	bool rotatingCamera = false;
	public bool RotatingCamera {
		get {return rotatingCamera;}
	}
	
	public void Stop() {
		StopCoroutine("HandleInput");
	}
	
	IEnumerator HandleInput () {
		while (true) {
			if (!Inputx.InputDown()) {
				yield return null;
			}
			
			rotatingCamera = true;
			if (Inputx.InputDownStart()) {
				// The angles are taken from the camera when a press begins, so a drag continues
				// from the camera's current orientation.
				rotationAngles = cameraTransform.eulerAngles;
			}
			
			Vector2 lastPos = Inputx.InputPosition();
			while (Inputx.InputDown()) {
				Vector2 currentPos = Inputx.InputPosition();
				Vector2 offset = currentPos - lastPos;
				
				// Each unit of horizontal drag adds 60 × deltaTime degrees of yaw; for example, 10
				// units at 0.02 s gives 12 degrees.
				rotationAngles.y += offset.x * 60 * Time.deltaTime;
				cameraTransform.eulerAngles = rotationAngles;
				lastPos = Inputx.InputPosition();
				
				yield return null;
			}
			
			rotatingCamera = false;
			while (Inputx.InputDown()) {
				yield return null;
			}
			
			yield return null;
		}
	}
}
