/// <summary>
/// Totals over groups (FileListModel.ComputeStats).
/// </summary>
public struct GroupStats
{
	/// <summary>Size of the first item of every group (what stays when the duplicates go).</summary>
	public long FirstSize;

	/// <summary>Size of the first items plus the duplicates.</summary>
	public long TotalSize;

	/// <summary>Number of items (hard links of one file count once).</summary>
	public int ItemCount;

	/// <summary>Items that match the one before them only in part.</summary>
	public int SimilarCount;

	/// <summary>Items whose content is not on the disk (offline).</summary>
	public int OfflineCount;

	/// <summary>Duplicates (items after the first of their group).</summary>
	public int DuplicateCount;
}
