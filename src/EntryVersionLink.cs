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

	public void __ncb93b080d3519d041bc3af6d(bool changed)
	{
		isChanged = changed;
	}
}
