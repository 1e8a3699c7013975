/// <summary>
/// A file found on disk.
/// </summary>
public sealed class PlainEntry : FileEntry2
{
	public PlainEntry()
	{
	}
}
