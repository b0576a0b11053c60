/// <summary>
/// A Facebook friend who also plays: the name and id the friends query gave.
/// </summary>
public class FacebookFriend
{
	public string name;
	public string fbId;
}
