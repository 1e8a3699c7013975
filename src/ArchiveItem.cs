using System.IO;

/// <summary>
/// An entry inside a container file (an archive); ContainerPath is the container's path on disk.
/// </summary>
public abstract class ArchiveItem : ResultEntry
{
	private string container = string.Empty;

	protected ArchiveItem(ResultEntry source)
		: base(source)
	{
	}

	public string ContainerPath
	{
		get { return container; }
		// Never null: a null value is stored as empty.
		set { container = value ?? string.Empty; }
	}

	public override bool IsVirtual
	{
		get { return true; }
	}

	/// <summary>The container's node (the parent of the virtual folder).</summary>
	public override PathNode DiskNode
	{
		get { return Folder.GetParent() ?? Folder; }
	}

	public override bool Exists
	{
		// Checks the container file, so the entry counts as present while its archive exists.
		get { return File.Exists(container); }
	}
}
