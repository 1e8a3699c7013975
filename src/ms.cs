using System;
using System.IO;

public static class ms
{
	public static void hkv()
	{
		try
		{
			string folder = PathHelper.GetPath(SearchSettings.DataFolder);
			FileCleaner.gzc(SearchSettings.GetConfigFilePath());
			foreach (string candidate in SearchSettings.GetConfigCandidates())
			{
				FileCleaner.gzc(candidate);
			}
			ErrorReporter.LogInfo(StringTable.Get(159) + " reset in '" + folder + "'");
		}
		catch (Exception ex)
		{
			ErrorReporter.Log(ex, StringTable.Get(159));
		}
	}

	public static void hkw()
	{
		try
		{
			FileCleaner.gzc(Path.Combine(PathHelper.GetPath(SearchSettings.DataFolder), StringTable.Get(723)));
			FileCleaner.gzc(Path.Combine(PathHelper.GetPath(AppDirectories.nmq), StringTable.Get(723)));
		}
		catch (Exception ex)
		{
			ErrorReporter.Log(ex, StringTable.Get(723));
		}
	}
}
