using System;
using System.IO;

public static class ms
{
	public static void hkv()
	{
		try
		{
			string folder = PathHelper.ToPath(SearchSettings.DataFolder);
			FileCleaner.gzc(SearchSettings.GetConfigFilePath());
			foreach (string candidate in SearchSettings.GetConfigCandidates())
			{
				FileCleaner.gzc(candidate);
			}
			ErrorReporter.lnj(StringTable.ilu(159) + " reset in '" + folder + "'");
		}
		catch (Exception ex)
		{
			ErrorReporter.lnl(ex, StringTable.ilu(159));
		}
	}

	public static void hkw()
	{
		try
		{
			FileCleaner.gzc(Path.Combine(PathHelper.ToPath(SearchSettings.DataFolder), StringTable.ilu(723)));
			FileCleaner.gzc(Path.Combine(PathHelper.ToPath(AppDirectories.PortableFolder), StringTable.ilu(723)));
		}
		catch (Exception ex)
		{
			ErrorReporter.lnl(ex, StringTable.ilu(723));
		}
	}
}
