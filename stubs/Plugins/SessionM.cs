// Stand-in for the SessionM SDK: one instance that keeps its callback and the actions it is told, and prints the activity it would present.
using System.Collections.Generic;
using UnityEngine;

public enum ActivityType
{
	OFFER_PORTAL
}

public enum SessionState
{
	STARTED
}

public interface ISessionM
{
	void SetCallback(ISessionMCallback callback);
	void LogAction(string action);
	void PresentActivity(ActivityType type);
}

public interface ISessionMCallback
{
	void NotifySessionStateChanged(ISessionM sessionM, SessionState state);
	void NotifySessionError(ISessionM sessionM, int code, string description);
	void NotifyActivityPresented(ISessionM sessionM, ActivityType type);
	void NotifyActivityDismissed(ISessionM sessionM, ActivityType type);
	void NotifyActivityUnavailable(ISessionM sessionM, ActivityType type);
	void NotifyActivityAvailable(ISessionM sessionM, ActivityType type);
	void NotifyUserInfoChanged(ISessionM sessionM, IDictionary<string, object> info);
}

public static class SessionM
{
	static readonly ISessionM instance = new SessionMInstance();

	public static ISessionM GetInstance()
	{
		return instance;
	}
}

class SessionMInstance : ISessionM
{
	ISessionMCallback callback;
	Dictionary<string, int> actions = new Dictionary<string, int>();

	public void SetCallback(ISessionMCallback callback)
	{
		this.callback = callback;
	}

	public void LogAction(string action)
	{
		int count;
		actions.TryGetValue(action, out count);
		actions[action] = count + 1;
	}

	// Nothing stays on screen here: the activity is presented and dismissed at once, and the callback is told both.
	public void PresentActivity(ActivityType type)
	{
		Host.Print("SessionM: " + type + " activity");
		if (callback != null)
		{
			callback.NotifyActivityPresented(this, type);
			callback.NotifyActivityDismissed(this, type);
		}
	}
}
