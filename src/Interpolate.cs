using UnityEngine;
using System.Collections;

public static class Interpolate {
	public delegate float Function(float start, float distance, float elapsedTime, float duration);
	
	/// <summary>
	/// Returns null for any type without a case below.
	/// </summary>
	public static Function Ease(EaseType type) {
		Function f = null;
		switch (type) {
		case EaseType.Linear:
			f = Linear;
			break;
		}
		return f;
	}
	
	public static Vector3 Ease(Function ease, Vector3 start, Vector3 distance, float elapsedTime, float duration) {
		return new Vector3(ease(start.x, distance.x, elapsedTime, duration), ease(start.y, distance.y, elapsedTime, duration), ease(start.z, distance.z, elapsedTime, duration));
	}
	
	static float Linear(float start, float distance, float elapsedTime, float duration) {
		// Clamps so the result stops at start + distance. A duration of 0 gives a non-finite
		// result.
		if (elapsedTime > duration)
			elapsedTime = duration;
		return distance * (elapsedTime / duration) + start;
	}
	
	// Yields the first node, then slices + 1 points for each span between two nodes,
	// ending on the span's end node. When looping it keeps going round forever.
	public static IEnumerator NewCatmullRom(Transform[] nodes, int slices, bool loop) {
		if (nodes.Length < 2)
			yield break;
		
		yield return nodes[0].position;
		int last = nodes.Length - 1;
		// With loop set this never ends, so the caller must stop enumerating.
		for (int current = 0; loop || current < last; current++) {
			if (loop && current > last)
				current = 0;
			// Open ends reuse the end node as its own outside neighbour.
			int previous = current == 0 ? (loop ? last : current) : current - 1;
			int start = current;
			int end = current == last ? (loop ? 0 : current) : current + 1;
			int next = end == last ? (loop ? 0 : end) : end + 1;
			
			int stepCount = slices + 1;
			// Example: slices 3 gives t = 0.25, 0.5, 0.75, 1, so the last point is exactly the end
			// node.
			for (int step = 1; step <= stepCount; step++)
				yield return CatmullRom(nodes[previous].position, nodes[start].position, nodes[end].position, nodes[next].position, (float)step / stepCount);
		}
	}
	
	static Vector3 CatmullRom(Vector3 previous, Vector3 start, Vector3 end, Vector3 next, float t) {
		float t2 = t * t;
		float t3 = t2 * t;
		// At t = 0 only start has weight 1, and at t = 1 only end does, so the curve passes
		// through both.
		return previous * (-0.5f * t3 + t2 - 0.5f * t)
			+ start * (1.5f * t3 - 2.5f * t2 + 1f)
			+ end * (-1.5f * t3 + 2f * t2 + 0.5f * t)
			+ next * (0.5f * t3 - 0.5f * t2);
	}
}
