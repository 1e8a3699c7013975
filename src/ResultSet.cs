/// <summary>
/// What operations have done (FileListModel.PendingResult / CommittedResult).
/// </summary>
public sealed class ResultSet
{
	public readonly ResultCounters nsd = new ResultCounters();

	/// <summary>A new result holding both.</summary>
	public static ResultSet jbe(ResultSet a, ResultSet b)
	{
		ResultSet merged = new ResultSet();
		merged.nsd.Add(a != null ? a.nsd : null);
		merged.nsd.Add(b != null ? b.nsd : null);
		return merged;
	}
}
