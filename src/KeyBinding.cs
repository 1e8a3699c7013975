using System.Windows.Forms;

/// <summary>
/// A keyboard shortcut for a menu command (the command is the menu item's Tag).
/// </summary>
public sealed class KeyBinding
{
	public string Command;

	public Keys Shortcut;
}
