/*
 * Localizes dialog controls and list-view column headers by using each Tag as a string key, and
 * exports their current texts under the same keys. Lookup resolves a key through LanguageManager
 * and returns plain text, or null when nothing is found.
 */
using System.Collections.Generic;
using System.Windows.Forms;

internal static class DialogTexts
{
	public static string Lookup(Dictionary<string, string> strings, object tag)
	{
		FluentString text = LanguageManager.LookupString(strings, tag as string, null, null);
		return FieldValueHelper.HasValue(text) ? FluentString.ToPlainString(text) : null;
	}

	public static void Apply(Dictionary<string, string> strings, IEnumerable<Control> controls, ListView listView = null)
	{
		foreach (Control control in controls)
		{
			string text = Lookup(strings, control.Tag);
			// When no translation is found, the control keeps its current text.
			if (text != null)
			{
				control.Text = text;
			}
		}
		// Without a list view, only the controls are handled.
		if (listView == null)
		{
			return;
		}
		foreach (ColumnHeader header in listView.Columns)
		{
			string text = Lookup(strings, header.Tag);
			if (text != null)
			{
				header.Text = text;
			}
		}
	}

	public static void Export(StringTableLogger logger, IEnumerable<Control> controls, ListView listView = null)
	{
		foreach (Control control in controls)
		{
			// A control without a string Tag passes a null key to the logger.
			logger.AddEntry(control.Tag as string, control.Text);
		}
		if (listView == null)
		{
			return;
		}
		foreach (ColumnHeader header in listView.Columns)
		{
			logger.AddEntry(header.Tag as string, header.Text);
		}
	}
}
