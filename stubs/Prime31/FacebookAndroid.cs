// Stand-in for Prime31's FacebookAndroid (Facebook plugin, Android side): a sign-in service that always lets the
// user in as setting FACEBOOK_USER ("id:name", default "1001:Player"); the session lasts until logout.
using UnityEngine;

public enum FacebookSessionDefaultAudience { None, OnlyMe, Friends, Everyone }

public static class FacebookAndroid
{
	static bool session;

	static FacebookAndroid()
	{
		Host.Resetting += () => session = false;
	}

	public static void init(bool printDebugLogs)
	{
	}

	public static bool isSessionValid()
	{
		return session;
	}

	public static void login()
	{
		session = true;
		Debug.Log("Facebook: logged in as " + UserName());
		FacebookManager.Later(FacebookManager.SessionOpened);
	}

	public static void logout()
	{
		session = false;
	}

	public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience audience)
	{
		if (session)
			FacebookManager.Later(FacebookManager.ReauthorizationSucceeded);
		else
			FacebookManager.Later(() => FacebookManager.ReauthorizationFailed("no session"));
	}

	internal static string UserId()
	{
		return User()[0];
	}

	internal static string UserName()
	{
		return User()[1];
	}

	static string[] User()
	{
		string s = System.Environment.GetEnvironmentVariable("FACEBOOK_USER");
		if (string.IsNullOrEmpty(s) || s.IndexOf(':') < 0) s = "1001:Player";
		return s.Split(new char[] { ':' }, 2);
	}
}
