using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton that hands events to registered listeners and knows the active level player and
/// editor.
/// </summary>
public class GameManager {
	private static GameManager instance;
	private List<IGMEventListener> listeners = new List<IGMEventListener>();

	public static GameManager Instance {
		get {
			if (instance == null) {
				instance = new GameManager();
			}
			return instance;
		}
	}

	public LevelPlayer ActiveLevelPlayer { get; set; }
	public LevelEditor ActiveLevelEditor { get; set; }

	public void RegisterIGMEventListener(IGMEventListener listener) {
		if (!listeners.Contains(listener)) {
			listeners.Add(listener);
		}
	}

	public static void DeregisterIGMEventListener(IGMEventListener listener) {
		if (instance != null) {
			instance.listeners.Remove(listener);
		}
	}

	public void FireEvent(GMEvent e) {
		// A copy, so listeners may register or deregister while handling the event.
		foreach (IGMEventListener listener in listeners.ToArray()) {
			Object obj = listener as Object;
			if (obj is Object && obj == null) {
				// A destroyed behaviour that never deregistered.
				listeners.Remove(listener);
				continue;
			}
			listener.EventFired(e);
		}
	}

	public void FireEventWithName(string name) {
		FireEvent(new GMEvent(name));
	}

	public void FireEventWithName(string name, object arg) {
		FireEvent(new GMEvent(name, arg));
	}

	public void FireEventWithName(string name, object[] args) {
		FireEvent(new GMEvent(name, args));
	}

	public TiledLevel GetCurrentTiledLevel() {
		return ActiveLevelPlayer != null ? ActiveLevelPlayer.TiledLevel : null;
	}
}
