/*
 * Keeps one persistent Facebook component that logs in, fetches the player's id and name and the
 * friends who also use the app, and posts messages and screenshots. It reports each change to the
 * game as a named GameManager event. Awake subscribes the login and reauthorisation callbacks to
 * FacebookManager and, if the stored session is still valid, starts a login at once. A successful
 * login sets loggedIn and arms two real-time timers, so Update runs only while a delayed id or
 * friends request is pending. The id and friends handlers parse the returned dictionaries and drop
 * any response that arrives after logout.
 */
using System.Collections.Generic;

using UnityEngine;

public class UCFacebook : MonoBehaviour
{
	#region Core
	private static UCFacebook instance = null;
	/// <summary>
	/// Lazily finds a UCFacebook in the scene or, failing that, creates a "_UCFacebook" GameObject
	/// with one; Awake also assigns instance, so the most recently awakened component replaces it.
	/// </summary>
	public static UCFacebook Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(UCFacebook)) as UCFacebook;
				if (instance == null)
				{
					GameObject go = new GameObject("_UCFacebook");
					instance = go.AddComponent<UCFacebook>();
				}
			}
			return instance;
		}
	}
	
	private List<FacebookFriend> friends;
	private bool loggedIn;
	private string id;
	private string name;
	/// <summary>
	/// Set by OnApplicationQuit so that OnDestroy logs an error only for destruction while the game
	/// is still running.
	/// </summary>
	private bool applicationIsQuitting;
	/// <summary>
	/// Real time at the previous Update (or at enabling), from which Update derives an unscaled
	/// delta.
	/// </summary>
	private float prevRealTimeSinceStartup;
	/// <summary>
	/// Reset by Awake and by each login prompt; set only by the publish reauthorisation success
	/// callback.
	/// </summary>
	private bool publishPermissionsGranted;
	/// <summary>
	/// True from the byte-array PostScreenshot call until its completion handler runs, whether the
	/// post succeeded or failed.
	/// </summary>
	private bool postingScreenshot;
	public bool LoggedIn { get { return loggedIn; } }
	public string Id { get { return id; } }
	public string Name { get { return name; } }
	public bool PostingScreenshot { get { return postingScreenshot; } }

	void Awake()
	{
		// Any exception during plugin setup is logged by its message and swallowed, leaving the
		// component in whatever state it had reached.
		try
		{			
			instance = this;
			DontDestroyOnLoad(gameObject);
			publishPermissionsGranted = false;
			
			gameObject.AddComponent<FacebookEventListener>();
			
			Facebook.instance.debugRequests = true;
			
			#region Hook into the various FB events for later use.
			// Only these four plugin events are subscribed here; their callbacks drive loggedIn
			// and publishPermissionsGranted.
			FacebookManager.sessionOpenedEvent += LoginSucceededCallback;
			FacebookManager.reauthorizationSucceededEvent += ReauthorisationWithPublishSuccess;
			FacebookManager.loginFailedEvent += LoginFailedCallback;
			FacebookManager.reauthorizationFailedEvent += ReauthorisationWithPublishFailed;
			#endregion
			
			// Initialised before the session check below, which also goes through FacebookAndroid.
			FacebookAndroid.init(true);
			friends = new List<FacebookFriend>();
			// A still-valid session gets an immediate login call, whose success callback sets
			// loggedIn and arms the delayed requests.
			if (IsSessionValid())
			{
				OpenLoginPrompt();
			}
			// Disabled so that Update does nothing until GetIdDelayed or UpdateFriendsListDelayed
			// enables it.
			enabled = false;
		}
		catch (System.Exception e)
		{
			Debug.Log("UCFacebook: Awake failed with exception: " + e.Message);
		}
	}
	
	void Start()
	{
		prevRealTimeSinceStartup = Time.realtimeSinceStartup;
	}
	
	void OnEnable()
	{
		// Update is switched off between requests, so the real-time delta restarts when it comes
		// back on and the idle time is not counted.
		prevRealTimeSinceStartup = Time.realtimeSinceStartup;
	}
	
	void OnDestroy()
	{
		if (!applicationIsQuitting)
		{
			Debug.LogError("UCFacebook is being destroyed!");
		}
	}
	
	void OnApplicationQuit()
	{
		applicationIsQuitting = true;
	}
	
	/// <summary>
	/// Seconds left before the delayed id request; zero or less means no request is pending.
	/// </summary>
	private float updateIdTimer = -1.0f;
	/// <summary>
	/// Seconds left before the delayed friends request; zero or less means no request is pending.
	/// </summary>
	private float updateFriendsListTimer = -1.0f;
	void Update()
	{
		// Measured manually in unscaled real time, so the delays run while the game is paused.
		float deltaTime = Time.realtimeSinceStartup - prevRealTimeSinceStartup;
		prevRealTimeSinceStartup = Time.realtimeSinceStartup;
		
		if (updateIdTimer > 0.0f)
		{
			updateIdTimer -= deltaTime;
			// Fires only once, because the timer is now at or below zero and the outer check skips
			// it on later frames.
			if (updateIdTimer <= 0.0f)
			{
				GetId();
			}
		}
		
		if (updateFriendsListTimer > 0.0f)
		{
			updateFriendsListTimer -= deltaTime;
			if (updateFriendsListTimer <= 0.0f)
			{
				UpdateFriendsList();
			}
		}
		
		// Disables only when neither timer is pending: after login the id request fires at 2 s,
		// but Update keeps running until the friends request fires at 5 s.
		if (updateIdTimer <= 0.0f && updateFriendsListTimer <= 0.0f)
		{
			enabled = false;
		}
	}
	
	public bool IsSessionValid()
	{
		return FacebookAndroid.isSessionValid();
	}
	
	public bool HasPublishPermissions()
	{
		return publishPermissionsGranted;
	}
	
	public void OpenLoginPrompt()
	{
		// Reset on every login prompt, so HasPublishPermissions stays false until a later
		// reauthorisation succeeds.
		publishPermissionsGranted = false;
		FacebookAndroid.login();
	}
	
	public void RequestPublishPermissions()
	{
		string[] publishPermissions = new string[] { "publish_actions" };
		// The outcome arrives through the reauthorisation success or failure callback hooked in
		// Awake.
		FacebookAndroid.reauthorizeWithPublishPermissions(publishPermissions, FacebookSessionDefaultAudience.Friends);
	}
	
	public void Logout()
	{
		FacebookAndroid.logout();
		// Clears the local state right away through LoggedOutCallback instead of waiting for a
		// plugin event.
		LoggedOutCallback();
	}
	
	public void PostMessage(string message)
	{
		// Ignored when not logged in; the completion handler does nothing with the result.
		if (!loggedIn) return;
		Facebook.instance.postMessage(message, PostMessageCompletionHandler);
	}
	
	private void PostMessageCompletionHandler(string error, object o)
	{
	}
	
	public void PostScreenshot(string caption)
	{
		if (!loggedIn) return;
		
		// Captures the whole screen into an RGB24 texture, then encodes it as a quality-75 JPEG.
		// Unlike the overload below, this one neither sets postingScreenshot nor fires the begin
		// event.
		Texture2D tex = new Texture2D(Screen.width, Screen.height, UnityEngine.TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(0,0,Screen.width,Screen.height), 0,0, false);

		JPGEncoder encoder = new JPGEncoder(tex, 75);
		encoder.doEncoding();
		byte[] bytes = encoder.GetBytes();	
		// The texture is needed only for encoding, so it is destroyed before the upload.
		Destroy(tex);
		
		Facebook.instance.postImage(bytes, caption, PostScreenshotCompletionHandler);
	}
	
	public void PostScreenshot(string caption, byte[] bytes)
	{
		if (!loggedIn) return;
		
		// Stays true until PostScreenshotCompletionHandler clears it; listeners get the begin
		// event now and a success or fail event later.
		postingScreenshot = true;
		Facebook.instance.postImage(bytes, caption, PostScreenshotCompletionHandler);
		GameManager.Instance.FireEventWithName(ScreenshotManager.SCREENSHOT_POST_BEGIN_EVENT_NAME);
	}
	
	private void PostScreenshotCompletionHandler(string error, object o)
	{
		Debug.Log("UCFacebook: PostScreenshotCompletionHandler " + ((error != null) ? error : "No error.") + " "
					+ ((o != null) ? o.ToString() : "No object."));
		// A null error string counts as success, whatever object comes back.
		if (error == null)
		{
			GameManager.Instance.FireEventWithName(ScreenshotManager.SCREENSHOT_POST_SUCCESS_EVENT_NAME);
		}
		else
		{
			GameManager.Instance.FireEventWithName(ScreenshotManager.SCREENSHOT_POST_FAIL_EVENT_NAME);
			Debug.Log("UCFacebook: PostScreenshotCompletionHandler error: " + error);
		}
		postingScreenshot = false;
	}
		
	private void GetIdDelayed(float delay)
	{
		// Enabling the component runs OnEnable, which resets the real-time baseline so that the
		// delay counts from now.
		enabled = true;
		updateIdTimer = delay;
	}
	
	private void GetId()
	{
		// Skipped if the player logged out before the timer fired.
		if (!loggedIn) return;
		// Asks only for the current user's id and name fields.
		Facebook.instance.graphRequest("me?fields=id,name", GetIdCompletionHandler);
	}
	
	private void GetIdCompletionHandler(string error, object o)
	{
		if (!loggedIn) return;
		
		if (error != null)
		{
			Debug.Log("UCFacebook: GetIDCompletionHandler error: " + error);
			// An offline error logs out, which calls the plugin logout, clears id and name and
			// fires FacebookLoggedOut.
			if (error.Contains("The Internet connection appears to be offline."))
			{
				Logout();
			}
			return;
		}
		
		if (o == null)
		{
			Debug.Log("UCFacebook: GetIDCompletionHandler passed null object.");
			return;
		}
		
		// Only an exact Dictionary<string, object> is parsed; other keys and any non-string values
		// are skipped. FacebookIdUpdated fires even when the object is some other type.
		if (o.GetType() == typeof(Dictionary<string, object>))
		{
			Dictionary <string, object> dict = o as Dictionary<string, object>;
			foreach(string key in dict.Keys)
			{
				if (key == "id")
				{
					if (dict[key].GetType() == typeof(string))
					{
						id = dict[key].ToString();
					}
					else
					{
						Debug.LogError("UCFacebook: Returned Facebook ID not of expected type.");
					}
				}
				else if (key == "name")
				{
					if (dict[key].GetType() == typeof(string))
					{
						name = dict[key].ToString();
					}
					else
					{
						Debug.LogError("UCFacebook: Returned Facebook name not of expected type.");
					}
				}
			}
		}
		GameManager.Instance.FireEventWithName("FacebookIdUpdated");
		
		// Checked after the event fires, so listeners may already have read a null Id or Name.
		if (id == null || name == null)
		{
		Debug.LogError("UCFacebook: GetIdCompletionHandler received unexpected response. Name and/or ID unavailable.");
		}
	}
	
	public void UpdateFriendsListDelayed(float delay)
	{
		enabled = true;
		updateFriendsListTimer = delay;
	}
	
	public void UpdateFriendsList()
	{
		// Asks for the uid and name of friends who also use the app, as a URL-encoded query; the
		// handler drops the result if the player has logged out by then.
		Facebook.instance.graphRequest("fql/?q=SELECT%20uid,name,is_app_user%20FROM%20user%20WHERE%20uid%20IN(SELECT%20uid2%20FROM%20friend%20WHERE%20uid1=me())%20AND%20is_app_user=1",
		UpdateFriendsListCompletionHandler);
	}
	
	private void UpdateFriendsListCompletionHandler(string error, object o)
	{
		if (!loggedIn) return;
		
		if (error != null)
		{
			Debug.Log("UCFacebook: UpdateFriendsListCompletionHandler error: " + error);
			if (error.Contains("The Internet connection appears to be offline."))
			{
				Logout();
			}
			return;
		}
		
		if (o == null)
		{
			Debug.Log("UCFacebook: UpdateFriendsListCompletionHandler passed null object.");
			return;
		}
			
		// Cleared only after the error and null checks, so a failed request keeps the previous
		// list.
		friends.Clear();
		
		if (o.GetType() == typeof(Dictionary<string, object>))
		{
			Dictionary<string, object> dict = o as Dictionary<string, object>;
			foreach (string key in dict.Keys)
			{		
				Debug.Log("UCFacebook: Friends list completion handler Response Key: " + key + " Value: " + dict[key]);
				// Each top-level value must be a list of row dictionaries; each row with both a
				// string name and a numeric uid becomes one FacebookFriend, and rows missing
				// either are dropped.
				if (dict[key].GetType() == typeof(List<object>))
				{
					List<object> data = dict[key] as List<object>;
					
					for (int i = 0; i < data.Count; i++)
					{
						if (data[i].GetType() == typeof (Dictionary<string, object>))
						{
							Dictionary<string, object> dataChunk = data[i] as Dictionary<string, object>;
							string fbName = null;
							string fbId = null;
							foreach (string dataChunkKey in dataChunk.Keys)
							{
								Debug.Log("UCFacebook: Friends list completion handler data sub-chunk key: " + dataChunkKey + " Value: " + dataChunk[dataChunkKey].ToString());
								
								if (dataChunkKey == "name")
								{
									if (dataChunk[dataChunkKey].GetType() == typeof(string))
									{
										fbName = dataChunk[dataChunkKey].ToString();
									}
									else
									{
										Debug.LogError("UCFacebook: Friends list completion handler data sub chunk received of unexpected type." + 
											dataChunk[dataChunkKey].GetType());
									}
								}
								
								if (dataChunkKey == "uid")
								{
									// The uid arrives as a double; written as a whole number it
									// matches the string id from the "me" request.
									if (dataChunk[dataChunkKey].GetType() == typeof(double))
									{
										// Casting through long drops the fractional part and
										// prints plain digits, with no exponent: 1234.0 becomes
										// "1234".
										fbId = ((long) (double) dataChunk[dataChunkKey]).ToString();
									}
									else
									{
										Debug.LogError("UCFacebook: Friends list completion handler data sub chunk received of unexpected type." + 
											dataChunk[dataChunkKey].GetType());
									}
								}
							}
							
							if (fbName != null && fbId != null)
							{
								FacebookFriend newFriend = new FacebookFriend();
								newFriend.name = fbName;
								newFriend.fbId = fbId;
								Debug.Log("UCFacebook: Friend received ID: " + newFriend.fbId + " Name: " + newFriend.name);
								friends.Add(newFriend);
								Debug.LogError("THIS NEEDS FURTHER TESTING. Test friend ID numbers against their string counterparts in Facebook itself...");
							}
						}
						else
						{
							Debug.LogError("UCFacebook: Friends list completion handler received data sub-chunk of unexpected object type. " + data[i].GetType());
						}
					}
				}
				else
				{
					Debug.LogError("UCFacebook: Friends list completion handler data chunk contains unexpected object type. " + dict[key].GetType());
				}
			}
			// Fires after the list is rebuilt, even if no row produced a friend.
			GameManager.Instance.FireEventWithName("FacebookFriendsListUpdated");
		}
		else
		{
			Debug.LogError("UCFacebook: Get friends request returned something other than a Dictionary. " + o.GetType().Name);
		}
	}
	
	#endregion
	
	private void LoginSucceededCallback()
	{
		loggedIn = true;
		// The id request waits 2 seconds and the friends request 5 seconds of real time, both
		// counted down by Update.
		GetIdDelayed(2.0f);
		UpdateFriendsListDelayed(5.0f);
		GameManager.Instance.FireEventWithName("FacebookLoggedIn");
	}
	
	private void LoginFailedCallback(string error)
	{
		loggedIn = false;
		// Clears the login state before the error is examined; an offline error then also calls
		// Logout, which logs out the plugin and runs LoggedOutCallback again.
		ClearLoginData();
		LoggedOutCallback();
		GameManager.Instance.FireEventWithName("FacebookLoggedOut");
		
		if (error != null)
		{
			Debug.Log("UCFacebook: LoginFailedCallback error: " + error);
			if (error.Contains("The Internet connection appears to be offline."))
			{
				Logout();
			}
			return;
		}
	}
	
	private void ReauthorisationWithPublishSuccess()
	{
		// This flag is the only record of the reauthorisation outcome, and HasPublishPermissions
		// returns it.
		publishPermissionsGranted = true;
		GameManager.Instance.FireEventWithName("FacebookPublishPermissionsGranted");
	}
	
	private void ReauthorisationWithPublishFailed(string msg)
	{
		// The failure message is not examined; any failure clears the flag.
		publishPermissionsGranted = false;
		GameManager.Instance.FireEventWithName("FacebookPublishPermissionsRevoked");
	}
	
	private void LoggedOutCallback()
	{
		loggedIn = false;
		ClearLoginData();
		GameManager.Instance.FireEventWithName("FacebookLoggedOut");
	}
	
	private void SessionInvalidatedCallback()
	{
		loggedIn = false;
		ClearLoginData();
		GameManager.Instance.FireEventWithName("FacebookLoggedOut");
	}
	
	private void FailedToExtendTokenCallback()
	{
		// Fires the logged-out event without changing loggedIn or clearing id and name.
		GameManager.Instance.FireEventWithName("FacebookLoggedOut");
	}
	
	private void FacebookComposerCompletedCallback(bool unknown)
	{
	}
	
	private void DialogFailedCallback(string error)
	{
	}
	
	private void DialogDidNotCompleteCallback()
	{
	}
	
	private void DialogCompletedWithUrlCallback(string error)
	{	
	}
	
	private void DialogCompletedCallback()
	{
	}
	
	private void CustomRequestReceivedCallback(object o)
	{
	}
	
	private void CustomRequestFailedCallback(string error)
	{
	}
	
	private void AccessTokenExtendedCallback(System.DateTime dt)
	{
	}
	
	private void ClearLoginData()
	{
		// Clears only id and name; the friends list is kept until the next successful friends
		// request rebuilds it.
		id = null;
		name = null;
	}
	
	public int FriendCount
	{
		get
		{
			// Zero if Awake did not get as far as creating the list.
			return (friends != null) ? friends.Count : 0;
		}
	}
	
	public FacebookFriend GetFriend(int idx)
	{
		// Out-of-range indices return null instead of throwing.
		if (idx < 0 || idx >= FriendCount)
		{
			return null;
		}
		
		return friends[idx];
	}
	
	public string GetNameFromID(string searchId)
	{
		// Friends are searched first, then the player's own id; for example, a searchId equal to
		// Id that matches no friend returns Name, and anything else returns null.
		for (int i = 0; i < friends.Count; ++i )
		{
			if (friends[i].fbId == searchId)
			{
				return friends[i].name;
			}
		}
		
		if (searchId == id)
		{
			return Name;
		}
		
		return null;
	}
}
