using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

/// <summary>
/// One file or folder of the results.
/// </summary>
public abstract class ResultEntry
{
	/// <summary>Mono's view of a Unix file (link count, inode); null where the runtime has no Mono.Posix.</summary>
	private static readonly Type UnixFileInfo = Type.GetType("Mono.Unix.UnixFileInfo, Mono.Posix, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756");

	private static readonly PropertyInfo UnixLinkCount = UnixFileInfo?.GetProperty("LinkCount");

	private static readonly PropertyInfo UnixInode = UnixFileInfo?.GetProperty("Inode");

	private string name = string.Empty;

	private PathNode folder = PathNode.Root;

	private PathNode node;

	private DateTime modified;

	private int pathDepth = 1;

	private int versionRevision;

	private EntryVersionLink versionLink;

	private FileVersionInfo versionInfo;

	private bool versionInfoRead;

	public long Size;

	public bool IsSizeEstimated;

	/// <summary>Entries inside the item (a container); -1 for a plain file.</summary>
	public int ItemCount = -1;

	/// <summary>Hard links of the file; -1 when the file system does not tell.</summary>
	public int LinkCount = -1;

	public bool IsDirectory;

	public bool IsChecked;

	/// <summary>Read-only on disk.</summary>
	public bool IsReadOnly;

	/// <summary>The file changed while it was compared.</summary>
	public bool HasWarning;

	/// <summary>Only samples of the content were compared.</summary>
	public bool IsPartial;

	public FileMetadata Metadata;

	/// <summary>Hard-link group (0 = none): items with the same value are one file on disk.</summary>
	public uint LinkGroup;

	/// <summary>Content id: the items of one group of identical files share it.</summary>
	public int ContentId;

	/// <summary>Marked as the copy that is kept while others of its group are checked.</summary>
	public bool IsKeeper;

	/// <summary>Stays while other copies of its group are checked.</summary>
	public bool IsKeeperCandidate;

	/// <summary>The content is not on the disk (offline file).</summary>
	public bool IsOffline;

	/// <summary>Gone from the disk: to be removed from the list.</summary>
	public bool IsRemoved;

	/// <summary>Protected (a system file).</summary>
	public bool IsSystem;

	/// <summary>Rank of the search folder the item was found in (the first folder ranks highest).</summary>
	public int FolderRank;

	protected ResultEntry()
	{
	}

	protected ResultEntry(ResultEntry source)
	{
		name = source.name;
		folder = source.folder;
		modified = source.modified;
		pathDepth = source.pathDepth;
		versionRevision = source.versionRevision;
		versionLink = source.versionLink;
		Size = source.Size;
		IsSizeEstimated = source.IsSizeEstimated;
		ItemCount = source.ItemCount;
		LinkCount = source.LinkCount;
		IsDirectory = source.IsDirectory;
		IsChecked = source.IsChecked;
		IsReadOnly = source.IsReadOnly;
		HasWarning = source.HasWarning;
		IsPartial = source.IsPartial;
		Metadata = source.Metadata;
		LinkGroup = source.LinkGroup;
		ContentId = source.ContentId;
		IsKeeper = source.IsKeeper;
		IsKeeperCandidate = source.IsKeeperCandidate;
		IsOffline = source.IsOffline;
		IsRemoved = source.IsRemoved;
		IsSystem = source.IsSystem;
		FolderRank = source.FolderRank;
	}

	public string Name
	{
		get { return name; }
		set
		{
			name = value ?? string.Empty;
			node = null;
		}
	}

	/// <summary>The extension with its dot ("" when there is none).</summary>
	public string Extension
	{
		get
		{
			int dot = name.LastIndexOf('.');
			return dot < 0 || dot == name.Length - 1 ? string.Empty : name.Substring(dot);
		}
	}

	public PathNode Folder
	{
		get { return folder; }
		set
		{
			folder = value ?? PathNode.Root;
			node = null;
		}
	}

	/// <summary>The node the item belongs to on disk: its folder, or the container of a virtual item.</summary>
	public virtual PathNode DiskNode
	{
		get { return Folder; }
	}

	/// <summary>The item's own path node.</summary>
	public PathNode Node
	{
		get
		{
			PathNode own = node;
			if (own == null)
			{
				own = folder.CreateChild(name);
				node = own;
			}
			return own;
		}
	}

	/// <summary>The item's path node where its folder really is (through a link).</summary>
	public PathNode TargetNode
	{
		get { return folder.IsLinked && folder.LinkTarget != null ? folder.LinkTarget.CreateChild(name) : Node; }
	}

	public PathHelper FullPath
	{
		get { return Node.ToPath(); }
	}

	/// <summary>The path that opens the file itself (through links).</summary>
	public PathHelper TargetPath
	{
		get { return TargetNode.ToPath(); }
	}

	public DateTime Modified
	{
		get { return modified; }
	}

	public virtual bool Exists
	{
		get { return File.Exists(Node.ToString()); }
	}

	/// <summary>Sort key of the folder order.</summary>
	public string FolderSortKey
	{
		get { return folder.ToString(); }
	}

	/// <summary>Depth below the search folder (1 = directly in it).</summary>
	public int PathDepth
	{
		get { return pathDepth; }
	}

	public int VersionRevision
	{
		get { return versionRevision; }
	}

	/// <summary>Virtual: an entry inside a container file.</summary>
	public virtual bool IsVirtual
	{
		get { return false; }
	}

	public EntryVersionLink VersionLink
	{
		get { return versionLink; }
	}

	public bool HasVersionLink
	{
		get { return versionLink != null; }
	}

	public int NewestIndex
	{
		get { return versionLink?.NewestIndex ?? 0; }
	}

	public FileVersionInfo VersionInfo
	{
		get
		{
			if (!versionInfoRead)
			{
				versionInfoRead = true;
				try
				{
					versionInfo = FileVersionInfo.GetVersionInfo(Node.ToString());
				}
				catch (Exception ex) when (ex is IOException || ex is ArgumentException || ex is UnauthorizedAccessException)
				{
					versionInfo = null;
				}
			}
			return versionInfo;
		}
	}

	public string Version
	{
		get { return VersionInfo != null ? VersionInfo.FileVersion : null; }
	}

	/// <summary>Hard links of one file (same link group).</summary>
	public bool IsHardLinkOf(ResultEntry other)
	{
		return other != null && LinkGroup != 0 && LinkGroup == other.LinkGroup;
	}

	/// <summary>The same file on disk: same link group on the same drive.</summary>
	public bool IsSameFileAs(ResultEntry other)
	{
		return IsHardLinkOf(other) && PathNode.AreSame(DriveOf(DiskNode), DriveOf(other.DiskNode));
	}

	/// <summary>The same file, in the same folder.</summary>
	public bool IsSameFileInFolder(ResultEntry other)
	{
		return IsSameFileAs(other) && PathNode.AreSame(folder, other.folder);
	}

	/// <summary>Only similar: in one group, but with other content.</summary>
	public bool IsOnlySimilarTo(ResultEntry other)
	{
		return other != null && ContentId != other.ContentId;
	}

	public EntryVersionInfo GetOrCreateVersionLink()
	{
		if (versionLink == null)
		{
			versionLink = new EntryVersionLink();
		}
		return versionLink;
	}

	public void SetVersionRevision(int revision)
	{
		versionRevision = revision;
	}

	public void SetPathDepth(int depth)
	{
		pathDepth = depth;
	}

	public void SetModified(DateTime time)
	{
		modified = time;
	}

	/// <summary>Reads size, time and attributes from the disk again (refresh: the version data too). A virtual item keeps its data.</summary>
	public void Refresh(bool refresh)
	{
		if (refresh)
		{
			versionInfoRead = false;
		}
		if (IsVirtual)
		{
			return;
		}
		try
		{
			FileInfo info = new FileInfo(TargetNode.ToString());
			if (info.Exists)
			{
				ReadFrom(info);
			}
		}
		catch (Exception ex) when (ex is IOException || ex is ArgumentException || ex is UnauthorizedAccessException || ex is NotSupportedException)
		{
			ErrorReporter.Log(ex, TargetNode.ToString());
		}
	}

	/// <summary>Takes size, time, attributes and hard links (count; the link group is the inode) from a file on disk.</summary>
	internal void ReadFrom(FileInfo info)
	{
		FileAttributes attributes = info.Attributes;
		Size = ScanFilter.SizeOf(info, attributes);
		modified = info.LastWriteTime;
		IsReadOnly = (attributes & FileAttributes.ReadOnly) != 0;
		IsSystem = (attributes & FileAttributes.System) != 0;
		IsOffline = FileAttributeUtil.IsOffline(attributes);
		if (UnixFileInfo != null)
		{
			object unixInfo = Activator.CreateInstance(UnixFileInfo, info.FullName);
			LinkCount = (int)(long)UnixLinkCount.GetValue(unixInfo);
			LinkGroup = LinkCount > 1 ? (uint)(long)UnixInode.GetValue(unixInfo) : 0U;
		}
	}

	public override string ToString()
	{
		return Node.ToString();
	}

	private static PathNode DriveOf(PathNode node)
	{
		PathNode drive = node;
		while (drive != null && drive.GetParent() != null && drive.GetParent() != PathNode.Root)
		{
			drive = drive.GetParent();
		}
		return drive;
	}
}
