using System.IO;

public static class FileAttributeUtil
{
	private const FileAttributes RecallOnOpen = (FileAttributes)0x40000;

	private const FileAttributes RecallOnDataAccess = (FileAttributes)0x400000;

	/// <summary>The attributes say the content is not on the disk (offline or a cloud placeholder).</summary>
	public static bool IsOffline(FileAttributes attributes)
	{
		// True when any one of the three flags is set; a plain file on disk gives false.
		return (attributes & (FileAttributes.Offline | RecallOnOpen | RecallOnDataAccess)) != 0;
	}
}
