/*
 * Turns Version values into short text and back, and adds small array helpers and a multi-line
 * file description.
 */
using System;
using System.Diagnostics;
using System.Text;

public static class VersionFormatter
{
	public static string FormatVersion(Version version)
	{
		if (version == null)
		{
			return null;
		}
		if (version.Build <= 0 && version.Revision <= 0)
		{
			return version.ToString(2);
		}
		return version.Revision <= 0 ? version.ToString(3) : version.ToString();
	}

	public static Version ParseVersion(string text)
	{
		// Keeps the leading run of digits and dots after an optional v, so "v1.2.3-beta" parses as
		// 1.2.3.
		string value = (text ?? string.Empty).Trim().TrimStart('v', 'V');
		int length = 0;
		while (length < value.Length && (char.IsDigit(value[length]) || value[length] == '.'))
		{
			length++;
		}
		value = value.Substring(0, length).Trim('.');
		// A single number gains ".0" because Version needs at least two parts: "v2" becomes 2.0.
		if (value.IndexOf('.') < 0)
		{
			value += ".0";
		}
		return Version.Parse(value);
	}

	public static bool AreSame(object a, object b)
	{
		return ReferenceEquals(a, b);
	}

	public static int IndexOf<T>(T[] array, T item)
	{
		return array == null ? -1 : Array.IndexOf(array, item);
	}

	public static bool Contains<T>(T[] array, T item)
	{
		return IndexOf(array, item) >= 0;
	}

	public static string DescribeFile(FileVersionInfo info, string version)
	{
		if (info == null)
		{
			return version ?? string.Empty;
		}
		StringBuilder builder = new StringBuilder();
		AppendLine(builder, info.FileName);
		AppendLine(builder, info.FileDescription);
		AppendLine(builder, info.CompanyName);
		// A version passed by the caller wins over the file's own; blank fields are skipped and
		// the trailing newline is trimmed.
		string shown = StringUtil.HasText(version) ? version : info.FileVersion;
		if (StringUtil.HasText(shown))
		{
			AppendLine(builder, StringUtil.Format(Messages.VersionFormat, shown));
		}
		return builder.ToString().TrimEnd();
	}

	private static void AppendLine(StringBuilder builder, string line)
	{
		if (StringUtil.HasText(line))
		{
			builder.AppendLine(line.Trim());
		}
	}
}
