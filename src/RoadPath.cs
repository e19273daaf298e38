using UnityEngine;
using System.Collections;

// Class for a path that can help a car drive down a road.
//
// The waypoints that comprise the path are given from
// left to right. The object processes them by sorting
// children alphabetically.
public class RoadPath : MonoBehaviour {
	public int laneNumber;
	private Transform[] path;
	private int subdivisions = 32;

	/// <summary>
	/// Children are sorted by name as plain strings, so "Node10" comes before "Node2"; pad the
	/// numbers in node names to keep them in order.
	/// </summary>
	void Awake () {
		// Save the path nodes in an array.
		var list = new System.Collections.Generic.List<Transform>();
		foreach (Transform node in transform) {
			list.Add(node);
		}
		// Sort the node list by name.
		list.Sort(delegate(Transform x, Transform y) { return x.name.CompareTo(y.name); });
		
		// Save the sorted list to an array.
		path = list.ToArray();
	}
	
	public int NodeCount () {
		return path.Length;
	}
	
	// Get the transform representing the start of a path.
	public Transform PathStart () {
		// PathStart, PathMiddle and PathEnd throw if the object has no child nodes.
		return path[0];
	}

	public Transform PathMiddle () {
		// With an even count this is the later of the two middle nodes; for example, 4 nodes gives
		// index 2.
		return path[path.Length / 2];
	}
	
	// Get an enumerator representing the line most closely fitting the points of the path.
	public IEnumerator PathFromStart () {
		return Interpolate.NewCatmullRom(path, subdivisions, false);
	}
	
	public Transform PathEnd () {
		return path[path.Length - 1];
	}
	
	
	public Vector3 ClosestPointOnPath (Vector3 position) {
		// Find where our position is relative to points on the path.
		// The approach is to use an enumerator to "walk" the length of the path forwards
		// in order to find the smallest distance between our position and the path.

		IEnumerator traversal = PathFromStart();
		Vector3 startPoint = path[0].position;
		Vector3 point = startPoint;
		// If the traversal yields nothing after its first value, the input position is returned
		// unchanged.
		Vector3 closestPoint = position;
		float smallestDistance = Mathf.Infinity;
		
		// The first yielded value is skipped and never compared.
		traversal.MoveNext();
		while (traversal.MoveNext()) {
			// Get closest point on path
			point = (Vector3)traversal.Current;
			float dist = Vector3.Distance(point, position);
			if (dist < smallestDistance) {
				closestPoint = point;
				smallestDistance = dist;
			}
			
			// Check if we finished the path
			if (point == startPoint) {
				break;
			}
		}
		
		return closestPoint;
	}
	
	
	/// <summary>
	/// Returns the traversal with Current on the closest point, so the caller's next MoveNext
	/// continues past it. If no point matches, it stops at the start or at the end of the sequence.
	/// </summary>
	public IEnumerator PathStartingAtPoint (Vector3 position) {
		// Route the path by point
		position = ClosestPointOnPath(position);
		

		IEnumerator traversal = PathFromStart();
		Vector3 startPoint = path[0].position;
		
		traversal.MoveNext();
		while (traversal.MoveNext()) {
			Vector3 point = (Vector3)traversal.Current;
			if (point == startPoint || point == position) {
				break;
			}
		}
		return traversal;
	}
	
	public Vector3 RandomPointOnPath () {
		// The upper bound is exclusive: 4 nodes times 32 subdivisions gives 0 to 127.
		int randSpot = Random.Range(0, path.Length * subdivisions);

		// Walk through path until we get to that point.
		IEnumerator traversal = Interpolate.NewCatmullRom(path, subdivisions, false);
		Vector3 startPoint = path[0].position;
		Vector3 pointA = startPoint;
		Vector3 pointB = startPoint;
		
		traversal.MoveNext();
		int i = 0;
		while (traversal.MoveNext()) {
			// With randSpot 0, both points stay at the start and the result is the first node's
			// position.
			if (i >= randSpot) {
				break;
			}
			pointA = pointB;
			pointB = (Vector3)traversal.Current;
			i++;
		}


		Vector3 direction = pointB - pointA;
		float offset = Random.Range(0f, 1f);

		// Add that much of the length of this point to the original point.
		return Interpolate.Ease(Interpolate.Ease(EaseType.Linear), pointA, direction, offset, 1f);
	}
	
	void OnDrawGizmos () {
		// path is only set in Awake and stays null until then, so nothing is drawn before that.
		if (path != null && path.Length >= 2) {
			// Place a sphere on each waypoint.
			for (int i = 0; i < path.Length; i++) {
				Gizmos.DrawWireSphere (path[i].position, 0.15f);
			}
			
			// Draw the catmullRom line that represents our circular path.
			IEnumerator e = Interpolate.NewCatmullRom(path, subdivisions, false);
			Vector3 startPoint = path[0].position;
			Vector3 pointA = startPoint;
			
			e.MoveNext();
			while (e.MoveNext())
			{
				Vector3 pointB = (Vector3)e.Current;
				Gizmos.DrawLine(pointA, pointB);
				pointA = pointB;
				
				if (pointA == startPoint) {
					break;
				}
			}
		}
	}
}
