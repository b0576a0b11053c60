using UnityEngine;

/// <summary>
/// Turn the dash slider on and off to indicate dashing capabilities.
/// </summary>
public class DashSlider : MonoBehaviour, IGMEventListener
{
    private UISprite panelSprite;

    public void Awake()
    {
        GameManager.Instance.RegisterIGMEventListener(this);
        panelSprite = transform.GetComponent<UISprite>();
    }

    private void OnDestroy()
    {
        GameManager.DeregisterIGMEventListener(this);
    }

    /// <summary>
    /// No event changes the sprite; its enabled state only changes through SetOn.
    /// </summary>
    public void EventFired(GMEvent evt)
    {
    }

    /// <summary>
    /// Shows or hides the sprite taken from this same GameObject in Awake.
    /// </summary>
    private void SetOn(bool on)
    {
        panelSprite.enabled = on;
    }
}
