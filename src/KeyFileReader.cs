using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Windows.Forms;

/// <summary>
/// The program's platform layer: file facts, opening with the shell, clipboard, icons, privileges and the Windows API.
/// </summary>
internal static class KeyFileReader
{
	/// <summary>
	/// SetErrorMode flags: fail critical errors in the calling process instead of prompting, and
	/// show no box when a file cannot be opened.
	/// </summary>
	private const int SemFailCriticalErrors = 0x0001;
	private const int SemNoOpenFileErrorBox = 0x8000;
	private const int ShgfiSmallIcon = 0x0001;

	/// <summary>
	/// Queried once, on first use of IsNtfsVolume. A failed check stays false for the rest of the
	/// process.
	/// </summary>
	private static readonly Lazy<bool> ntfsVolume = new Lazy<bool>(DetectNtfs);

	/// <summary>
	/// Shared placeholder icon handles keyed by pixel size (16 or 32). They are never destroyed, so
	/// callers may keep them.
	/// </summary>
	private static readonly Dictionary<int, IntPtr> placeholderIcons = new Dictionary<int, IntPtr>();

	private static bool IsWindows
	{
		get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
	}

	/// <summary>The process runs with administrator rights.</summary>
	public static bool IsAdministrator
	{
		get { return HasPrivileges(); }
	}

	/// <summary>The system's volume has the NTFS features (hard links, streams) that the busy state relies on.</summary>
	public static bool IsNtfsVolume
	{
		get { return ntfsVolume.Value; }
	}

	/// <summary>The program's console writer, flushed when the main window closes.</summary>
	public static TextWriter Current
	{
		get { return Console.Out; }
	}

	public static bool HasPrivileges()
	{
		if (!IsWindows)
		{
			// Outside Windows only the user named root counts as privileged.
			return Environment.UserName == "root";
		}
		using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
		{
			return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
		}
	}

	public static void CopyToClipboard(string text)
	{
		// Clipboard.SetText throws on null or empty text, so an empty value clears the clipboard
		// instead.
		if (string.IsNullOrEmpty(text))
		{
			Clipboard.Clear();
			return;
		}
		Clipboard.SetText(text);
	}

	/// <summary>Initialises COM on the calling thread (CoInitializeEx(NULL, mode)); Windows only.</summary>
	public static void InitializeCom(int mode, object reserved)
	{
		if (IsWindows)
		{
			// The HRESULT is not checked, so a thread that already has COM set up goes on
			// silently.
			NativeMethods.CoInitializeEx(IntPtr.Zero, mode);
		}
	}

	/// <summary>Keeps Windows from showing critical-error boxes (no disk in drive) while drives are read.</summary>
	public static void SuppressCriticalErrorBoxes()
	{
		if (IsWindows)
		{
			// The previous mode is discarded; the new mode holds for the whole process.
			NativeMethods.SetErrorMode(SemFailCriticalErrors | SemNoOpenFileErrorBox);
		}
	}

	/// <summary>Attributes of a file or folder; (FileAttributes)(-1) when it is missing (or, with ignoreErrors, unreadable).</summary>
	public static FileAttributes GetAttributes(string path, bool ignoreErrors)
	{
		try
		{
			// A missing file or folder yields the sentinel. Other failures, such as access denied,
			// are swallowed only when ignoreErrors is set.
			return File.GetAttributes(path);
		}
		catch (FileNotFoundException)
		{
			return (FileAttributes)(-1);
		}
		catch (DirectoryNotFoundException)
		{
			return (FileAttributes)(-1);
		}
		catch (Exception) when (ignoreErrors)
		{
			return (FileAttributes)(-1);
		}
	}

	/// <summary>Size of a file with its attributes and creation time; -1 when it is missing.</summary>
	public static long GetSizeAndAttributes(string path, out FileAttributes attributes, out DateTime creationTime)
	{
		// FileInfo.Exists is false for a folder, so a folder path also yields -1.
		FileInfo info = new FileInfo(path);
		if (!info.Exists)
		{
			attributes = (FileAttributes)(-1);
			creationTime = DateTime.MinValue;
			return -1L;
		}
		attributes = info.Attributes;
		creationTime = info.CreationTime;
		return info.Length;
	}

	/// <summary>The path is a symbolic link or another reparse point.</summary>
	public static bool IsReparsePoint(string path)
	{
		FileAttributes attributes = GetAttributes(path, true);
		// The sentinel has every bit set, ReparsePoint included, so it is ruled out first;
		// otherwise a missing path would count as a link.
		return attributes != (FileAttributes)(-1) && (attributes & FileAttributes.ReparsePoint) != 0;
	}

	/// <summary>Opens a file, folder or URL with the program the desktop associates with it.</summary>
	public static void OpenWithShell(string path)
	{
		if (!IsWindows)
		{
			// Trailing backslashes are trimmed and the path is quoted as one argument to xdg-open,
			// which is started directly.
			Process.Start(new ProcessStartInfo("xdg-open", "\"" + path.TrimEnd('\\') + "\"") { UseShellExecute = false });
			return;
		}
		// UseShellExecute must be true for a document, folder or URL to open through its
		// association, and .NET Core defaults it to false.
		Process.Start(new ProcessStartInfo(path)
		{
			UseShellExecute = true
		});
	}

	/// <summary>Shows a file in its folder (selected in Explorer on Windows).</summary>
	public static void ShowInFolder(string path)
	{
		if (IsWindows)
		{
			// The program and its argument format come from the string table, with the path
			// substituted into the format.
			Process.Start(StringTable.Get(426), string.Format(StringTable.Get(427), path));
			return;
		}
		// Elsewhere the containing folder is opened, with nothing selected.
		OpenWithShell(Path.GetDirectoryName(path));
	}

	/// <summary>Names of a file's alternate data streams (":name", the main stream as ":"); empty where the file system has none.</summary>
	public static IList<string> GetStreamNames(string path)
	{
		List<string> names = new List<string>();
		if (!IsWindows)
		{
			return names;
		}
		NativeMethods.StreamData data;
		// Info level 0 is the standard stream data. An invalid handle means no streams, no support
		// or no file, and gives an empty list.
		IntPtr handle = NativeMethods.FindFirstStreamW(path, 0, out data, 0);
		if (handle == new IntPtr(-1))
		{
			return names;
		}
		try
		{
			do
			{
				// Native names end in ":$DATA". Cutting those 6 characters turns ":notes:$DATA"
				// into ":notes" and "::$DATA" into ":".
				string name = data.cStreamName ?? string.Empty;
				if (name.EndsWith(":$DATA", StringComparison.OrdinalIgnoreCase))
				{
					name = name.Substring(0, name.Length - 6);
				}
				names.Add(name);
			}
			while (NativeMethods.FindNextStreamW(handle, out data));
		}
		finally
		{
			// The find handle is closed even when the loop throws.
			NativeMethods.FindClose(handle);
		}
		return names;
	}

	/// <summary>SHGetFileInfo; elsewhere than Windows a blank placeholder icon.</summary>
	public static IntPtr GetShellFileInfo(string path, uint attributes, ref ShFileInfo info, uint flags)
	{
		if (IsWindows)
		{
			// The size passed must be the marshalled size of ShFileInfo, which uses the same
			// CharSet as the import.
			return NativeMethods.SHGetFileInfo(path, attributes, ref info, (uint)Marshal.SizeOf(typeof(ShFileInfo)), flags);
		}
		// The small-icon flag picks the 16-pixel placeholder; otherwise the 32-pixel one is used.
		info.hIcon = GetPlaceholderIcon((flags & ShgfiSmallIcon) != 0 ? 16 : 32);
		info.iIcon = 0;
		// A nonzero result stands for success, as SHGetFileInfo reports it.
		return new IntPtr(1);
	}

	/// <summary>Frees an icon handle from GetShellFileInfo (the shared placeholders stay).</summary>
	public static void FreeIcon(IntPtr icon)
	{
		// Outside Windows only shared placeholders are handed out, so nothing is destroyed.
		if (IsWindows && icon != IntPtr.Zero)
		{
			NativeMethods.DestroyIcon(icon);
		}
	}

	private static IntPtr GetPlaceholderIcon(int size)
	{
		// The lock keeps two threads from creating separate handles for one size.
		lock (placeholderIcons)
		{
			IntPtr handle;
			if (!placeholderIcons.TryGetValue(size, out handle))
			{
				using (Bitmap bitmap = new Bitmap(size, size))
				{
					// GetHicon makes a handle that outlives the bitmap, so disposing the bitmap is
					// fine.
					handle = bitmap.GetHicon();
				}
				placeholderIcons[size] = handle;
			}
			return handle;
		}
	}

	private static bool DetectNtfs()
	{
		try
		{
			// This checks the volume that holds the temp folder. Any error, such as an unknown
			// drive type, counts as not NTFS.
			DriveInfo drive = new DriveInfo(Path.GetPathRoot(Path.GetTempPath()));
			return string.Equals(drive.DriveFormat, "NTFS", StringComparison.OrdinalIgnoreCase);
		}
		catch (Exception)
		{
			return false;
		}
	}

	/// <summary>SHFILEINFO.</summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	public struct ShFileInfo
	{
		public IntPtr hIcon;
		public int iIcon;
		public uint dwAttributes;
		/// <summary>
		/// These fixed lengths must match the native SHFILEINFO: 260 characters for the display
		/// name and 80 for the type name.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
		public string szDisplayName;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
		public string szTypeName;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	public class BrowseInfo
	{
		public IntPtr hwndOwner;
		public IntPtr pidlRoot;
		public IntPtr pszDisplayName;
		public string lpszTitle;
		public int ulFlags;
		public BrowseCallbackProc lpfn;
		public IntPtr lParam;
		public int iImage;
	}

	/// <summary>
	/// Methods follow the native vtable order. Reordering them would call the wrong slots.
	/// </summary>
	[ComImport]
	[Guid("00000002-0000-0000-C000-000000000046")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IMalloc
	{
		[PreserveSig]
		IntPtr Alloc(int size);

		[PreserveSig]
		IntPtr Realloc(IntPtr block, int size);

		[PreserveSig]
		void Free(IntPtr block);
	}

	public delegate int BrowseCallbackProc(IntPtr hwnd, int msg, IntPtr lParam, IntPtr lpData);

	public static class NativeMethods
	{
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		internal struct StreamData
		{
			public long StreamSize;
			/// <summary>
			/// The buffer must match WIN32_FIND_STREAM_DATA: MAX_PATH plus 36 characters.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 296)]
			public string cStreamName;
		}

		[DllImport("shell32.dll")]
		public static extern int SHGetSpecialFolderLocation(IntPtr hwnd, int csidl, ref IntPtr pidl);

		[DllImport("shell32.dll")]
		public static extern int SHGetMalloc([Out, MarshalAs(UnmanagedType.LPArray)] IMalloc[] malloc);

		[DllImport("shell32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr SHBrowseForFolder([In] BrowseInfo bi);

		[DllImport("shell32.dll", CharSet = CharSet.Auto)]
		public static extern bool SHGetPathFromIDList(IntPtr pidl, IntPtr buffer);

		[DllImport("shell32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr SHGetFileInfo(string path, uint attributes, ref ShFileInfo info, uint size, uint flags);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr SendMessage(HandleRef hwnd, int msg, int wParam, string lParam);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr SendMessage(HandleRef hwnd, int msg, int wParam, int lParam);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr FindWindowEx(HandleRef parent, IntPtr childAfter, string className, string windowName);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern bool SetWindowText(IntPtr hwnd, string text);

		[DllImport("user32.dll", SetLastError = true)]
		public static extern bool DestroyIcon(IntPtr icon);

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern IntPtr LoadLibrary(string fileName);

		[DllImport("kernel32.dll")]
		public static extern int SetErrorMode(int mode);

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		internal static extern IntPtr FindFirstStreamW(string fileName, int infoLevel, out StreamData data, int flags);

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		internal static extern bool FindNextStreamW(IntPtr findHandle, out StreamData data);

		[DllImport("kernel32.dll")]
		internal static extern bool FindClose(IntPtr findHandle);

		[DllImport("ole32.dll")]
		public static extern int CoInitializeEx(IntPtr reserved, int mode);
	}

	public static class LibraryLoader
	{
		/// <summary>Loads a Windows library; IntPtr.Zero where it cannot be had.</summary>
		public static IntPtr Load(string name)
		{
			// Outside Windows a library counts as unavailable.
			if (!IsWindows)
			{
				return IntPtr.Zero;
			}
			return NativeMethods.LoadLibrary(name);
		}
	}
}
