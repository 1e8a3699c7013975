/// <summary>
/// An entry of a results file that lies inside a container: its folder is the virtual node
/// "container|inner path" (ContainerPath = container path, InnerPath = inner path).
/// </summary>
public sealed class ReferenceEntry : ArchiveItem
{
	private string innerPath = string.Empty;

	public ReferenceEntry(ResultEntry source)
		: base(source)
	{
	}

	public string InnerPath
	{
		get { return innerPath; }
		set { innerPath = value ?? string.Empty; }
	}

	/// <summary>Takes container and inner path from the entry's virtual folder.</summary>
	public void ReadPathsFromFolder()
	{
		PathNode containerNode = Folder.GetParent();
		ContainerPath = containerNode != null ? containerNode.ToString() : string.Empty;
		string folderText = Folder.ToString();
		int bar = folderText.IndexOf('|');
		InnerPath = bar < 0 ? string.Empty : folderText.Substring(bar + 1);
	}

	/// <summary>The virtual folder node for an inner path of a container file.</summary>
	public static PathNode CreateVirtualFolder(IPathBuilder builder, string containerPath, string inner)
	{
		PathNode containerNode = builder.GetNode(containerPath);
		PathNode folder = new PathNode(containerNode, containerNode.ToString() + "|" + (inner ?? string.Empty));
		folder.IsVirtualFolder = true;
		return folder;
	}
}
