// Stand-in for the ChartBoost plugin (Android): keeps the app it is started for and whether an interstitial is cached, and prints the interstitial it would show.
using UnityEngine;

public static class ChartBoostAndroid
{
	static string appId;
	static bool cached;

	public static void init(string appId, string appSignature)
	{
		ChartBoostAndroid.appId = appId;
	}

	public static void cacheInterstitial(string location)
	{
		cached = true;
	}

	public static void showInterstitial(string location)
	{
		Host.Print("ChartBoost (" + appId + "): interstitial ad" + (cached ? string.Empty : ", loaded first"));
		cached = false;
	}
}
