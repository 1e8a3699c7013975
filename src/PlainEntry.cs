/// <summary>
/// A file found on disk.
/// </summary>
public sealed class PlainEntry : ResultEntry
{
	public PlainEntry()
	{
	}
}
