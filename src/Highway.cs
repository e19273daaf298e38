using UnityEngine;

public class Highway : MonoBehaviour {
	// Where the next segment of highway joins this one.
	public Transform end;
	public Spawner spawner;
	public bool isMain;
	
	// Room beside the outer lanes (the shoulders' centers) up to the rails.
	const float EdgeWidth = 4f;
	
	public void Show() {
		transform.SetVisibility(true);
		// Showing a segment also turns its spawner on.
		spawner.isactive = true;
	}
	
	public void RemoveSigns() {
		foreach (Sign sign in GetComponentsInChildren<Sign>())
			Destroy(sign.gameObject);
	}
	
	public void RemoveColliders() {
		foreach (Collider c in GetComponentsInChildren<Collider>())
			Destroy(c);
	}
	
	// Width of the road from rail to rail.
	public static float Width() {
		HighwayManager manager = SingletonScript<HighwayManager>.i;
		// Lane laneCount + 1 is the shoulder beyond the outer lane. Example: shoulder at 10 gives
		// 2 * (10 + 4) = 28, which assumes the road is symmetric about x = 0.
		return 2f * (Mathf.Abs(manager.LaneNumberToPosition(manager.laneCount + 1)) + EdgeWidth);
	}
}
