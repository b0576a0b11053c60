/*
 * OnlineServer starts a separate web-services process once per test class, on a free loopback
 * port. It copies two level files for it to serve, waits for it to answer ping, and puts its
 * address in WEB_SERVICES_URL. OnlineTests uses it for uploaded best times, the competition form,
 * the recorded path and its ghost replay, level downloads, the ping checker, and the Downloader's
 * error and cache paths. Because tests switch WEB_SERVICES_URL to the unused NoServer address,
 * each test's constructor sets the real address again.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

/// <summary>The web-services stand-in on a free loopback port for the class, with two levels to download.</summary>
public class OnlineServer : IDisposable {
	public readonly string Url;
	readonly Process process;
	readonly string levels = Path.Combine(Path.GetTempPath(), "online-levels-" + Environment.ProcessId);

	public OnlineServer() {
		// Port 0 makes the system pick a free port; the listener is stopped so the server can take
		// it.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint) free.LocalEndpoint).Port;
		free.Stop();
		Url = "http://127.0.0.1:" + port;
		Directory.CreateDirectory(levels);
		string pack = Path.Combine(AppContext.BaseDirectory, "Resources", "Levels", "Pack0");
		// The server serves levels as <id>.level, so levels 0 and 1 of pack 0 become 0.level and
		// 1.level.
		File.Copy(Path.Combine(pack, "Level0.xml"), Path.Combine(levels, "0.level"), true);
		File.Copy(Path.Combine(pack, "Level1.xml"), Path.Combine(levels, "1.level"), true);
		// The build configuration is the name of the directory above the framework folder, e.g.
		// "Debug" for bin/Debug/net10.0.
		string base_ = AppContext.BaseDirectory, config = new DirectoryInfo(base_).Parent.Name;
		string dll = Path.GetFullPath(Path.Combine(base_, "../../../../stubs/Server/bin", config, "net10.0/Server.dll"));
		ProcessStartInfo start = new ProcessStartInfo("dotnet") { UseShellExecute = false };
		// Level 0's hash is passed as the competition level.
		foreach (string a in new[] { dll, "--port", "" + port, "--competition", OnlineTests.Hash(0), "--levels", levels }) {
			start.ArgumentList.Add(a);
		}
		start.Environment["Logging__LogLevel__Default"] = "Warning";
		process = Process.Start(start);
		Environment.SetEnvironmentVariable("WEB_SERVICES_URL", Url);
		// Up to 150 tries, 100 ms apart, give the server about 15 s to start answering.
		for (int i = 0; i < 150 && new WWW(Url + "/ping.php").error != null; i++) {
			System.Threading.Thread.Sleep(100);
		}
	}

	public void Dispose() {
		Environment.SetEnvironmentVariable("WEB_SERVICES_URL", null);
		// Waiting for the exit before deleting the directory frees the served files.
		process.Kill();
		process.WaitForExit();
		Directory.Delete(levels, true);
	}
}

public class OnlineTests : GameTest, IClassFixture<OnlineServer>, IDisposable {
	// The entry LevelPathPlayer replays (fixed in it), and an address with no server behind it.
	const string GhostEmail = "tester@games.example", GhostLevel = "F7C898DE3F034B59A6BAAD7CA712BCBE";
	const string NoServer = "http://127.0.0.1:9";
	readonly EventRecorder events = new EventRecorder();

	public OnlineTests(OnlineServer server) {
		// Set again for each test because tests change it to NoServer.
		Environment.SetEnvironmentVariable("WEB_SERVICES_URL", server.Url);
	}

	public void Dispose() {
		Environment.SetEnvironmentVariable("FACEBOOK_FRIENDS", null);
	}

	public static string Hash(int level) {
		// Same MD5 of the file text that the game uses as a level hash.
		return GameObjectExtensions.Md5Sum(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources/Levels/Pack0/Level" + level + ".xml")));
	}

	void Listen() {
		GameManager.Instance.RegisterIGMEventListener(events);
	}

	int Count(string type) {
		return events.Of(type).Length;
	}

	static void Play(int level, bool fromServer = false) {
		PlayerPrefs.SetInt("play_levelid", level);
		// "web" makes the player fetch the level from the server instead of the local resources.
		PlayerPrefs.SetString("play_leveltype", fromServer ? "web" : "local");
		Load("LevelPlayer_Promo");
		Host.RunFrames(60);
	}

	// Walks a little, then wins with the debug key P; the win panel is up after it.
	static void WalkAndWin() {
		// 20 frames of walking give the path recorder movement before the win.
		Host.SetAxis("Horizontal", 1);
		Host.RunFrames(20);
		Host.SetAxis("Horizontal", 0);
		Host.PressKey(KeyCode.P);
		Host.RunFrames(120);
	}

	[Fact]
	public void FriendsBestTimesShowOnTheWinPanelAfterTheUpload() {
		Environment.SetEnvironmentVariable("FACEBOOK_FRIENDS", "2002:Alice,2003:Bob");
		UCFacebook.Instance.OpenLoginPrompt();
		Host.RunFrames(330);
		// Bob's 99 is on the server before the win, so the win panel lists him in green with the
		// player in yellow.
		LevelTimeUploader.UploadHighScore(Hash(0), "2003", 99f);
		Host.RunFrames(2);
		Play(0);
		WalkAndWin();
		string names = Screen("Name");
		Assert.Contains("Name0: label \"Player\"", names);
		Assert.Contains("Name1: label \"Bob\"", names);
		Assert.Contains("Time1: label \"99\"", Screen("Time1"));
		Assert.Equal(Color.yellow, GameObject.Find("Name0").GetComponent<UILabel>().color);
		Assert.Equal(Color.green, GameObject.Find("Name1").GetComponent<UILabel>().color);
	}

	[Fact]
	public void CompetitionEntryNeedsTheAcceptBoxAndIsAcknowledged() {
		PlayerPrefs.SetString("comp_name", "Anna");
		PlayerPrefs.SetString("comp_email", "anna@mail.example");
		Play(0);
		WalkAndWin();
		// Enter is refused until the accept box is ticked.
		Assert.True(Host.Click("CompetitionButton"));
		Host.RunFrames(60);
		Assert.False(Host.Click("CompetitionEnterButton"));
		Host.Click("AcceptBox");
		Assert.True(Host.Click("CompetitionEnterButton"));
		Host.RunFrames(2);
		Assert.Contains("Entry submitted successfully!", Screen("CompSuccess"));
		// 120 frames after the success message, the competition menu is gone and the win menu is
		// back.
		Host.RunFrames(120);
		Assert.DoesNotContain("CompetitionMenu", Screen("Comp"));
		Assert.Contains("WinMenuButton", Screen("WinMenu"));
	}

	[Fact]
	public void CompetitionFormTellsAServerErrorFromNoServer() {
		// Acceptance is saved, so Enter works at once; with no name set, the running server's
		// answer is shown as a server error.
		PlayerPrefs.SetInt("comp_accepted", 1);
		PlayerPrefs.SetString("comp_email", "anna@mail.example");
		Play(0);
		WalkAndWin();
		Host.Click("CompetitionButton");
		Host.RunFrames(60);
		Host.Click("CompetitionEnterButton");
		Host.RunFrames(2);
		Assert.Contains("error with the server", Screen("CompError"));
		// With nothing listening, the message changes to the connection one, and Restart clears
		// the error label.
		Environment.SetEnvironmentVariable("WEB_SERVICES_URL", NoServer);
		Assert.True(Host.Click("CompetitionEnterButton"));
		Host.RunFrames(2);
		Assert.Contains("trouble contacting the server", Screen("CompError"));
		Host.Click("CompetitionRestartButton");
		Host.RunFrames(2);
		Assert.Contains("CompError: label \"\"", Screen("CompError"));
	}

	[Fact]
	public void RecordedPathSentAsAnEntryIsReplayedByTheGhost() {
		Play(0);
		WalkAndWin();
		byte[] blob = GameManager.Instance.ActiveLevelPlayer.ActivePlayerCharacter.GetComponent<LevelPathRecorder>().GetByteArray();
		// The last 8 bytes hold the final x and z as two floats, read back below.
		Assert.True(blob.Length >= 24);
		WWWForm form = new WWWForm();
		// The entry uses the email and level that the ghost player looks up.
		foreach (string[] f in new[] { new[] { "form_name", "Tester" }, new[] { "form_email", GhostEmail }, new[] { "form_levelid", GhostLevel },
			new[] { "form_leveltime", "1" }, new[] { "form_salt", "1" }, new[] { "form_hashed", "x" } }) {
			form.AddField(f[0], f[1]);
		}
		form.AddBinaryData("form_levelpathblob", blob);
		Assert.Equal("success", new WWW("http://games.example/send_comp_entry.php", form).text);
		Play(0);
		// After 200 frames the ghost stands on the recorded final position.
		Host.RunFrames(200);
		Vector3 ghost = GameObject.Find("PathGhost").transform.position;
		Assert.Equal(BitConverter.ToSingle(blob, blob.Length - 8), ghost.x);
		Assert.Equal(BitConverter.ToSingle(blob, blob.Length - 4), ghost.z);
		// A ghost whose path arrives during play leaves the level's clock running.
		float clock = GameManager.Instance.ActiveLevelPlayer.Timer.Time;
		new GameObject("LateGhost").AddComponent<LevelPathPlayer>();
		Host.RunFrames(2);
		Assert.True(GameManager.Instance.ActiveLevelPlayer.Timer.Time > clock);
	}

	[Fact]
	public void LevelComesFromTheServerByAddressAndTheBackEndAnswersPing() {
		Play(1, true);
		// The downloaded level's hash is the served file's hash, and its tiles exist.
		Assert.Equal(Hash(1), GameManager.Instance.GetCurrentTiledLevel().LevelHash);
		Assert.NotEqual("", Screen("Tile_0_0"));
		Load("MainMenu");
		Host.RunFrames(1);
		// Passed gives 1 once the menu's ping has succeeded.
		Assert.Equal(1, ((WWWTester) UnityEngine.Object.FindObjectOfType(typeof(WWWTester))).Passed());
	}

	[Fact]
	public void PingWithoutAServerFailsAfterTenSeconds() {
		Environment.SetEnvironmentVariable("WEB_SERVICES_URL", NoServer);
		Load("MainMenu");
		WWWTester ping = (WWWTester) UnityEngine.Object.FindObjectOfType(typeof(WWWTester));
		// Still pending (0) at 540 frames, failed (-1) by 630, around the 10 s mark at 60 frames
		// per second.
		Host.RunFrames(540);
		Assert.Equal(0, ping.Passed());
		Host.RunFrames(90);
		Assert.Equal(-1, ping.Passed());
	}

	[Fact]
	public void FailedDownloadEndsInErrorOnce() {
		Listen();
		Downloader missing = new GameObject("Missing").AddComponent<Downloader>();
		// No 7.level was copied, so the download fails: one error event, with the downloader as
		// its first argument.
		missing.StartDownload("http://games.example/webassets/levels/7.level");
		Host.RunFrames(3);
		Assert.Equal(DownloadState.Error, missing.State);
		Assert.Equal(1, Count("xmlDownloadError"));
		Assert.Same(missing, events.Heard[0].EventArgs[0]);
	}

	[Fact]
	public void DownloadedBundleIsCachedByAddress() {
		Listen();
		// The server routes by path, so the query only marks the address as a bundle's.
		string url = "http://games.example/webassets/levels/0.level?asset=.unity3d.PC";
		Downloader first = new GameObject("First").AddComponent<Downloader>();
		Downloader twin = new GameObject("Twin").AddComponent<Downloader>();
		first.StartDownload(url);
		twin.StartDownload(url);
		Host.RunFrames(2);
		Assert.Equal(DownloadState.Completed, first.State);
		Assert.Equal(DownloadState.Completed, twin.State);
		// With nothing listening, the third downloader can only complete from the cache, and it
		// does so before any frame runs.
		Environment.SetEnvironmentVariable("WEB_SERVICES_URL", NoServer);
		Downloader second = new GameObject("Second").AddComponent<Downloader>();
		second.StartDownload(url);
		Assert.Equal(DownloadState.Completed, second.State);
		Host.RunFrames(1);
		// The third completion event is fired only on the next frame.
		Assert.Equal(3, Count("xmlDownloadComplete"));
		Assert.NotNull(second.assetBundle);
	}

	[Fact]
	public void AFailedUploadFiresNothing() {
		Listen();
		Environment.SetEnvironmentVariable("WEB_SERVICES_URL", NoServer);
		// A failed upload fires no event and leaves no uploader object behind.
		LevelTimeUploader.UploadHighScore(Hash(1), "1001", 5f);
		Host.RunFrames(2);
		Assert.Equal(0, Count("LevelTimeUploaded"));
		Assert.Null(GameObject.Find("_LevelTimeUploader"));
	}
}
