using UnityEngine;

/// <summary>
/// Input is read only from mouse button 0 and the mouse position.
/// </summary>
public static class Inputx {
	public static bool InputDown() {
		return Input.GetMouseButton(0);
	}
	
	public static bool InputDownStart() {
		return Input.GetMouseButtonDown(0);
	}
	
	public static Vector3 InputPosition() {
		return Input.mousePosition;
	}
}
