using UnityEngine;
using System;

/// <summary>
/// Shows the whole level without the editor panel until its Back button is pressed.
/// </summary>
public class FullLevelViewer : MonoBehaviour
{
	public event Action<FullLevelViewer> OnBackButtonPressed;
	
	void OnGUI()
	{
		if(GUI.Button(new Rect(5, 5, 100, 40), "Back"))
		{
			if(OnBackButtonPressed != null)
			{
				OnBackButtonPressed(this);
			}
		}
	}
}
