using System.Globalization;

/// <summary>
/// Progress of one file operation (OperationRunner.nsn): the worker writes it, the window reads it.
/// </summary>
public sealed class OperationProgress : ILoadProgress
{
	private readonly Counter processed = new Counter();

	private volatile string currentPath = string.Empty;

	private volatile bool cancelled;

	private double percent;

	private long total;

	/// <summary>Where the operation counts what it did (FileListModel.PendingResult).</summary>
	public ResultSet nrh = new ResultSet();

	/// <summary>Show the path of each file while it is worked on (off for a fast run).</summary>
	public bool nri = true;

	/// <summary>Show what the operation did when it has finished (off for a fast run and a load).</summary>
	public bool nro = true;

	/// <summary>A fast run: a short progress display is enough.</summary>
	public bool nrp;

	public double nrk
	{
		get { return percent; }
		set { percent = value; }
	}

	public Counter nrm
	{
		get { return processed; }
	}

	public bool nrr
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
		total = count;
		percent = 0.0;
	}

	public void iyo(string path)
	{
		currentPath = path ?? string.Empty;
	}

	public void iys()
	{
		long done = processed.Value;
		if (total > 0)
		{
			percent = done >= total ? 100.0 : done * 100.0 / total;
		}
	}

	/// <summary>One item is done.</summary>
	public void Advance()
	{
		processed.inl();
		iys();
	}

	public string iyu()
	{
		return string.Format(CultureInfo.InvariantCulture, "{0}/{1} ({2:0}%) {3}{4}", processed.Value, total, percent, currentPath, cancelled ? " [cancelled]" : string.Empty);
	}
}
