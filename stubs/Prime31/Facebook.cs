// Stand-in for Prime31's Facebook (Facebook plugin, Graph requests): answers "me" with the signed-in user's id and
// name, the friends query with setting FACEBOOK_FRIENDS ("id:name,...", uid as a double) and lets posts through,
// each through the completion handler a frame later, in the shapes the plugin's JSON decoding gives.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class Facebook : P31RestKit.P31Rest
{
	static Facebook mInstance;

	public static Facebook instance
	{
		get { return mInstance ?? (mInstance = new Facebook()); }
	}

	public void graphRequest(string path, Action<string, object> completionHandler)
	{
		if (debugRequests) Debug.Log("Facebook: graph request " + path);
		object result = null;
		string error = null;
		if (!FacebookAndroid.isSessionValid())
			error = "not logged in";
		else if (path.StartsWith("me"))
			result = new Dictionary<string, object> { { "id", FacebookAndroid.UserId() }, { "name", FacebookAndroid.UserName() } };
		else if (path.StartsWith("fql") && path.Contains("friend"))
			result = new Dictionary<string, object> { { "data", Friends() } };
		else
			error = "unsupported request: " + path;
		Answer(completionHandler, error, result);
	}

	public void postMessage(string message, Action<string, object> completionHandler)
	{
		Post("message \"" + message + "\"", completionHandler);
	}

	public void postImage(byte[] image, string caption, Action<string, object> completionHandler)
	{
		Post("image of " + image.Length + " bytes, caption \"" + caption + "\"", completionHandler);
	}

	void Post(string what, Action<string, object> completionHandler)
	{
		if (!FacebookAndroid.isSessionValid())
		{
			Answer(completionHandler, "not logged in", null);
			return;
		}
		Debug.Log("Facebook: posted " + what);
		Answer(completionHandler, null, new Dictionary<string, object>());
	}

	static void Answer(Action<string, object> completionHandler, string error, object result)
	{
		if (completionHandler != null) FacebookManager.Later(() => completionHandler(error, result));
	}

	static List<object> Friends()
	{
		List<object> list = new List<object>();
		string s = Environment.GetEnvironmentVariable("FACEBOOK_FRIENDS") ?? "";
		foreach (string entry in s.Split(','))
		{
			string[] parts = entry.Split(new char[] { ':' }, 2);
			double uid;
			if (parts.Length == 2 && double.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out uid))
				list.Add(new Dictionary<string, object> { { "uid", uid }, { "name", parts[1].Trim() }, { "is_app_user", true } });
		}
		return list;
	}
}
