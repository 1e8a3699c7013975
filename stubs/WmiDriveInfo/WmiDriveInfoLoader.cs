// Stand-in for the WmiDriveInfo library. That library reads disk information through WMI
// (System.Management), which Mono on Linux does not have (it throws NotImplementedException).
// This stand-in reports this machine's drives as System.IO.DriveInfo lists them: one "disk" per
// ready drive. DriveInfo cannot tell a solid-state drive from a hard disk, so only RAM drives count
// as solid-state (and virtual). It never throws.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using WmiDriveInfo.WmiObjects;

namespace WmiDriveInfo
{
	public sealed class WmiDriveInfoLoader
	{
		private static readonly WmiDriveInfoLoader singleton = new WmiDriveInfoLoader();

		private readonly object sync = new object();

		private Task<WmiDiskDriveInfo[]> loading;

		public static WmiDriveInfoLoader Singleton
		{
			get { return singleton; }
		}

		/// <summary>Starts reading the drives in the background (once).</summary>
		public void LoadHddInfoAsync()
		{
			lock (sync)
			{
				if (loading == null)
				{
					loading = Task.Run(() => Load());
				}
			}
		}

		/// <summary>The disks (waits for the background read).</summary>
		public WmiDiskDriveInfo[] GetWmiDiskDriveInfo()
		{
			LoadHddInfoAsync();
			try
			{
				return loading.Result;
			}
			catch (AggregateException)
			{
				return new WmiDiskDriveInfo[0];
			}
		}

		/// <summary>The roots of the drives on solid-state disks.</summary>
		public string[] GetKnownSsdDriveLetters()
		{
			return GetWmiDiskDriveInfo().Where(disk => disk.IsSsd).SelectMany(disk => disk.RootPaths).ToArray();
		}

		private static WmiDiskDriveInfo[] Load()
		{
			List<WmiDiskDriveInfo> disks = new List<WmiDiskDriveInfo>();
			DriveInfo[] drives;
			try
			{
				drives = DriveInfo.GetDrives();
			}
			catch (Exception)
			{
				return disks.ToArray();
			}
			foreach (DriveInfo drive in drives)
			{
				try
				{
					if (!drive.IsReady || drive.DriveType == DriveType.NoRootDirectory || drive.DriveType == DriveType.Unknown)
					{
						continue;
					}
					bool ram = drive.DriveType == DriveType.Ram;
					disks.Add(new WmiDiskDriveInfo(drive.Name, drive.DriveFormat, ram, ram, new string[] { drive.RootDirectory.FullName }));
				}
				catch (Exception)
				{
				}
			}
			return disks.ToArray();
		}
	}
}
