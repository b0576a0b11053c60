/// <summary>
/// Play time of a level in seconds; the LevelPlayer advances it with the scaled frame time.
/// </summary>
public class GameTimer {
	public float Time { get; set; }

	public void ResetTimer() {
		Time = 0.0f;
	}
}
