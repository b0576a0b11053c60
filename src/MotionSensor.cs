/// <summary>
/// A motion sensor the editor places; nothing of it changes during play, so Reset has nothing
/// to undo.
/// </summary>
public class MotionSensor : Security {
	public void Reset() {
	}
}
