/*
 * Gives each subclass a static accessor i that finds the scene's single T on first use and caches
 * it; Exists makes the same lookup without logging.
 */
using UnityEngine;

public class SingletonScript<T> : MonoBehaviour where T : MonoBehaviour {
	static T instance;
	
	public static T i {
		get {
			if (instance == null) {
				instance = FindObjectOfType(typeof(T)) as T;
				if (instance == null)
					Debug.Log("Error: There needs to be exactly one " + typeof(T).Name + " in the scene.");
			}
			return instance;
		}
	}
	
	public static bool Exists() {
		if (instance == null)
			instance = FindObjectOfType(typeof(T)) as T;
		return instance != null;
	}
}
