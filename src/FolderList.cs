/// <summary>
/// Joins folder paths with semicolons; a null array gives an empty string.
/// </summary>
public static class FolderList
{
	public static string Join(string[] folders)
	{
		return folders == null ? string.Empty : string.Join(";", folders);
	}
}
