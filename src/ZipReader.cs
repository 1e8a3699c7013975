/*
 * Opens a zip file read-only while letting others read it, and offers its entries and a lookup by
 * name. Disposing the reader closes the archive and, through it, the file stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

public sealed class ZipReader : IDisposable
{
	private readonly ZipArchive archive;

	public ZipReader(string path)
	{
		FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
		try
		{
			archive = new ZipArchive(stream, ZipArchiveMode.Read, false);
		}
		catch
		{
			// No reader owns the stream yet, so it is closed here before the error is rethrown.
			stream.Dispose();
			throw;
		}
	}

	public IEnumerable<ZipArchiveEntry> Entries
	{
		get { return archive.Entries; }
	}

	public ZipArchiveEntry GetEntry(string name)
	{
		// An exact full-name match is tried first; otherwise the first entry whose file name
		// matches ignoring case is returned, so "a.txt" can find "dir/A.txt".
		return archive.GetEntry(name) ?? archive.Entries.FirstOrDefault(entry => string.Equals(entry.Name, name, StringComparison.OrdinalIgnoreCase));
	}

	public void Dispose()
	{
		archive.Dispose();
	}
}
