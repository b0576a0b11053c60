/*
 * Fires the named GameManager event on click, then ignores further clicks until the cooldown
 * timer, which drains each frame, reaches zero.
 */
using UnityEngine;

public class ButtonPressEvent : MonoBehaviour {

    public string eventString;
    public float buttonCooldownOnClick;
    public float buttonCooldownTimer;
    public float onEnabledCooldown;

	public void OnClick () {
        if (buttonCooldownTimer <= 0)
        {
            buttonCooldownTimer += buttonCooldownOnClick;
            GameManager.Instance.FireEventWithName(eventString);
        }
	}

    public void Update()
    {
        buttonCooldownTimer = Mathf.Max(buttonCooldownTimer - Time.deltaTime, 0);

    }

    public void OnEnable()
    {
        // Enabling restarts the timer at onEnabledCooldown, so clicks made right after the button
        // appears are ignored.
        buttonCooldownTimer = onEnabledCooldown;
    }

    public void OnDisable()
    {
        buttonCooldownTimer = 0;
    }
}
