// Stand-in for NGUI's UITexture: keeps its texture; the host's screen shows it as `texture name`.
using UnityEngine;

public class UITexture : UIWidget
{
	public Texture mainTexture;

	internal override string Describe()
	{
		return enabled && mainTexture != null ? "texture " + mainTexture.name : null;
	}
}
