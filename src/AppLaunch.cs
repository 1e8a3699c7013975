using System.IO;

public static class AppLaunch
{
	/// <summary>The folder exists.</summary>
	public static bool gxl(string path)
	{
		return !string.IsNullOrEmpty(path) && Directory.Exists(path);
	}
}
