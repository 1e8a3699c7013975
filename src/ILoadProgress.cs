/// <summary>
/// Progress and cancellation of a scan, a load or an operation.
/// </summary>
public interface ILoadProgress
{
	/// <summary>Progress in percent.</summary>
	double nrk { get; set; }

	/// <summary>Items processed.</summary>
	Counter nrm { get; }

	/// <summary>Cancelled.</summary>
	bool nrr { get; }

	/// <summary>Reports the path being worked on.</summary>
	void iyo(string path);

	/// <summary>Reports that a step is done.</summary>
	void iys();

	/// <summary>A text describing the current state (for the crash report).</summary>
	string iyu();
}
