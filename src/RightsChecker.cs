using System.Security.AccessControl;

public static class RightsChecker
{
	public static bool HasAll(FileSystemRights rights, FileSystemRights flags)
	{
		return (rights & flags) != 0;
	}
}
