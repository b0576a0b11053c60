/*
 * Shows this button only when a competition list says the current level is a competition level. A
 * click then swaps between the win menu and the competition score panel by firing fade events for
 * each panel.
 */
using UnityEngine;

public class CompScoreMenuButton : MonoBehaviour, IGMEventListener {
	public PanelFader compScoreMenu;
	public PanelFader winMenu;
	private void Awake() {
		GameManager.Instance.RegisterIGMEventListener(this);
	}

	/// <summary>
	/// Set only by EventFired. OnEnable uses it to keep the button hidden until a competition list
	/// marks the level.
	/// </summary>
	private bool visible = false;

	/// <summary>
	/// The listener is registered in Awake and removed only in OnDestroy, so this object still gets
	/// events while it is inactive and can turn itself back on.
	/// </summary>
	void OnEnable() {
		if (!visible)
			gameObject.SetActive(false);
	}

	// Use this for initialization
	void Start () {
	
	}
	
	void OnDestroy() {
		GameManager.DeregisterIGMEventListener(this);
	}

	public void EventFired(GMEvent e) {
		if (e.EventType == "CompetitionListFetched") {
			// Uses the first event argument only when it is a CompetitionListFetcher. Any other
			// argument leaves the visibility as it was.
			var compListFetcher = e.EventArgs != null && e.EventArgs[0] is CompetitionListFetcher
				? e.EventArgs[0] as CompetitionListFetcher
				: null;
			
			if (compListFetcher != null) {
				visible = compListFetcher.IsCompetitionLevel(GameManager.Instance.ActiveLevelPlayer.TiledLevel.LevelHash);
				gameObject.SetActive(visible);
			}
		}
	}
	
	void OnClick() {
		// Both panels are given the same faster fade speed so the swap looks even.
		compScoreMenu.fadeSpeed = 3.0f;
		winMenu.fadeSpeed = 3.0f;

		// The score panel's active state decides the direction: inactive means fade it in over the
		// win menu, active means fade back to the win menu.
		if (!compScoreMenu.gameObject.activeSelf) {
			GameManager.Instance.FireEvent(
				new GMEvent("UIPanel_FadeOut", winMenu.gameObject.name)
			);
			GameManager.Instance.FireEvent(
				new GMEvent("UIPanel_FadeIn", compScoreMenu.gameObject.name)
			);
		} else {
			GameManager.Instance.FireEvent(
				new GMEvent("UIPanel_FadeIn", winMenu.gameObject.name)
			);
			GameManager.Instance.FireEvent(
				new GMEvent("UIPanel_FadeOut", compScoreMenu.gameObject.name)
			);
		}
	}
}
