using System;
using System.IO;

/// <summary>
/// A temporary copy of a file, read instead of the original so that the original stays unlocked; deleted on Dispose.
/// </summary>
public sealed class TempFileHandle : IDisposable
{
	/// <summary>Path of the copy.</summary>
	public readonly string nlq;

	public TempFileHandle(string path)
	{
		nlq = Path.GetTempFileName();
		try
		{
			File.Copy(path, nlq, true);
		}
		catch
		{
			FileCleaner.gzc(nlq);
			throw;
		}
	}

	public void Dispose()
	{
		FileCleaner.gzc(nlq);
	}
}
