using System.Globalization;

/// <summary>
/// Progress of one file operation (OperationRunner.Progress): the worker writes it, the window reads it.
/// </summary>
public sealed class OperationProgress : ILoadProgress
{
	private readonly Counter processed = new Counter();

	private volatile string currentPath = string.Empty;

	private volatile bool cancelled;

	private double percent;

	private long total;

	/// <summary>Where the operation counts what it did (FileListModel.PendingResult).</summary>
	public ResultSet Result = new ResultSet();

	/// <summary>Show the path of each file while it is worked on (off for a fast run).</summary>
	public bool ShowPaths = true;

	/// <summary>Show what the operation did when it has finished (off for a fast run and a load).</summary>
	public bool ShowSummary = true;

	/// <summary>A fast run: a short progress display is enough.</summary>
	public bool FastRun;

	public double Percent
	{
		get { return percent; }
		set { percent = value; }
	}

	public Counter Processed
	{
		get { return processed; }
	}

	public bool IsCancelled
	{
		get { return cancelled; }
	}

	/// <summary>Items the operation will work on.</summary>
	public long Total
	{
		get { return total; }
	}

	/// <summary>The path being worked on.</summary>
	public string CurrentPath
	{
		get { return currentPath; }
	}

	/// <summary>Asks the running operation to stop after the current file.</summary>
	public void Cancel()
	{
		cancelled = true;
	}

	/// <summary>Starts counting for a run over the given number of items.</summary>
	public void Begin(long count)
	{
		// Only the total and the percentage restart. Processed and the cancel flag carry over from
		// an earlier run on the same object.
		total = count;
		percent = 0.0;
	}

	public void ReportPath(string path)
	{
		currentPath = path ?? string.Empty;
	}

	public void UpdatePercent()
	{
		long done = processed.Value;
		if (total > 0)
		{
			// Capped at 100 when more items are counted than announced. With a total of 0 the
			// percentage stays where it was. Example: 3 of 8 gives 37.5.
			percent = done >= total ? 100.0 : done * 100.0 / total;
		}
	}

	/// <summary>One item is done.</summary>
	public void Advance()
	{
		processed.Increment();
		UpdatePercent();
	}

	public string DescribeState()
	{
		// Invariant culture keeps digits and signs the same in every locale. Example: 3 of 8
		// prints "3/8 (38%)" followed by the path.
		return string.Format(CultureInfo.InvariantCulture, "{0}/{1} ({2:0}%) {3}{4}", processed.Value, total, percent, currentPath, cancelled ? " [cancelled]" : string.Empty);
	}
}
