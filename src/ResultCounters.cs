using System.Threading;

/// <summary>
/// Counters of an operation's result: runs started and items handled.
/// </summary>
public sealed class ResultCounters
{
	private int operations;

	private long items;

	public int Operations
	{
		get { return Volatile.Read(ref operations); }
	}

	public long Items
	{
		get { return Interlocked.Read(ref items); }
	}

	/// <summary>One run started.</summary>
	public void AddOperation()
	{
		Interlocked.Increment(ref operations);
	}

	/// <summary>Items handled.</summary>
	public void AddItems(int count)
	{
		Interlocked.Add(ref items, count);
	}

	internal void Add(ResultCounters other)
	{
		if (other == null)
		{
			return;
		}
		Interlocked.Add(ref operations, other.Operations);
		Interlocked.Add(ref items, other.Items);
	}
}
