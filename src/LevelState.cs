/// <summary>
/// State of the level being played; a new LevelPlayer is Starting.
/// </summary>
public enum LevelState {
	Starting,
	Playing,
	Paused,
	Won,
	Lost
}
