/*
 * Fills the shared settings map from WMI disk data in a first pass, then builds its result from
 * DriveInfo in a second, independent pass. A drive root is shortened to its first two characters
 * ("C:\" becomes "C:") to form the letter key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WmiDriveInfo;
using WmiDriveInfo.WmiObjects;

/// <summary>
/// Lists the machine's volumes for the drive cache (ScanSettings.RefreshDriveCache) and records which disk
/// each drive letter is on (ScanSettings.DriveLetters: letter -> disk id).
/// </summary>
public sealed class ScanDriver
{
	private readonly WmiDriveInfoLoader loader;

	private readonly ScanSettings settings;

	public ScanDriver(WmiDriveInfoLoader loader, ScanSettings settings)
	{
		this.loader = loader;
		this.settings = settings;
	}

	public ScanResult[] ListVolumes()
	{
		foreach (WmiDiskDriveInfo disk in loader.GetWmiDiskDriveInfo())
		{
			foreach (string root in disk.RootPaths)
			{
				if (root.Length >= 2)
				{
					// The indexer overwrites an earlier disk's id for the same letter instead of
					// throwing, and letters that are gone are never removed here.
					settings.DriveLetters[root.Substring(0, 2)] = disk.DeviceId;
				}
			}
		}
		List<ScanResult> results = new List<ScanResult>();
		foreach (DriveInfo drive in DriveInfo.GetDrives())
		{
			try
			{
				string root = drive.RootDirectory.FullName;
				// A drive that is not ready, has an unknown type or has no root directory is left
				// out of the result.
				if (drive.IsReady && drive.DriveType != DriveType.Unknown && drive.DriveType != DriveType.NoRootDirectory && root.Length >= 2)
				{
					results.Add(new ScanResult { RootPath = root, Path = drive.Name });
				}
			}
			catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
			{
				// A drive that fails with an I/O or access error is logged and skipped; any other
				// exception propagates to the caller.
				ErrorReporter.LogWarning(drive.Name + ": " + ex.Message);
			}
		}
		return results.ToArray();
	}
}
