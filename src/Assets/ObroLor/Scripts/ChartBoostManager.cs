/*
 * Initializes the Chartboost Android plugin at start and caches an interstitial. It shows that
 * interstitial on request and caches the next one in the dismiss handler.
 */
using UnityEngine;

public class ChartBoostManagerx : SingletonScript<ChartBoostManagerx>
{
    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    void Start()
    {
        ChartBoostAndroid.init("YOUR_CHARTBOOST_APP_ID", "YOUR_CHARTBOOST_APP_SIGNATURE");

        ChartBoostAndroid.cacheInterstitial(null);
    }

    public void ShowInterstitial()
    {
        ChartBoostAndroid.showInterstitial(null);
    }

    void didDismissInterstitialEvent(string location)
    {
        ChartBoostAndroid.cacheInterstitial(null);
    }
}
