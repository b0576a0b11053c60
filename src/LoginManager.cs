/// <summary>
/// Login state for the web services (Downloader). Players use them without an account, so the access
/// level is always Player; credentials go with a download only while a login is in progress.
/// </summary>
public class LoginManager
{
	private static LoginManager instance;
	
	public static LoginManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new LoginManager();
			}
			return instance;
		}
	}
	
	public AccessLevel LoginAccessLevel
	{
		get { return AccessLevel.Player; }
	}
	
	public bool IsLoggingIn { get; set; }
	public string Username { get; set; }
	public string Password { get; set; }
}
