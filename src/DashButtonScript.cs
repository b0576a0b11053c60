/*
 * Draws the dash cooldown by scaling a slider sprite's width from the player's normalised dash
 * delay, and colours it when dash is ready.
 */
using UnityEngine;

public class DashButtonScript : MonoBehaviour
{
	public UISprite dashSlider;
	public GameObject dashGlow;

	private PlayerCharacter player;
	public float dashSliderFull = 97.0f;
	private Vector3 dashSliderOriginalScale = Vector3.zero;

	public Color emptyColour = Color.white;
	public Color fullColour = Color.green;

	public float dashGlowFull = 140.0f;

	private void Start()
	{
		dashSliderOriginalScale = dashSlider.transform.localScale;
	}

	private void Update()
	{
		if (player == null)
		{
			// The player is fetched lazily because it may not exist on the first frames. Update
			// does nothing until it does.
			player = GameManager.Instance.ActiveLevelPlayer.ActivePlayerCharacter;
		}
		if (player == null)
		{
			return;
		}
	
		float dashDelay = player.GetNormalisedDashDelay();

		// calculate slider size
		var width = Mathf.Clamp01(1-dashDelay)*dashSliderFull;

		dashSlider.transform.localScale = new Vector3(width, dashSliderOriginalScale.y, dashSliderOriginalScale.z);
		// The full colour shows only once the delay has reached zero.
		dashSlider.color = dashDelay <= 0.0f ? fullColour : emptyColour;
	}
}
