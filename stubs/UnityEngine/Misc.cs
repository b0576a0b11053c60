// Stand-in for UnityEngine.Time, Debug, Screen and SystemInfo (Unity engine): Host advances the clocks by
// 1/60 s a frame; the log goes to standard output; a fixed 1280x720 screen at 160 dpi on a fixed device.
using System;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale = 1f;

		internal static void Advance(float real)
		{
			frameCount++;
			realtimeSinceStartup += real;
			deltaTime = real * timeScale;
			time += deltaTime;
			timeSinceLevelLoad += deltaTime;
		}

		internal static void Reset()
		{
			deltaTime = time = realtimeSinceStartup = timeSinceLevelLoad = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static float dpi { get { return 160f; } }
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "Standalone PC"; } }
	}
}
