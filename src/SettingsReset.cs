using System;
using System.IO;

public static class SettingsReset
{
	public static void DeleteSettings()
	{
		// Any failure is logged and not rethrown, so a reset never stops the caller.
		try
		{
			string folder = PathHelper.GetPath(SearchSettings.DataFolder);
			FileCleaner.TryDeleteFile(SearchSettings.GetConfigFilePath());
			// Every candidate config location is removed, not only the path in use.
			foreach (string candidate in SearchSettings.GetConfigCandidates())
			{
				FileCleaner.TryDeleteFile(candidate);
			}
			ErrorReporter.LogInfo(StringTable.Get(159) + " reset in '" + folder + "'");
		}
		catch (Exception ex)
		{
			ErrorReporter.Log(ex, StringTable.Get(159));
		}
	}

	public static void DeleteKeyBindings()
	{
		try
		{
			// Key bindings are deleted from both the data folder and the application folder.
			FileCleaner.TryDeleteFile(Path.Combine(PathHelper.GetPath(SearchSettings.DataFolder), StringTable.Get(723)));
			FileCleaner.TryDeleteFile(Path.Combine(PathHelper.GetPath(AppDirectories.ApplicationFolder), StringTable.Get(723)));
		}
		catch (Exception ex)
		{
			ErrorReporter.Log(ex, StringTable.Get(723));
		}
	}
}
