/*
 * Formats three arguments using the current culture and appends the text followed by a line break.
 */
using System.Globalization;
using System.Text;

public static class TextFormatter
{
	public static void AppendFormatLine(StringBuilder builder, string format, object arg0, object arg1, object arg2)
	{
		builder.AppendLine(string.Format(CultureInfo.CurrentCulture, format, arg0, arg1, arg2));
	}
}
