// Stand-in for NGUI's UISprite: keeps its sprite name; the host's screen shows it as `sprite name`.
public class UISprite : UIWidget
{
	public string spriteName = "";

	internal override string Describe()
	{
		return enabled ? "sprite " + spriteName : null;
	}
}
