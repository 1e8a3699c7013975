// Part of the WmiDriveInfo stand-in (see WmiDriveInfoLoader.cs): a disk as System.IO.DriveInfo describes it.
namespace WmiDriveInfo.WmiObjects
{
	public sealed class WmiDiskDriveInfo
	{
		private readonly string deviceId;

		private readonly string model;

		private readonly bool isSsd;

		private readonly bool isVirtual;

		private readonly string[] rootPaths;

		public WmiDiskDriveInfo(string deviceId, string model, bool isSsd, bool isVirtual, string[] rootPaths)
		{
			this.deviceId = deviceId ?? string.Empty;
			this.model = model ?? string.Empty;
			this.isSsd = isSsd;
			this.isVirtual = isVirtual;
			this.rootPaths = rootPaths ?? new string[0];
		}

		public string DeviceId
		{
			get { return deviceId; }
		}

		/// <summary>DriveInfo has no disk model; the file system's name stands in.</summary>
		public string Model
		{
			get { return model; }
		}

		public bool IsSsd
		{
			get { return isSsd; }
		}

		public bool IsVirtual
		{
			get { return isVirtual; }
		}

		/// <summary>Where the disk's volumes are mounted ("C:\", "/home").</summary>
		public string[] RootPaths
		{
			get { return rootPaths; }
		}
	}
}
