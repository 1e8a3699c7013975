/*
 * Opens a FileStream. On Windows, a path with a colon past the drive letter, such as a named
 * stream, goes straight to CreateFile; any other path uses the normal constructor.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

public static class FileOpener
{
	private const uint GenericRead = 0x80000000;
	private const uint GenericWrite = 0x40000000;

	public static FileStream Open(string path, FileMode mode, FileAccess access, FileShare share)
	{
		if (Path.DirectorySeparatorChar == '\\' && path != null && path.Length > 2 && path.IndexOf(':', 2) > 0 && mode != FileMode.Append)
		{
			uint desiredAccess = ((access & FileAccess.Read) != 0 ? GenericRead : 0) | ((access & FileAccess.Write) != 0 ? GenericWrite : 0);
			// FileMode values match CreateFile's creation dispositions, so the cast passes them
			// through unchanged. Append has no such match and is excluded above.
			SafeFileHandle handle = CreateFile(path, desiredAccess, (uint)(share & ~FileShare.Inheritable), IntPtr.Zero, (uint)mode, 0, IntPtr.Zero);
			if (handle.IsInvalid)
			{
				int result = Marshal.GetHRForLastWin32Error();
				handle.Dispose();
				Marshal.ThrowExceptionForHR(result);
				// ThrowExceptionForHR does nothing for a success code, so this line still reports
				// the failure.
				throw new IOException(path);
			}
			return new FileStream(handle, access);
		}
		return new FileStream(path, mode, access, share);
	}

	[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
	private static extern SafeFileHandle CreateFile(string fileName, uint desiredAccess, uint shareMode, IntPtr securityAttributes, uint creationDisposition, uint flagsAndAttributes, IntPtr templateFile);
}
