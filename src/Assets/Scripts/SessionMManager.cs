/*
 * Connects the game to the SessionM SDK. It registers itself as the SDK callback while enabled,
 * logs named actions and opens the offer portal. Audio is muted while a SessionM activity is
 * presented and restored to full volume when the activity is dismissed or unavailable, or when an
 * error is reported. The optional SessionMButtonUI is updated when the session state or the user
 * info changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class SessionMManager : SingletonScript<SessionMManager>, ISessionMCallback
{
	float audioVolume;

    private ISessionM sessionM;
    private bool shouldLog = true;

    private void OnEnable()
    {
        sessionM = SessionM.GetInstance();
        sessionM.SetCallback(this);
    }

    private void OnDisable()
    {
        if (sessionM == null)
        {
            return;
        }

        SessionM.GetInstance().SetCallback(null);
        sessionM = null;
    }

    private void Start()
    {
        // Requires DeviceManager.i, which DeviceManager sets in its Awake, to be non-null by this
        // point.
        shouldLog = !DeviceManager.i.IsiPad();

        LogAction("dailyTapIn");
    }
    
    public void PortalButtonPressed()
    {
        sessionM.PresentActivity(ActivityType.OFFER_PORTAL);
    }

    public void NotifySessionStateChanged(ISessionM sessionM, SessionState state)
    {
		bool shouldAccept = (state == SessionState.STARTED);

        // The button may be absent from the scene, so the code searches for it before using its
        // static accessor.
        if (FindObjectOfType(typeof(SessionMButtonUI)) != null)
            SessionMButtonUI.i.SetAcceptsInput(shouldAccept);
    }

    public void NotifySessionError(ISessionM sessionM, int code, string description)
    {
        UnityEngine.AudioListener.volume = 1;
    }

    public void NotifyActivityPresented(ISessionM sessionM, ActivityType type)
    {
        UnityEngine.AudioListener.volume = 0; 
    }

    public void NotifyActivityDismissed(ISessionM sessionM, ActivityType type)
    {
        UnityEngine.AudioListener.volume = 1;

		if (FindObjectOfType(typeof(SessionMButtonUI)) != null)
			SessionMButtonUI.i.SetUnclaimedAchievementCount();
    }

    public void NotifyActivityUnavailable(ISessionM sessionM, ActivityType type)
    {
        UnityEngine.AudioListener.volume = 1;
    }

    public void NotifyActivityAvailable(ISessionM sessionM, ActivityType type)
    {
    }

    public void NotifyUserInfoChanged(ISessionM sessionM, IDictionary<string, object> info)
    {
		if (FindObjectOfType(typeof(SessionMButtonUI)) != null)
			SessionMButtonUI.i.SetUnclaimedAchievementCount();
    }

    public void ShowAnyBanners()
    {
    }

    public void LogAction(string name)
    {
        if(!shouldLog)
        {
            return;
        }

        // Re-acquires and re-registers the SDK instance when an action is logged after OnDisable
        // has cleared it.
        if (sessionM == null)
        {
            sessionM = SessionM.GetInstance();
            sessionM.SetCallback(this);
        }

        if (sessionM != null)
        {
			Debugx.DevelopmentLog("SessionM Achievement: "+name);
            sessionM.LogAction(name);
        }
        else
        {
            UnityEngine.Debug.Log("Logging SessionM action without an instance! " + name);
        }
    }
}
