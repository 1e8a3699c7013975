/// <summary>
/// What FileListModel reports to the window that shows it.
/// </summary>
internal interface ViewCallback
{
	/// <summary>Groups loaded (after a scan or a results file).</summary>
	void __n02c8a57afad67dc62877df6d();

	/// <summary>A log line.</summary>
	void __n1b4acaffc390d80ac583f1a2(string message);

	/// <summary>A scan or an operation has finished.</summary>
	void __n2756f424332bcf6f4678dbcc();

	/// <summary>Redraw the list (reset: rebuild the rows).</summary>
	void __n2e4880f6365210e1fcf4dd29(bool reset);

	/// <summary>Check marks changed.</summary>
	void __n36724517e23c07b722bb2786();

	/// <summary>A progress run begins.</summary>
	void __n372b29f9f9d7bb3a10cd635a();

	/// <summary>Show the progress of a running scan or operation.</summary>
	void __n6ada25a68fbc152faab64e84(string caption, ILoadProgress progress);

	/// <summary>A scan starts: clear the view.</summary>
	void __n801e9bea7f6bda521748c8cc();

	/// <summary>The view state was rebuilt.</summary>
	void __n855a926f3c1103cb154f233c();

	/// <summary>A progress step (value).</summary>
	void __n86a8b4d11a4e7fc86457a79e(int value);

	/// <summary>An operation is about to start.</summary>
	void __nae4440ba4af37cc4efd190ba();

	/// <summary>The scan store changed (ItemStore.MessagesAdded).</summary>
	void __nb2549eb89b56d55ba07aca29();

	/// <summary>A job started.</summary>
	void __ncdaad543a8a81cc5d120e9b1(OperationRunner.GroupJob job);

	/// <summary>The progress run ended.</summary>
	void __nd3207914b5c6768e7ee9086c();

	/// <summary>A job finished.</summary>
	void __ne13e231f4a470d1b0c85f311(OperationRunner.Job job);
}
