/// <summary>
/// Turns a path into its folder node.
/// </summary>
public interface IPathBuilder
{
	/// <summary>
	/// In FolderTree, a null or empty path gives PathNode.Root.
	/// </summary>
	PathNode GetNode(string path);
}
