/*
 * Collects a name and email for a competition entry and posts them to a web service. The post also
 * carries the won level's hash, its time, a salt, a digest and the recorded level path. The accept
 * checkbox gates the submit button, and the field values are kept in PlayerPrefs between sessions.
 * EnterButtonPressed starts the upload, Update polls it, and on success a coroutine returns to the
 * win menu. A RestartLevel event resets the form.
 */
using System;
using UnityEngine;
using System.Collections;

public class CompetitionForm : MonoBehaviour, IGMEventListener {
	public UILabel nameLabel;
	public UILabel emailLabel;
	public UICheckbox acceptCheckbox;
	public UISprite agreeCheckSprite;
	public UIButton submitButton;
	public UILabel submitButtonLabel;

	WWW wwwRequest;
	WWWForm wwwForm;
	
	private string errorMessage;
	
	public UILabel errorLabel;
	public UILabel successLabel;
	
	public PanelFader winMenu;

	private string password = "YOUR_SHARED_SECRET";
	private string entryUrl = "http://www.comp-entries.example/masterthief/webservices/send_comp_entry.php";
	
	// Use this for initialization
	void Start () {
		// Restores the last accepted state and contact details so a returning player need not type
		// them again.
		var checkedStart = PlayerPrefs.GetInt("comp_accepted", 0) > 0;
		var name = PlayerPrefs.GetString("comp_name", string.Empty);
		var email = PlayerPrefs.GetString("comp_email", string.Empty);
		
		acceptCheckbox.isChecked = checkedStart;
		nameLabel.text = name;
		emailLabel.text = email;
		
		// The handler is removed again in OnDestroy, so the checkbox never calls back into a
		// destroyed form.
		acceptCheckbox.onStateChange += OnAcceptButtonStateChanged;
		submitButton.isEnabled = acceptCheckbox.isChecked;
		
		GameManager.Instance.RegisterIGMEventListener(this);
	}
	
	void OnDestroy() {
		acceptCheckbox.onStateChange -= OnAcceptButtonStateChanged;
		GameManager.DeregisterIGMEventListener(this);
	}
	
	private void OnAcceptButtonStateChanged(bool isChecked) {
		submitButton.isEnabled = isChecked;
		submitButtonLabel.color = isChecked
			? new Color(1.0f, 1.0f, 1.0f, 1.0f)
				: new Color(0.66f, 0.66f, 0.66f, 0.66f);
		PlayerPrefs.SetInt("comp_accepted", isChecked ? 1 : 0);
	}

	public void EnterButtonPressed() {
		submitButtonLabel.color = new Color(0.66f, 1.0f, 0.66f, 0.66f);
		submitButtonLabel.text = "Sending...";
		errorMessage = null;

		// The values are stored before sending, so they survive a failed upload.
		PlayerPrefs.SetString("comp_name", nameLabel.text);
		PlayerPrefs.SetString("comp_email", emailLabel.text);

		SendEntry();
	}
	
	private void SendEntry() {
		var timeSpan = TimeSpan.FromSeconds(GameManager.Instance.ActiveLevelPlayer.WinTime);
		// The win time is sent as total seconds in string form, for example 83.5 s becomes "83.5".
		// The digest uses this same string.
		var levelTime = timeSpan.TotalSeconds.ToString();

		var pathRecorder = GameManager.Instance.ActiveLevelPlayer.ActivePlayerCharacter.GetComponent<LevelPathRecorder>();
		// No request is made without a path recorder on the player, because the form always
		// attaches the recorded path.
		if (pathRecorder == null) {
			Debug.LogError("CompetitionForm: Can not submit time as no level path recorder was found.");
			return;
		}
		
		// Random.value is in [0,1], so the salt is a number string between 0 and 10000. It is sent
		// alongside the digest.
		var salt = (UnityEngine.Random.value*10000.0f).ToString();
		var hashedData = HashString(salt, levelTime);

		Debug.Log(string.Format("salt={0}, hashedData={1}", salt, hashedData));

		wwwForm = new WWWForm();
		wwwForm.AddField("form_name", nameLabel.text);
		wwwForm.AddField("form_email", emailLabel.text);
		wwwForm.AddField("form_levelid", GameManager.Instance.GetCurrentTiledLevel().LevelHash);
		wwwForm.AddField("form_leveltime", levelTime);
		wwwForm.AddField("form_salt", salt);
		wwwForm.AddField("form_hashed", hashedData);
		wwwForm.AddBinaryData("form_levelpathblob", pathRecorder.GetByteArray());
		
		// Creating the WWW starts the upload. Update polls this field until the upload finishes or
		// fails.
		wwwRequest = new WWW(entryUrl, wwwForm);
	}
	
	private string HashString(string salt, string levelTime) {
		// The digest covers name, email, level hash, time, salt and the password field in this
		// order. Changing the order or any field changes the MD5 result.
		string data = nameLabel.text
			+ emailLabel.text
			+ GameManager.Instance.GetCurrentTiledLevel().LevelHash
			+ levelTime
			+ salt
			+ password;
		return GameObjectExtensions.Md5Sum(data);
	}

	// Update is called once per frame
	void Update () {
		if (wwwRequest == null) return;
	
		// On error the request is cleared so the null check below reports the failure in the same
		// frame.
		if (wwwRequest.error != null) {
			errorMessage = wwwRequest.error;
			wwwRequest = null;
			
			submitButtonLabel.text = "Enter";
			submitButtonLabel.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		}
		
		if (wwwRequest == null) {
			Debug.LogError("CompetitionForm: Submission error - "+errorMessage);
			
			submitButton.isEnabled = true;
			submitButtonLabel.text = "Retry Entry";
			errorLabel.text = "Sorry, I'm having trouble contacting the server.";
			return;
		}

		// Any finished response body containing "success" counts as accepted. Every other body is
		// a server error that the player may retry.
		if (wwwRequest.isDone) {
			if (wwwRequest.text.Contains("success")) {
				Debug.LogWarning(wwwRequest.text);
				
				submitButton.isEnabled = false;
				submitButtonLabel.text = "Entered!";
				submitButtonLabel.color = new Color(0.5f, 1.0f, 0.5f, 1.0f);
				successLabel.text = "Entry submitted successfully!";
				wwwRequest = null;
				// Clearing the request first stops Update from handling the same response again
				// while the coroutine waits.
				StartCoroutine("ReturnToWinMenu");
			} else {
				Debug.LogWarning(wwwRequest.text);
				
				submitButton.isEnabled = true;
				submitButtonLabel.text = "Retry Entry";
				errorLabel.text = "Sorry, there was an error with the server.";
				wwwRequest = null;
			}
		}
	}

	IEnumerator ReturnToWinMenu() {
		// The short delay leaves the success message visible before the panels swap.
		yield return new WaitForSeconds(0.7f);
		GameManager.Instance.FireEvent(
			new GMEvent("UIPanel_FadeIn", winMenu.gameObject.name)
		);
		GameManager.Instance.FireEvent(
			new GMEvent("UIPanel_FadeOut", gameObject.name)
		);
	}
	
	public void EventFired(GMEvent e) {
		if (e.EventType == "RestartLevel") {
			successLabel.text = string.Empty;
			errorLabel.text = string.Empty;
			// Dropping a pending request stops Update from polling it, so a late reply cannot
			// change the reset form.
			wwwRequest = null;
			submitButtonLabel.text = "Enter";
			submitButtonLabel.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			submitButton.isEnabled = true;
		}
	}
}
