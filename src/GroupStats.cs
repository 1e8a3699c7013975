/// <summary>
/// Totals over groups (FileListModel.ComputeStats).
/// </summary>
public struct GroupStats
{
	/// <summary>Size of the first item of every group (what stays when the duplicates go).</summary>
	public long jlv;

	/// <summary>Size of the first items plus the duplicates.</summary>
	public long jlw;

	/// <summary>Number of items (hard links of one file count once).</summary>
	public int jlx;

	/// <summary>Items that match the one before them only in part.</summary>
	public int jly;

	/// <summary>Items whose content is not on the disk (offline).</summary>
	public int jlz;

	/// <summary>Duplicates (items after the first of their group).</summary>
	public int jma;
}
