/*
 * Destroys itself unless the editor_preview pref is nonzero; a click loads the LevelEditor scene.
 */
using UnityEngine;

public class BackToEditorButton : MonoBehaviour
{
	void Start()
	{
		if (PlayerPrefs.GetInt("editor_preview", 0) == 0)
		{
			Destroy(gameObject);
		}
	}

	void OnClick()
	{
		Application.LoadLevel("LevelEditor");
	}

}
