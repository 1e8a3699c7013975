/// <summary>
/// What operations have done (FileListModel.PendingResult / CommittedResult).
/// </summary>
public sealed class ResultSet
{
	public readonly ResultCounters Counters = new ResultCounters();

	/// <summary>A new result holding both.</summary>
	public static ResultSet Combine(ResultSet a, ResultSet b)
	{
		ResultSet merged = new ResultSet();
		merged.Counters.Add(a?.Counters);
		merged.Counters.Add(b?.Counters);
		return merged;
	}
}
