using System;
using System.IO;

/// <summary>
/// Internet shortcut (.url) files.
/// </summary>
internal static class LinkHelper
{
	public static bool IsUrlFileExtension(string extension)
	{
		// Takes the extension with or without its dot and in any case, so "url" and ".URL" both
		// match. Null is read as empty.
		return string.Equals((extension ?? string.Empty).TrimStart('.'), "url", StringComparison.OrdinalIgnoreCase);
	}

	/// <summary>The URL= value of the shortcut file; empty when it has none.</summary>
	public static string GetUrl(ResultEntry entry)
	{
		foreach (string line in File.ReadLines(PathHelper.GetPath(entry.FullPath)))
		{
			string trimmed = line.Trim();
			if (trimmed.StartsWith("URL=", StringComparison.OrdinalIgnoreCase))
			{
				// The first URL= line wins. Substring(4) drops the four characters of "URL=".
				return trimmed.Substring(4).Trim();
			}
		}
		return string.Empty;
	}
}
