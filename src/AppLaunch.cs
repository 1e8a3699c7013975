/*
 * Reports whether a path names an existing folder; a null or empty path never does.
 */
using System.IO;

public static class AppLaunch
{
	/// <summary>The folder exists.</summary>
	public static bool FolderExists(string path)
	{
		return !string.IsNullOrEmpty(path) && Directory.Exists(path);
	}
}
