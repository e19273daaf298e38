/*
 * Marks a single pass as counted until Reset clears it.
 */
using UnityEngine;

public class Scorable : MonoBehaviour {
	bool scored = false;
	
	public bool Scored {
		get { return scored; }
	}
	
	public void Score () {
		scored = true;
	}
	
	public void Reset () {
		scored = false;
	}
}
