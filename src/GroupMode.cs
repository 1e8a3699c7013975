/// <summary>
/// How groups are split for display (the order is the order of the combo box at the bottom of the main window).
/// </summary>
public enum GroupMode
{
	None,
	ByFolder,
	ByType,
	ByName
}
