// Stand-in for NGUI's UILabel: keeps its text; the host's screen shows it as `label "text"`.
public class UILabel : UIWidget
{
	public string text = "";

	internal override string Describe()
	{
		return enabled ? "label \"" + (text ?? "").Replace("\n", "\\n") + "\"" : null;
	}
}
