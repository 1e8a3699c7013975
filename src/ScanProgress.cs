using System.Diagnostics;
using System.Globalization;

/// <summary>
/// Progress of a scan (ItemStore.LoadProgress): the path being read, items done of Total, percent, time, cancel.
/// </summary>
public sealed class ScanProgress : ILoadProgress
{
	private readonly Counter processed = new Counter();

	private readonly Stopwatch stopwatch = new Stopwatch();

	private volatile string currentPath = string.Empty;

	private volatile bool cancelled;

	private volatile bool finished;

	private double percent;

	private long total;

	private long startOffsetMs;

	public ScanProgress(bool finished)
	{
		this.finished = finished;
		if (!finished)
		{
			stopwatch.Start();
		}
	}

	public bool IsFinished
	{
		get { return finished; }
	}

	public Stopwatch Stopwatch
	{
		get { return stopwatch; }
	}

	public Counter Processed
	{
		get { return processed; }
	}

	/// <summary>Items to process in the counted phase (0 while it is not known).</summary>
	public long Total
	{
		get { return total; }
	}

	/// <summary>Milliseconds on the stopwatch when the counted phase began.</summary>
	public long StartOffsetMs
	{
		get { return startOffsetMs; }
	}

	public double Percent
	{
		get { return percent; }
		set { percent = value; }
	}

	public bool IsCancelled
	{
		get { return cancelled; }
	}

	/// <summary>Asks the scan to stop.</summary>
	public void Cancel()
	{
		cancelled = true;
	}

	/// <summary>The counted phase begins with this many items.</summary>
	public void BeginCount(long items)
	{
		startOffsetMs = stopwatch.ElapsedMilliseconds;
		total = items;
	}

	public void Finish()
	{
		finished = true;
		stopwatch.Stop();
		currentPath = string.Empty;
	}

	public void ReportPath(string path)
	{
		currentPath = path ?? string.Empty;
	}

	/// <summary>A step is done: the percentage follows the counted items.</summary>
	public void UpdatePercent()
	{
		if (total > 0)
		{
			percent = processed.Value * 100.0 / total;
		}
	}

	public string DescribeState()
	{
		return string.Format(CultureInfo.InvariantCulture, "{0} of {1} items, {2:0.0}%, {3:0.0} s{4}{5}{6}",
			processed.Value, total, percent, stopwatch.Elapsed.TotalSeconds,
			cancelled ? ", cancelled" : string.Empty, finished ? ", finished" : string.Empty,
			currentPath.Length > 0 ? ": " + currentPath : string.Empty);
	}
}
