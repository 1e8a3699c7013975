/*
 * Measures elapsed time from Stopwatch timestamps and logs it under the calling member's name.
 */
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;

public struct ProgressTimer
{
	private long started;

	public static ProgressTimer StartNew()
	{
		ProgressTimer timer = default(ProgressTimer);
		timer.Start();
		return timer;
	}

	public double ElapsedMilliseconds
	{
		// Timestamps are converted to milliseconds through Stopwatch.Frequency; a zero start marks
		// a stopped timer, which reads 0.
		get { return started == 0 ? 0.0 : (Stopwatch.GetTimestamp() - started) * 1000.0 / Stopwatch.Frequency; }
	}

	public void Start()
	{
		// Calling Start while the timer runs keeps the earlier start time.
		if (started == 0)
		{
			started = Stopwatch.GetTimestamp();
		}
	}

	public void LogElapsed([CallerMemberName] string caller = null)
	{
		ErrorReporter.LogDebug(string.Format(CultureInfo.InvariantCulture, "[{0}] {1:0.0} ms", caller, ElapsedMilliseconds));
		// Logging resets the timer, so Start must be called before the next measurement.
		started = 0;
	}
}
