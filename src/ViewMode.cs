/// <summary>
/// How FilterDialog shows its commands: all of them, or only those for a selection.
/// </summary>
public enum ViewMode
{
	Normal,
	Selection
}
