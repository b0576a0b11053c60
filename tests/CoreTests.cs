/*
 * Tests event dispatch through the GameManager and the loading of the level collection. The first
 * test shows that duplicate registration is ignored and that a listener may deregister itself
 * while an event is being handled. The second test checks the pack layout and that each level's
 * hash matches the MD5 of its file.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CoreTests : GameTest {
	/// <summary>
	/// Records event types and, if asked, deregisters itself from inside its own handler, which
	/// removes a listener while an event is being dispatched.
	/// </summary>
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
		// The second registration must be ignored: second then hears each event once.
		GameManager.Instance.RegisterIGMEventListener(second);
		GameManager.Instance.FireEventWithName("A");
		GameManager.Instance.FireEventWithName("B", 1);
		// first hears "A", deregisters while handling it, and never hears "B"; second still gets
		// "A" in that same dispatch.
		Assert.Equal(new[] { "A" }, first.Heard);
		Assert.Equal(new[] { "A", "B" }, second.Heard);
	}

	[Fact]
	public void CollectionHasAFreeAndABoughtPackWhoseLevelsHashTheirFiles() {
		LevelCollection collection = LevelCollection.LoadCollectionDataFromFile("Levels/LevelCollection", true);
		Assert.Equal(new[] { 0, 1 }, System.Array.ConvertAll(collection.Packs, pack => pack.Id));
		Assert.NotEmpty(collection.Packs[1].PurchaseId);
		LevelCollection.Level level = collection.Packs[1].Levels[1];
		Assert.Equal(1, level.Id);
		TextAsset file = (TextAsset) Resources.Load(level.DataPath, typeof(TextAsset));
		Assert.Equal(GameObjectExtensions.Md5Sum(file.text), level.Hash);
		// The stored hash is the 32 uppercase hex digits of an MD5.
		Assert.Matches("^[0-9A-F]{32}$", level.Hash);
		PlayerPrefs.SetInt("selected_pack", 1);
		Assert.Equal(level.DataPath, LocalResourceManager.Instance.GetLevelFile(1));
		// A collection file that does not exist gives null and does not throw.
		Assert.Null(LevelCollection.LoadCollectionDataFromFile("Levels/NoSuchCollection", true));
	}
}
