/*
 * Wraps a full path, storing null as empty, and derives the file name from it on every read.
 */
using System.IO;

public sealed class FilePairSide
{
	private readonly string fullName;

	public FilePairSide(string fullName)
	{
		this.fullName = fullName ?? string.Empty;
	}

	public string FullName
	{
		get { return fullName; }
	}

	public string FileName
	{
		get { return Path.GetFileName(fullName); }
	}
}
