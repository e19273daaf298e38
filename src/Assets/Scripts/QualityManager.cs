/*
 * Logs the active quality level index once, when the object wakes.
 */
using UnityEngine;

public class QualityManager : MonoBehaviour {
	void Awake() {
		Debug.Log("Using quality level: " + QualitySettings.GetQualityLevel());
	}
}
