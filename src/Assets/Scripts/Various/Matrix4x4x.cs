using UnityEngine;

public static class Matrix4x4x {
	public static Matrix4x4 Translate(Vector3 offset) {
		return Matrix4x4.TRS(offset, Quaternion.identity, Vector3.one);
	}
	
	public static Matrix4x4 ScaleAtOrigin(Vector3 origin, Vector3 scale) {
		// The rightmost matrix applies first: move origin to zero, scale, move back, so origin
		// stays fixed.
		return Translate(origin) * Matrix4x4.Scale(scale) * Translate(-origin);
	}
}
