using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CoreTests : GameTest {
	class Recorder : IGMEventListener {
		public List<string> Heard = new List<string>();
		public bool DeregisterOnHear;
		public void EventFired(GMEvent e) {
			Heard.Add(e.EventType);
			if (DeregisterOnHear) {
				GameManager.DeregisterIGMEventListener(this);
			}
		}
	}

	[Fact]
	public void EventsReachEachListenerOnceAndSurviveADeregisteringListener() {
		Recorder first = new Recorder { DeregisterOnHear = true };
		Recorder second = new Recorder();
		GameManager.Instance.RegisterIGMEventListener(first);
		GameManager.Instance.RegisterIGMEventListener(second);
		GameManager.Instance.RegisterIGMEventListener(second);
		GameManager.Instance.FireEventWithName("A");
		GameManager.Instance.FireEventWithName("B", 1);
		Assert.Equal(new[] { "A" }, first.Heard);
		Assert.Equal(new[] { "A", "B" }, second.Heard);
	}
}
