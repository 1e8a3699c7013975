/// <summary>
/// Progress and cancellation of a scan, a load or an operation.
/// </summary>
public interface ILoadProgress
{
	/// <summary>Progress in percent.</summary>
	double Percent { get; set; }

	/// <summary>Items processed.</summary>
	Counter Processed { get; }

	/// <summary>Cancelled.</summary>
	bool IsCancelled { get; }

	/// <summary>Reports the path being worked on.</summary>
	void ReportPath(string path);

	/// <summary>Reports that a step is done.</summary>
	void UpdatePercent();

	/// <summary>A text describing the current state (for the crash report).</summary>
	string DescribeState();
}
