using System.Collections.Generic;
using System.Linq;
using WmiDriveInfo.WmiObjects;

public static class WmiHelpers
{
	/// <summary>The drive letters on the disk (letters: drive letter -> disk id, as ScanDriver records them).</summary>
	public static IEnumerable<string> GetDriveLetters(WmiDiskDriveInfo disk, Dictionary<string, string> letters)
	{
		if (disk == null || letters == null)
		{
			return Enumerable.Empty<string>();
		}
		return letters.Where(pair => pair.Value == disk.DeviceId).Select(pair => pair.Key).ToList();
	}

	public static string GetModel(WmiDiskDriveInfo disk)
	{
		return disk != null && disk.Model != null ? disk.Model : string.Empty;
	}
}
