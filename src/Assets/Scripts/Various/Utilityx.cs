using UnityEngine;

public static class Utilityx {
	public static void SetVisibility(this Transform root, bool visible) {
		// Passing true includes inactive children. The root's own components are affected as well.
		foreach (Renderer r in root.GetComponentsInChildren<Renderer>(true))
			r.enabled = visible;
	}
	
	public static void SetCollider(this Transform root, bool enabled) {
		foreach (Collider c in root.GetComponentsInChildren<Collider>(true))
			c.enabled = enabled;
	}
	
	public static void SetLayer(Transform root, int layer) {
		root.gameObject.layer = layer;
		foreach (Transform child in root)
			SetLayer(child, layer);
	}
	
	/// <summary>
	/// Depth-first search that checks root first and returns the first match in child order, or
	/// null if nothing matches.
	/// </summary>
	public static Transform FindTransform(Transform root, string name) {
		if (root.name == name)
			return root;
		foreach (Transform child in root) {
			Transform found = FindTransform(child, name);
			if (found != null)
				return found;
		}
		return null;
	}
}
