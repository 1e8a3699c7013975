/*
 * A 64-bit counter read and raised with Interlocked. The static tests count a null counter as
 * zero, so IsBelow(null, 1) and HasReached(null, 0) are both true.
 */
using System.Globalization;
using System.Threading;

public sealed class Counter
{
	private long value;

	public long Value
	{
		get { return Interlocked.Read(ref value); }
	}

	public long Increment()
	{
		return Interlocked.Increment(ref value);
	}

	public static bool IsBelow(Counter counter, long limit)
	{
		return (counter?.Value ?? 0) < limit;
	}

	public static bool HasReached(Counter counter, long total)
	{
		return (counter?.Value ?? 0) >= total;
	}

	public override string ToString()
	{
		return Value.ToString(CultureInfo.CurrentCulture);
	}
}
