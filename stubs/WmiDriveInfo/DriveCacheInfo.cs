// Part of the WmiDriveInfo stand-in (see WmiDriveInfoLoader.cs): what the drive cache keeps for a volume.
using System.Globalization;

namespace WmiDriveInfo.WmiObjects
{
	public sealed class DriveCacheInfo
	{
		public string Model;

		public bool IsSsd;

		public bool IsVirtual;

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0}, SSD: {1}, virtual: {2}", Model ?? string.Empty, IsSsd, IsVirtual);
		}
	}
}
