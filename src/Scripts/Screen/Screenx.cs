/*
 * Forwards to Utilityx.SetVisibility for the given root.
 */
using UnityEngine;

public static class Screenx {
	public static void SetVisibility(Transform root, bool visible) {
		Utilityx.SetVisibility(root, visible);
	}
}
