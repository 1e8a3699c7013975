/// <summary>
/// Two file paths, each wrapped as a FilePairSide, plus a settable AccessState; a null path becomes
/// an empty string on its side.
/// </summary>
public sealed class FilePair
{
	private readonly FilePairSide first;

	private readonly FilePairSide second;

	public FilePair(string first, string second)
	{
		this.first = new FilePairSide(first);
		this.second = new FilePairSide(second);
	}

	public FilePairSide First
	{
		get { return first; }
	}

	public FilePairSide Second
	{
		get { return second; }
	}

	public AccessState State { get; set; }
}
