/*
 * File system helpers that check whether a file or folder exists, move either kind, delete a file
 * after clearing its attributes, and write or read text in a named stream addressed as path:name,
 * opened through FileOpener.
 */
using System;
using System.IO;
using System.Text;

public static class FileCleaner
{
	public static bool PathExists(string path)
	{
		return !string.IsNullOrEmpty(path) && (File.Exists(path) || Directory.Exists(path));
	}

	public static void Move(string from, string to)
	{
		if (Directory.Exists(from))
		{
			Directory.Move(from, to);
		}
		else
		{
			File.Move(from, to);
		}
	}

	public static bool TryDeleteFile(string path)
	{
		try
		{
			if (File.Exists(path))
			{
				// Clearing the attributes first lets a read-only file be deleted.
				File.SetAttributes(path, FileAttributes.Normal);
				File.Delete(path);
			}
			// This is also true when the file never existed, and false while it is still there.
			return !File.Exists(path);
		}
		catch (Exception ex)
		{
			ErrorReporter.LogDebug(ex.Message + " '" + path + "'");
			return false;
		}
	}

	public static void WriteStream(string path, string streamName, string data)
	{
		// Create replaces any earlier stream content, and the writer adds no byte order mark.
		using (FileStream stream = FileOpener.Open(path + ":" + streamName, FileMode.Create, FileAccess.Write, FileShare.None))
		using (StreamWriter writer = new StreamWriter(stream, new UTF8Encoding(false)))
		{
			writer.Write(data ?? string.Empty);
		}
	}

	public static string ReadStream(string path, string streamName, bool throwOnError)
	{
		try
		{
			using (FileStream stream = FileOpener.Open(path + ":" + streamName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
			{
				return reader.ReadToEnd();
			}
		}
		catch (Exception) when (!throwOnError)
		{
			return null;
		}
	}
}
