/// <summary>
/// Extra information shown with an item (the comment column).
/// </summary>
public sealed class FileMetadata
{
	public string Comment;
}
