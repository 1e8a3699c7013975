using System.IO;

/// <summary>
/// An entry inside a container file (an archive); ofy is the container's path on disk.
/// </summary>
public abstract class ArchiveItem : FileEntry2
{
	private string container = string.Empty;

	protected ArchiveItem(FileEntry2 source)
		: base(source)
	{
	}

	public string ofy
	{
		get { return container; }
		set { container = value ?? string.Empty; }
	}

	public override bool ofo
	{
		get { return true; }
	}

	/// <summary>The container's node (the parent of the virtual folder).</summary>
	public override FileEntry3 oep
	{
		get { return Folder.lvb() ?? Folder; }
	}

	public override bool Exists
	{
		get { return File.Exists(container); }
	}
}
