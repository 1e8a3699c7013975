/*
 * Resolves files and paths against the install folder, which is captured once from the app
 * domain's base directory, and against the settings' data folder.
 */
using System;
using System.IO;
using System.Linq;

public static class AppDirectories
{
	private static readonly PathHelper InstallFolder = PathHelper.FromPath(AppDomain.CurrentDomain.BaseDirectory);

	public static PathHelper ApplicationFolder
	{
		get
		{
			return InstallFolder;
		}
	}

	public static PathHelper DataFolder
	{
		get
		{
			return PathHelper.FromPath(SearchSettings.AppDataFolderPath);
		}
	}

	public static string GetFilePath(string name, bool searchSubfolders)
	{
		if (string.IsNullOrEmpty(name))
		{
			return null;
		}
		try
		{
			string folder = PathHelper.GetPath(ApplicationFolder);
			string file = Path.Combine(folder, name);
			if (File.Exists(file))
			{
				return file;
			}
			if (searchSubfolders && Directory.Exists(folder))
			{
				// Only the file-name part of name is searched in every subfolder, and the first
				// match in enumeration order wins.
				return Directory.EnumerateFiles(folder, Path.GetFileName(name), SearchOption.AllDirectories).FirstOrDefault();
			}
		}
		catch (Exception)
		{
		}
		// Any failure, such as an unreadable subfolder, also ends here as null.
		return null;
	}

	public static string ExpandPath(string path)
	{
		if (string.IsNullOrEmpty(path))
		{
			return string.Empty;
		}
		int index = path.IndexOf("%base_dir%", StringComparison.OrdinalIgnoreCase);
		if (index >= 0)
		{
			// Only the first %base_dir%, case ignored, is replaced before environment variables
			// expand: "%BASE_DIR%\x" becomes the install folder followed by "\x".
			path = path.Substring(0, index) + PathHelper.GetPath(ApplicationFolder) + path.Substring(index + "%base_dir%".Length);
		}
		return Environment.ExpandEnvironmentVariables(path);
	}
}
