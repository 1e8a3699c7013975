using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;

public struct ProgressTimer
{
	private long started;

	public static ProgressTimer hmf()
	{
		ProgressTimer timer = default(ProgressTimer);
		timer.hmh();
		return timer;
	}

	public double nnh
	{
		get { return started == 0 ? 0.0 : (Stopwatch.GetTimestamp() - started) * 1000.0 / Stopwatch.Frequency; }
	}

	public void hmh()
	{
		if (started == 0)
		{
			started = Stopwatch.GetTimestamp();
		}
	}

	public void hmi([CallerMemberName] string caller = null)
	{
		ErrorReporter.lne(string.Format(CultureInfo.InvariantCulture, "[{0}] {1:0.0} ms", caller, nnh));
		started = 0;
	}
}
