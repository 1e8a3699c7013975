/// <summary>
/// Link of an item to the newest version of its file (results file attribute 'newest').
/// </summary>
public sealed class EntryVersionLink : EntryVersionInfo
{
	private bool isChanged;

	/// <summary>The item differs from what the results file recorded.</summary>
	public bool IsChanged
	{
		get { return isChanged; }
	}

	/// <summary>
	/// The flag changes only through this method.
	/// </summary>
	public void SetChanged(bool changed)
	{
		isChanged = changed;
	}
}
