/// <summary>
/// Turns a path into its folder node.
/// </summary>
public interface IPathBuilder
{
	FileEntry3 GetNode(string path);
}
