/*
 * Tracks whether a fullscreen ad is open and whether one is on screen, through event handlers that
 * log failures and reset these flags. ShowFullscreenAd only returns true.
 */
using UnityEngine;

public class FullscreenAdManager : SingletonScript<FullscreenAdManager>
{
    bool open;
    public bool Open
    {
        get { return open; }
    }

    bool showingFullscreenAd;
    public bool ShowingFullscreenAd
    {
        get { return showingFullscreenAd; }
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    public bool ShowFullscreenAd()
    {
        return true;
    }

    /// <summary>
    /// A general ad failure clears only the open flag and leaves the showing flag unchanged.
    /// </summary>
    void adDidFailEvent(string error)
    {
        open = false;
        Debug.Log("adDidFailEvent: " + error);
    }

    void fullScreenAdDidFailEvent(string error)
    {
        open = false;
        showingFullscreenAd = false;
        Debug.Log("fullScreenAdDidFailEvent: " + error);
    }

    void fullScreenAdShownEvent()
    {
        Debug.Log("fullScreenAdShownEvent");
        showingFullscreenAd = true;
    }

    void fullScreenAdDismissedEvent()
    {
        open = false;
        showingFullscreenAd = false;
    }
}
