using System;
using System.IO;

/// <summary>
/// A temporary copy of a file, read instead of the original so that the original stays unlocked; deleted on Dispose.
/// </summary>
public sealed class TempFileHandle : IDisposable
{
	/// <summary>Path of the copy.</summary>
	public readonly string CopyPath;

	public TempFileHandle(string path)
	{
		// GetTempFileName already creates an empty file, which is why the copy must overwrite.
		CopyPath = Path.GetTempFileName();
		try
		{
			File.Copy(path, CopyPath, true);
		}
		catch
		{
			// The placeholder is removed if the copy fails, then the exception is rethrown.
			FileCleaner.TryDeleteFile(CopyPath);
			throw;
		}
	}

	public void Dispose()
	{
		FileCleaner.TryDeleteFile(CopyPath);
	}
}
