// Stand-in for Prime31's FacebookManager (Facebook plugin): the plugin's events. As in the plugin, answers arrive
// later on a hidden "prime[31]" object: each answer queued by Later is delivered on that object's next Update. Host.Reset drops queued answers and
// listeners, as a fresh start of the program would.
using System;
using System.Collections.Generic;
using UnityEngine;

public class FacebookManager : MonoBehaviour
{
	public static event Action sessionOpenedEvent;
	// Never raised: sign-in always succeeds here, so a plain delegate that UCFacebook only subscribes to.
	public static Action<string> loginFailedEvent;
	public static event Action reauthorizationSucceededEvent;
	public static event Action<string> reauthorizationFailedEvent;

	static readonly List<Action> pending = new List<Action>();
	static FacebookManager manager;

	static FacebookManager()
	{
		Host.Resetting += () =>
		{
			pending.Clear();
			sessionOpenedEvent = null;
			loginFailedEvent = null;
			reauthorizationSucceededEvent = null;
			reauthorizationFailedEvent = null;
		};
	}

	internal static void Later(Action answer)
	{
		pending.Add(answer);
		if (manager == null)
		{
			GameObject go = new GameObject("prime[31]");
			DontDestroyOnLoad(go);
			manager = go.AddComponent<FacebookManager>();
		}
	}

	internal static void SessionOpened() { if (sessionOpenedEvent != null) sessionOpenedEvent(); }
	internal static void ReauthorizationSucceeded() { if (reauthorizationSucceededEvent != null) reauthorizationSucceededEvent(); }
	internal static void ReauthorizationFailed(string error) { if (reauthorizationFailedEvent != null) reauthorizationFailedEvent(error); }

	void Update()
	{
		Action[] now = pending.ToArray();
		pending.Clear();
		foreach (Action a in now) a();
	}
}
