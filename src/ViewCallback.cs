/// <summary>
/// What FileListModel reports to the window that shows it.
/// </summary>
internal interface ViewCallback
{
	/// <summary>Groups loaded (after a scan or a results file).</summary>
	void OnGroupsLoaded();

	/// <summary>A log line.</summary>
	void ReportMessage(string message);

	/// <summary>A scan or an operation has finished.</summary>
	void OnWorkFinished();

	/// <summary>Redraw the list (reset: rebuild the rows).</summary>
	void RedrawList(bool reset);

	/// <summary>Check marks changed.</summary>
	void OnChecksChanged();

	/// <summary>A progress run begins.</summary>
	void OnProgressStarted();

	/// <summary>Show the progress of a running scan or operation.</summary>
	void ShowProgress(string caption, ILoadProgress progress);

	/// <summary>A scan starts: clear the view.</summary>
	void OnScanStarting();

	/// <summary>The view state was rebuilt.</summary>
	void OnViewStateRebuilt();

	/// <summary>A progress step (value).</summary>
	void SetProgressValue(int value);

	/// <summary>An operation is about to start.</summary>
	void OnOperationStarting();

	/// <summary>The scan store changed (ItemStore.MessagesAdded).</summary>
	void OnScanMessages();

	/// <summary>A job started.</summary>
	void OnJobStarted(OperationRunner.GroupJob job);

	/// <summary>The progress run ended.</summary>
	void OnProgressEnded();

	/// <summary>A job finished.</summary>
	void OnJobFinished(OperationRunner.Job job);
}
