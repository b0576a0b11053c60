using UnityEngine;
using System;

/// <summary>
/// A GUI text field for a whole number: the typed text sets the number once it parses.
/// </summary>
public class NumberTextField
{
	private string text;
	
	public string Text
	{
		get { return text; }
		set { text = value; }
	}
	
	/// <summary>
	/// A validator that keeps a value within min and max.
	/// </summary>
	public static Func<int, int> Clamp(int min, int max)
	{
		return delegate(int value) {
			return Mathf.Clamp(value, min, max);
		};
	}
	
	public bool Draw(Rect rect, ref int value)
	{
		return Draw(rect, ref value, null);
	}
	
	/// <summary>
	/// Draws the field; when its text parses, the validated number is stored in value. Returns
	/// whether value changed.
	/// </summary>
	public bool Draw(Rect rect, ref int value, Func<int, int> validator)
	{
		text = GUI.TextField(rect, text);
		
		int parsed;
		if(!int.TryParse(text, out parsed))
		{
			return false;
		}
		
		if(validator != null)
		{
			int valid = validator(parsed);
			if(valid != parsed)
			{
				// Show the value that was kept, not the one typed.
				text = valid.ToString();
			}
			parsed = valid;
		}
		
		if(parsed == value)
		{
			return false;
		}
		
		value = parsed;
		return true;
	}
}
