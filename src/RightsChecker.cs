using System.Security.AccessControl;

public static class RightsChecker
{
	/// <summary>Whether the rights hold any of the flags (the rights editor asks it of the special rights' mask, whose bits no entry holds all of).</summary>
	public static bool HasAny(FileSystemRights rights, FileSystemRights flags)
	{
		return (rights & flags) != 0;
	}
}
