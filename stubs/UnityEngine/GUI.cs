// Stand-in for UnityEngine.GUI, GUIContent, GUIStyle and GUISkin (Unity engine's immediate-mode GUI):
// nothing is drawn; the texts drawn each frame are kept for the host's "screen", and buttons and
// text fields answer the presses and typing the host hands in.
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUI
	{
		public static Color color = Color.white;
		public static bool enabled = true;

		static List<string> frameTexts = new List<string>();
		static bool pressUsed, textUsed;
		internal static List<string> LastFrameTexts = new List<string>();
		internal static string PendingPress;
		internal static string PendingText;

		// Each GUI frame starts with a fresh colour and enabled state.
		internal static void BeginFrame()
		{
			frameTexts = new List<string>();
			color = Color.white;
			enabled = true;
		}
		internal static void EndFrame()
		{
			LastFrameTexts = frameTexts;
			if (pressUsed) PendingPress = null;
			if (textUsed) PendingText = null;
			pressUsed = textUsed = false;
		}

		static void Record(string text) { if (!string.IsNullOrEmpty(text)) frameTexts.Add(text); }

		public static void Label(Rect position, string text) { Record(text); }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { Record(content.text); }
		public static void Box(Rect position, string text) { Record(text); }

		// True when the host pressed the button with this label for this frame.
		public static bool Button(Rect position, string text)
		{
			Record(text);
			if (!enabled || PendingPress == null || PendingPress != text) return false;
			pressUsed = true;
			return true;
		}

		// The text the host typed for this frame, else the text passed in; recorded as shown.
		public static string TextField(Rect position, string text)
		{
			if (enabled && PendingText != null) { textUsed = true; text = PendingText; }
			Record(text);
			return text;
		}
	}

	public class GUIContent
	{
		public string text;

		public GUIContent(string text) { this.text = text; }
	}

	public class GUIStyle
	{
		// Size in pixels with a fixed 8 x 20 character cell.
		public Vector2 CalcSize(GUIContent content) { return new Vector2(8f * content.text.Length, 20f); }
	}

	public class GUISkin : Object
	{
		public GUIStyle label = new GUIStyle();
	}
}
