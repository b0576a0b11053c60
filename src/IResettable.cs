/// <summary>
/// Something in a level that goes back to its starting state when a level (re)starts.
/// </summary>
public interface IResettable {
	void Reset();
}
