using UnityEngine;

/// <summary>
/// Makes colours that are easy to tell apart, spread evenly around the hue circle.
/// </summary>
public class UniqueColorGenerator
{
	/// <summary>
	/// n fully saturated, bright colours with hues i / n.
	/// </summary>
	public static Color[] GenerateNUniqueColors(int n)
	{
		Color[] colors = new Color[n];
		
		for(int i = 0; i < n; i++)
		{
			colors[i] = HueToColor((float) i / n);
		}
		
		return colors;
	}
	
	private static Color HueToColor(float hue)
	{
		float h = hue * 6f;
		int sector = Mathf.FloorToInt(h) % 6;
		float f = h - Mathf.Floor(h);
		
		switch(sector)
		{
		case 0: return new Color(1f, f, 0f);
		case 1: return new Color(1f - f, 1f, 0f);
		case 2: return new Color(0f, 1f, f);
		case 3: return new Color(0f, 1f - f, 1f);
		case 4: return new Color(f, 0f, 1f);
		default: return new Color(1f, 0f, 1f - f);
		}
	}
}
