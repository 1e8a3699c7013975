using System;
using System.Collections.Generic;
using System.IO;

public static class FileSearch
{
	public static string[] lix(string folder, string pattern)
	{
		if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
		{
			return Array.Empty<string>();
		}
		return Directory.GetFiles(folder, string.IsNullOrEmpty(pattern) ? "*" : pattern, SearchOption.TopDirectoryOnly);
	}

	public static string[] liw(string folder)
	{
		return lix(folder, "*");
	}

	public static IEnumerable<string> EnumerateFiles(string folder, string pattern)
	{
		return lix(folder, pattern);
	}
}
