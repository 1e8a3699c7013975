using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

/// <summary>
/// One file of the results. MainWindow reads it by readable names, FileListModel, IndexFileCodec,
/// PreviewPopup and FilterDialog by short names; paired names reach the same value.
/// </summary>
public abstract class FileEntry2
{
	/// <summary>Mono's view of a Unix file (link count, inode); null where the runtime has no Mono.Posix.</summary>
	private static readonly Type UnixFileInfo = Type.GetType("Mono.Unix.UnixFileInfo, Mono.Posix, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756");

	private static readonly PropertyInfo UnixLinkCount = UnixFileInfo?.GetProperty("LinkCount");

	private static readonly PropertyInfo UnixInode = UnixFileInfo?.GetProperty("Inode");

	private string name = string.Empty;

	private FileEntry3 folder = FileEntry3.luo;

	private FileEntry3 node;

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
	public bool IsFlagged;

	/// <summary>The file changed while it was compared.</summary>
	public bool HasWarning;

	/// <summary>Only samples of the content were compared.</summary>
	public bool IsPartial;

	public FileMetadata Metadata;

	/// <summary>Hard-link group (0 = none): items with the same value are one file on disk.</summary>
	public uint oeu;

	/// <summary>Content id: the items of one group of identical files share it.</summary>
	public int oev;

	/// <summary>Marked as the copy that is kept while others of its group are checked.</summary>
	public bool ofc;

	/// <summary>Stays while other copies of its group are checked.</summary>
	public bool ofd;

	/// <summary>The content is not on the disk (offline file).</summary>
	public bool ofi;

	/// <summary>Gone from the disk: to be removed from the list.</summary>
	public bool ofm;

	/// <summary>Protected (a system file).</summary>
	public bool ofn;

	/// <summary>Rank of the search folder the item was found in (the first folder ranks highest).</summary>
	public int oft;

	protected FileEntry2()
	{
	}

	protected FileEntry2(FileEntry2 source)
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
		IsFlagged = source.IsFlagged;
		HasWarning = source.HasWarning;
		IsPartial = source.IsPartial;
		Metadata = source.Metadata;
		oeu = source.oeu;
		oev = source.oev;
		ofc = source.ofc;
		ofd = source.ofd;
		ofi = source.ofi;
		ofm = source.ofm;
		ofn = source.ofn;
		oft = source.oft;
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

	public FileEntry3 Folder
	{
		get { return folder; }
		set
		{
			folder = value ?? FileEntry3.luo;
			node = null;
		}
	}

	/// <summary>The node the item belongs to on disk: its folder, or the container of a virtual item.</summary>
	public virtual FileEntry3 oep
	{
		get { return Folder; }
	}

	/// <summary>The item's own path node.</summary>
	public FileEntry3 oeo
	{
		get
		{
			FileEntry3 own = node;
			if (own == null)
			{
				own = folder.lva(name);
				node = own;
			}
			return own;
		}
	}

	/// <summary>The item's path node where its folder really is (through a link).</summary>
	public FileEntry3 oen
	{
		get { return folder.oil && folder.oin != null ? folder.oin.lva(name) : oeo; }
	}

	public PathHelper FullPath
	{
		get { return oeo.lvm(); }
	}

	/// <summary>The path that opens the file itself (through links).</summary>
	public PathHelper TargetPath
	{
		get { return oen.lvm(); }
	}

	public DateTime Modified
	{
		get { return modified; }
	}

	public virtual bool Exists
	{
		get { return File.Exists(oeo.ToString()); }
	}

	/// <summary>Sort key of the folder order.</summary>
	public string oel
	{
		get { return folder.ToString(); }
	}

	/// <summary>Depth below the search folder (1 = directly in it).</summary>
	public int oex
	{
		get { return pathDepth; }
	}

	public int ofp
	{
		get { return versionRevision; }
	}

	/// <summary>Virtual: an entry inside a container file.</summary>
	public virtual bool ofo
	{
		get { return false; }
	}

	public EntryVersionLink ofw
	{
		get { return versionLink; }
	}

	public bool ofx
	{
		get { return versionLink != null; }
	}

	public int oew
	{
		get { return versionLink != null ? versionLink.ogh : 0; }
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
					versionInfo = FileVersionInfo.GetVersionInfo(oeo.ToString());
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
	public bool __n8cf230a8f7146c639903969e(FileEntry2 other)
	{
		return other != null && oeu != 0 && oeu == other.oeu;
	}

	/// <summary>The same file on disk: same link group on the same drive.</summary>
	public bool __n4c4e5f05420ff3f425f7251c(FileEntry2 other)
	{
		return __n8cf230a8f7146c639903969e(other) && FileEntry3.lvt(DriveOf(oep), DriveOf(other.oep));
	}

	/// <summary>The same file, in the same folder.</summary>
	public bool __n52632473645401c963648d62(FileEntry2 other)
	{
		return __n4c4e5f05420ff3f425f7251c(other) && FileEntry3.lvt(folder, other.folder);
	}

	/// <summary>Only similar: in one group, but with other content.</summary>
	public bool __n1dbba4b6dc9fa0f99c147409(FileEntry2 other)
	{
		return other != null && oev != other.oev;
	}

	public EntryVersionInfo __n4a20e4e1475ae00c64c66e2b()
	{
		if (versionLink == null)
		{
			versionLink = new EntryVersionLink();
		}
		return versionLink;
	}

	public void __n3fb0d664f63d0d53b6718f8d(int revision)
	{
		versionRevision = revision;
	}

	public void __na342f6238670f1a5d3e238c6(int depth)
	{
		pathDepth = depth;
	}

	public void __nfd4f0df242f7f66004407361(DateTime time)
	{
		modified = time;
	}

	/// <summary>Reads size, time and attributes from the disk again (refresh: the version data too). A virtual item keeps its data.</summary>
	public void __nf5323250ece1e6672f0e451d(bool refresh)
	{
		if (refresh)
		{
			versionInfoRead = false;
		}
		if (ofo)
		{
			return;
		}
		try
		{
			FileInfo info = new FileInfo(oen.ToString());
			if (info.Exists)
			{
				ReadFrom(info);
			}
		}
		catch (Exception ex) when (ex is IOException || ex is ArgumentException || ex is UnauthorizedAccessException || ex is NotSupportedException)
		{
			ErrorReporter.Log(ex, oen.ToString());
		}
	}

	/// <summary>Takes size, time, attributes and hard links (count; the link group is the inode) from a file on disk.</summary>
	internal void ReadFrom(FileInfo info)
	{
		FileAttributes attributes = info.Attributes;
		Size = ScanFilter.SizeOf(info, attributes);
		modified = info.LastWriteTime;
		IsFlagged = (attributes & FileAttributes.ReadOnly) != 0;
		ofn = (attributes & FileAttributes.System) != 0;
		ofi = vw.lkk(attributes);
		if (UnixFileInfo != null)
		{
			object unixInfo = Activator.CreateInstance(UnixFileInfo, info.FullName);
			LinkCount = (int)(long)UnixLinkCount.GetValue(unixInfo);
			oeu = LinkCount > 1 ? (uint)(long)UnixInode.GetValue(unixInfo) : 0U;
		}
	}

	public override string ToString()
	{
		return oeo.ToString();
	}

	private static FileEntry3 DriveOf(FileEntry3 node)
	{
		FileEntry3 drive = node;
		while (drive != null && drive.lvb() != null && drive.lvb() != FileEntry3.luo)
		{
			drive = drive.lvb();
		}
		return drive;
	}
}
