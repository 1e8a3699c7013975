/// <summary>
/// The extension lists used when Extensions.txt does not give them (".ext", lower case, as NormalizeExtension writes them).
/// </summary>
public static class DefaultExtensions
{
	private static readonly string[] Included =
	{
		".jpg", ".jpeg", ".png", ".gif", ".bmp", ".tif", ".tiff", ".webp", ".heic",
		".mp3", ".wav", ".flac", ".ogg", ".m4a", ".wma",
		".mp4", ".avi", ".mkv", ".mov", ".wmv", ".mpg", ".mpeg",
		".pdf", ".doc", ".docx", ".xls", ".xlsx", ".ppt", ".pptx", ".odt", ".ods", ".rtf", ".txt",
		".zip", ".rar", ".7z", ".iso"
	};

	private static readonly string[] Excluded =
	{
		".exe", ".dll", ".sys", ".drv", ".ocx", ".msi", ".msp", ".cab", ".cat", ".inf", ".ini", ".mui", ".manifest", ".lnk"
	};

	private static readonly string[] Skipped =
	{
		".tmp", ".temp", ".bak", ".log", ".cache", ".part", ".crdownload", ".lock", ".pdb"
	};

	/// <summary>Kinds of files worth searching for duplicates: pictures, music, video, documents, archives.</summary>
	public static string[] IncludedList
	{
		get { return (string[])Included.Clone(); }
	}

	/// <summary>Program and system files, never offered for removal.</summary>
	public static string[] ExcludedList
	{
		get { return (string[])Excluded.Clone(); }
	}

	/// <summary>Temporary and cache files, skipped by the search.</summary>
	public static string[] SkippedList
	{
		get { return (string[])Skipped.Clone(); }
	}
}
