/// <summary>
/// Login state for the web services. Players use them without an account, so the access level
/// stays Player and no login is ever in progress unless one is started.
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
	
	public AccessLevel LoginAccessLevel { get; set; }
	public bool IsLoggingIn { get; set; }
	public string Username { get; set; }
	public string Password { get; set; }
	
	private LoginManager()
	{
		LoginAccessLevel = AccessLevel.Player;
		Username = string.Empty;
		Password = string.Empty;
	}
}
