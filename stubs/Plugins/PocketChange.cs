// Stand-in for the PocketChange plugin (Android): keeps what it is started with and prints the reward and the shop it would show.
using UnityEngine;

public static class PocketChangeAndroid
{
	internal static bool initialized;
	internal static string appKey;
	internal static bool testMode;

	public static void Initialize(string appKey, bool testMode)
	{
		initialized = true;
		PocketChangeAndroid.appKey = appKey;
		PocketChangeAndroid.testMode = testMode;
	}
}

public class PocketChangeAndroidControl : MonoBehaviour
{
	static PocketChangeAndroidControl instance;

	// null until PocketChangeAndroid.Initialize; then a live control on its own object, kept across scene loads (made again if destroyed)
	public static PocketChangeAndroidControl GetInstance()
	{
		if (!PocketChangeAndroid.initialized)
			return null;
		if (instance == null)
		{
			GameObject control = new GameObject("PocketChangeAndroidControl");
			DontDestroyOnLoad(control);
			instance = control.AddComponent<PocketChangeAndroidControl>();
		}
		return instance;
	}

	public void DisplayReward()
	{
		Host.Print("PocketChange" + (PocketChangeAndroid.testMode ? " (test mode)" : string.Empty) + ": reward");
	}

	public void OpenShop()
	{
		Host.Print("PocketChange" + (PocketChangeAndroid.testMode ? " (test mode)" : string.Empty) + ": shop");
	}
}
