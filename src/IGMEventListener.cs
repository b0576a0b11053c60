/// <summary>
/// Receives the events fired through the GameManager.
/// </summary>
public interface IGMEventListener {
	void EventFired(GMEvent e);
}
