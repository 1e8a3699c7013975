using System;
using System.Windows.Forms;

internal static class DialogHelper
{
	/// <summary>Asks Yes/No with the message, the details (change list) below it, and the product and version in the caption.</summary>
	public static DialogResult ShowConfirmation(string details, string message, string versionName, Version version)
	{
		// The details follow after a blank line, with trailing whitespace trimmed. Without details
		// only the message is shown.
		string text = StringUtil.HasText(details) ? message + "\r\n\r\n" + details.TrimEnd() : message;
		// The formatted version is used when given. Otherwise versionName is used.
		string caption = Application.ProductName + " " + (version != null ? VersionFormatter.FormatVersion(version) : versionName);
		return MessageBox.Show(text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
	}
}
