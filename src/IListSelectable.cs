/// <summary>
/// Something shown as one line of a selection list.
/// </summary>
public interface IListSelectable {
	string GetListSelectableString(int mode);
}
