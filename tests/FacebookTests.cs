/*
 * Runs the Facebook login through the menu widget, the debug overlay and the level player's share
 * button, and feeds the private completion handlers crafted results. The signed-in user and the
 * friends come from FACEBOOK_USER and FACEBOOK_FRIENDS. Both variables are set in the constructor
 * and cleared in Dispose, with each entry written as id:name and friends separated by commas.
 * Every test gets an EventRecorder registered after the base constructor has reset the host, so it
 * hears only that test's events. Log captures console output, where posts are reported.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Facebook through the scenes and the sign-in stand-in, and the rules they rest on.</summary>
public class FacebookTests : GameTest, IDisposable {
	/// <summary>
	/// The only error text that, in these tests, ends the login.
	/// </summary>
	const string Offline = "The Internet connection appears to be offline.";

	readonly EventRecorder events = new EventRecorder();

	public FacebookTests() {
		Environment.SetEnvironmentVariable("FACEBOOK_USER", "2002:Ann Smith");
		Environment.SetEnvironmentVariable("FACEBOOK_FRIENDS", "3003:Bob Jones,4004:Cat Lee");
		GameManager.Instance.RegisterIGMEventListener(events);
	}

	public void Dispose() {
		Environment.SetEnvironmentVariable("FACEBOOK_USER", null);
		Environment.SetEnvironmentVariable("FACEBOOK_FRIENDS", null);
	}

	static UCFacebook Fb { get { return UCFacebook.Instance; } }

	// Logs in and waits for the id (2 s) and the friends list (5 s) to arrive.
	static void LogIn() {
		Fb.OpenLoginPrompt();
		Host.RunFrames(310);
	}

	// Hands UCFacebook a plugin answer, as the plugin's completion handlers get it.
	static void Answer(string handler, string error, object result) {
		// The handler receives (error, result) as an object array; the method is found by name, so
		// renaming a handler breaks these calls.
		typeof(UCFacebook).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Fb, new[] { error, result });
	}

	// What the game and the stand-ins log while the action runs.
	static string Log(Action action) {
		System.IO.TextWriter was = Console.Out;
		System.IO.StringWriter log = new System.IO.StringWriter();
		Console.SetOut(log);
		// The finally block puts the console back even if the action throws.
		try { action(); } finally { Console.SetOut(was); }
		return log.ToString();
	}

	static Dictionary<string, object> Friend(object uid, object name) {
		Dictionary<string, object> d = new Dictionary<string, object>();
		// A null argument leaves its key out, so a test can send entries that lack a uid or a
		// name.
		if (uid != null) d["uid"] = uid;
		if (name != null) d["name"] = name;
		return d;
	}

	static string Friends() {
		List<string> all = new List<string>();
		for (int i = 0; i < Fb.FriendCount; i++) all.Add(Fb.GetFriend(i).fbId + ":" + Fb.GetFriend(i).name);
		return string.Join(",", all);
	}

	[Fact]
	public void WidgetLogsInThroughThePrivacyPromptOutAndInAgainAndSlidesOnEvents() {
		Load("MainMenu");
		// Two rounds show that logging in again works after a logout. Each round ends logged out,
		// which fires the two FacebookLoggedOut events checked below.
		for (int round = 0; round < 2; round++) {
			Host.Click("Button (Facebook Login)");
			Host.RunFrames(1);
			Assert.Contains("label \"Cancel\"", Screen("Button (Facebook Login)"));
			Host.Click("Button (Agree Policy)");
			Host.RunFrames(2);
			Assert.Contains("label \"[Logged in...]\"", Screen("Label (Facebook Name)"));
			// The name replaces the placeholder only after the id arrives.
			Host.RunFrames(125);
			Assert.Contains("label \"Ann Smith\"", Screen("Label (Facebook Name)"));
			Assert.Contains("windowframe_green", Screen("Sprite (Facebook Box)"));
			Assert.Contains("label \"Log out\"", Screen("Button (Facebook Login)"));
			Host.Click("Button (Facebook Login)");
			Host.RunFrames(1);
			Assert.Contains("label \"[Not logged in]\"", Screen("Label (Facebook Name)"));
			Assert.Contains("windowframe_red", Screen("Sprite (Facebook Box)"));
		}
		Assert.Equal(2, events.Of("FacebookLoggedOut").Length);
		Transform widget = GameObject.Find("FacebookWidget").transform;
		Host.Click("Button (Close Facebook)");
		Host.RunFrames(25);
		// Closing slides the widget to x -440; a LevelWon event brings it back to 0.
		Assert.Equal(-440f, widget.localPosition.x);
		GameManager.Instance.FireEventWithName("LevelWon");
		Host.RunFrames(25);
		Assert.Equal(0f, widget.localPosition.x);
	}

	[Fact]
	public void OverlayShowsIdNameAndFriendsAfterLogInAndLogsOut() {
		Load("MainMenu");
		Host.PressGUIButton("Log in to Facebook");
		Host.RunFrames(310);
		Host.PressGUIButton("Fnds>");
		Host.RunFrames(2);
		Assert.Contains("GUI: Id: 2002\nGUI: Name: Ann Smith\n", Screen("-"));
		Assert.Contains("GUI: Bob Jones\nGUI: Cat Lee\nGUI: Get high scores\n", Screen("-"));
		// The menu has no level to ask the scores of.
		Assert.DoesNotContain("Error", Log(() => { Host.PressGUIButton("Get high scores"); Host.RunFrames(2); }));
		// The menu's test message button posts only while logged in.
		Assert.Contains("posted message", Log(() => { Host.Click("Button (FB Test Message)"); Host.RunFrames(2); }));
		Host.PressGUIButton("Log out");
		Host.RunFrames(2);
		Assert.Contains("GUI: Not logged in.\n", Screen("-"));
		Assert.False(Fb.IsSessionValid());
		Assert.DoesNotContain("posted", Log(() => { Host.Click("Button (FB Test Message)"); Host.RunFrames(2); }));
		// After a long time logged out, the id again comes 2 s after log-in.
		Host.RunFrames(600);
		Host.PressGUIButton("Log in to Facebook");
		Host.RunFrames(60);
		// At 60 frames the id is not there yet; by 130 frames the 2 s delay has passed.
		Assert.Null(Fb.Id);
		Host.RunFrames(70);
		Assert.Equal("2002", Fb.Id);
	}

	[Fact]
	public void ShareIsOffUntilLogInThenAsksPermissionAndPostsTheCaptionedScreenshot() {
		// These preferences pick pack 0, level 0 and the name used in the caption.
		PlayerPrefs.SetInt("play_levelid", 0);
		PlayerPrefs.SetInt("selected_pack", 0);
		PlayerPrefs.SetString("gui_level_name", "First Steps");
		Load("LevelPlayer_Promo");
		Host.RunFrames(60);
		Host.PressKey(KeyCode.P);
		Host.RunFrames(120);
		Assert.Contains("ShareButton: button off", Screen("ShareButton"));
		// Click returns false while the button is off.
		Assert.False(Host.Click("ShareButton"));
		Host.Click("FacebookLoginButton");
		Host.RunFrames(2);
		Assert.Contains("ShareButton: button on", Screen("ShareButton"));
		Assert.False(Fb.HasPublishPermissions());
		// Without publish permission, one click must ask for it and then post, all within four
		// frames.
		string log = Log(() => { Host.Click("ShareButton"); Host.RunFrames(4); });
		Assert.Contains("posted image of ", log);
		Assert.Contains("caption \"" + ScreenshotManager.GenerateCaption() + "\"", log);
		Assert.True(Fb.HasPublishPermissions());
		Assert.True(GameManager.Instance.ActiveLevelPlayer.HasPostedLevelTimeToFacebook);
		Assert.Contains("label \"Shared\"", Screen("ShareButton"));
		Assert.Contains("ShareButton: button off", Screen("ShareButton"));
		// The time pattern accepts either a dot or a comma as the decimal separator.
		Assert.Matches("^I escaped from First Steps in [0-9.,]+ seconds!$", ScreenshotManager.GenerateCaption());
		Assert.NotEmpty(events.Of("PostedScoreToFacebook"));
	}

	[Fact]
	public void FriendsAnswerKeepsOnlyEntriesWithANumericUidAndAName() {
		LogIn();
		Assert.Equal("3003:Bob Jones,4004:Cat Lee", Friends());
		// Only 5005.0 and 100001234567890.0 should survive. The first is a numeric uid with a
		// name; the second is a 15-digit uid that is still printed as a whole number. The string
		// uid, the missing name, the missing uid and the plain string are dropped.
		List<object> data = new List<object> {
			Friend(5005.0, "Dan Roe"), Friend("6006", "Eve Str"), Friend(7007.0, null), Friend(null, "No Id"),
			"not a friend", Friend(100001234567890.0, "Fay Big")
		};
		// Clearing first makes the single expected event come from this answer alone.
		events.Heard.Clear();
		Answer("UpdateFriendsListCompletionHandler", null, new Dictionary<string, object> { { "data", data } });
		Assert.Equal("5005:Dan Roe,100001234567890:Fay Big", Friends());
		Assert.Equal(new[] { "FacebookFriendsListUpdated" }, events.Heard.ConvertAll(e => e.EventType));
		// A bare list, not under "data", empties the friends list, and GetFriend past the end
		// gives null.
		Answer("UpdateFriendsListCompletionHandler", null, data);
		Assert.Equal(0, Fb.FriendCount);
		Assert.Null(Fb.GetFriend(0));
	}

	[Fact]
	public void AnOfflineErrorLogsOutButOtherErrorsKeepTheLogin() {
		LogIn();
		// A timed-out answer keeps both the login and the two friends already loaded.
		Answer("GetIdCompletionHandler", "timed out", null);
		Answer("UpdateFriendsListCompletionHandler", "timed out", null);
		Assert.True(Fb.LoggedIn);
		Assert.Equal(2, Fb.FriendCount);
		Answer("UpdateFriendsListCompletionHandler", Offline, null);
		Assert.False(Fb.LoggedIn);
		Assert.False(Fb.IsSessionValid());
		Assert.Null(Fb.Id);
		Assert.NotEmpty(events.Of("FacebookLoggedOut"));
	}

	[Fact]
	public void NamesAreLookedUpByIdAmongFriendsThenThePlayerAndLateAnswersAfterLogOutAreDropped() {
		LogIn();
		// Friends are searched first, then the player; an unknown id gives null.
		Assert.Equal("Cat Lee", Fb.GetNameFromID("4004"));
		Assert.Equal("Ann Smith", Fb.GetNameFromID("2002"));
		Assert.Null(Fb.GetNameFromID("9999"));
		Fb.Logout();
		Assert.Null(Fb.GetNameFromID("2002"));
		Environment.SetEnvironmentVariable("FACEBOOK_USER", "8008:Gus Hale");
		Environment.SetEnvironmentVariable("FACEBOOK_FRIENDS", "9009:Ida Moss");
		// Logging out 60 frames in, before the 2 s id delay, means the late id and friends answers
		// must be ignored. The old friends list stays and the new user stays unknown.
		Fb.OpenLoginPrompt();
		Host.RunFrames(60);
		Fb.Logout();
		Host.RunFrames(300);
		Assert.Null(Fb.Id);
		Assert.Null(Fb.GetNameFromID("8008"));
		Assert.Equal("3003:Bob Jones,4004:Cat Lee", Friends());
	}
}
