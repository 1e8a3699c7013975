/*
 * Lists a folder's files without descending into subfolders. A missing or unnamed folder gives an
 * empty array, and an empty pattern becomes *.
 */
using System;
using System.Collections.Generic;
using System.IO;

public static class FileSearch
{
	public static string[] GetFiles(string folder, string pattern)
	{
		if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
		{
			return Array.Empty<string>();
		}
		return Directory.GetFiles(folder, string.IsNullOrEmpty(pattern) ? "*" : pattern, SearchOption.TopDirectoryOnly);
	}

	public static string[] GetFiles(string folder)
	{
		return GetFiles(folder, "*");
	}

	public static IEnumerable<string> EnumerateFiles(string folder, string pattern)
	{
		// The whole array is read before anything is enumerated.
		return GetFiles(folder, pattern);
	}
}
