/// <summary>
/// Access level of the signed-in user; a Player sends no credentials with downloads.
/// </summary>
public enum AccessLevel {
	Player
}
