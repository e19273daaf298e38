/*
 * Stores a parent Transform and an offset that defaults to one unit back along z.
 */
using UnityEngine;

public class TitleTrail : MonoBehaviour {
	public Transform parent = null;
	public Vector3 targetOffset = new Vector3(0.0f, 0.0f, -1.0f);
}
