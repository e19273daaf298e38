using UnityEngine;

public static class Debugx {
	/// <summary>
	/// Messages are printed only in development builds.
	/// </summary>
	public static void DevelopmentLog(object message) {
		if (Debug.isDebugBuild)
			Debug.Log(message);
	}
}
