/*
 * Wraps a path string with platform separators and no trailing separator, plus static helpers that
 * convert, combine, split and compare plain path strings. Every instance passes through the
 * private constructor's Normalize, and a null helper resolves to an empty string.
 */
using System;
using System.IO;

public class PathHelper
{
	private readonly string path;

	private PathHelper(string path)
	{
		this.path = Normalize(path);
	}

	public static PathHelper FromPath(string p)
	{
		return new PathHelper(p);
	}

	public static string GetPath(PathHelper p)
	{
		return p == null ? string.Empty : p.path;
	}

	public static string Resolve(PathHelper p)
	{
		return GetPath(p);
	}

	public static string ResolvePath(PathHelper p)
	{
		return GetPath(p);
	}

	public static PathHelper GetTempFolder()
	{
		return FromPath(Path.GetTempPath());
	}

	public static string Normalize(string p)
	{
		// A null input becomes empty here and is returned unchanged.
		p = WithPlatformSeparators(p);
		string trimmed = p.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
		// Keeps roots whole: "C:\" would trim to "C:" and "/" to "", so the untrimmed text is
		// returned instead.
		if (trimmed.Length == 0 || trimmed.EndsWith(Path.VolumeSeparatorChar.ToString()))
		{
			return p;
		}
		return trimmed;
	}

	public static string ToDisplayPath(string p)
	{
		if (p == null)
		{
			return string.Empty;
		}
		// Checked first because this prefix also starts with \\?\; e.g. \\?\UNC\srv\share drops 8
		// characters and becomes \\srv\share.
		if (p.StartsWith(@"\\?\UNC\", StringComparison.OrdinalIgnoreCase))
		{
			return @"\\" + p.Substring(8);
		}
		if (p.StartsWith(@"\\?\"))
		{
			return p.Substring(4);
		}
		return p;
	}

	public static string CombinePaths(string basePath, string relativePath)
	{
		return Path.Combine(WithPlatformSeparators(basePath), WithPlatformSeparators(relativePath));
	}

	public static string GetFolderName(string p, bool withSeparator)
	{
		p = WithPlatformSeparators(p);
		// GetDirectoryName gives null for a root, which becomes empty; e.g. "/a/b.txt" gives "/a",
		// or "/a/" with withSeparator.
		string folder = p.Length == 0 ? string.Empty : (Path.GetDirectoryName(p) ?? string.Empty);
		if (withSeparator && folder.Length > 0 && folder[folder.Length - 1] != Path.DirectorySeparatorChar)
		{
			folder += Path.DirectorySeparatorChar;
		}
		return folder;
	}

	public static string GetFileName(string p)
	{
		return Path.GetFileName(WithPlatformSeparators(p)) ?? string.Empty;
	}

	public PathHelper Combine(string name)
	{
		return new PathHelper(Path.Combine(path, WithPlatformSeparators(name)));
	}

	public PathHelper GetParent()
	{
		string parent = path.Length == 0 ? null : Path.GetDirectoryName(path);
		// Null for an empty path or a root, since neither has a parent folder.
		return string.IsNullOrEmpty(parent) ? null : new PathHelper(parent);
	}

	public PathHelper GetName()
	{
		return new PathHelper(Path.GetFileName(path));
	}

	public bool IsUnder(string folder, bool caseSensitive)
	{
		return IsWithin(folder, path, false, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
	}

	public bool ContainsOrEquals(PathHelper other)
	{
		return other != null && IsWithin(path, other.path, true, FileNameComparison);
	}

	public bool ContainsText(string query, bool caseSensitive)
	{
		return query != null && path.IndexOf(query, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase) >= 0;
	}

	public override string ToString()
	{
		return path;
	}

	private static StringComparison FileNameComparison
	{
		get
		{
			// A backslash separator is taken to mean Windows, where file names compare
			// case-insensitively.
			return Path.DirectorySeparatorChar == '\\' ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
		}
	}

	private static string WithPlatformSeparators(string p)
	{
		if (string.IsNullOrEmpty(p))
		{
			return string.Empty;
		}
		return Path.DirectorySeparatorChar == '\\' ? p : p.Replace('\\', Path.DirectorySeparatorChar);
	}

	private static bool IsWithin(string folder, string p, bool orSame, StringComparison comparison)
	{
		if (string.IsNullOrEmpty(folder) || string.IsNullOrEmpty(p))
		{
			return false;
		}
		// Trimming separators makes "C:\data\" equal "C:\data"; a root "C:\" trims to "C:" and
		// gets its separator back below.
		string parent = Path.GetFullPath(WithPlatformSeparators(folder)).TrimEnd(Path.DirectorySeparatorChar);
		string child = Path.GetFullPath(WithPlatformSeparators(p)).TrimEnd(Path.DirectorySeparatorChar);
		if (string.Equals(parent, child, comparison))
		{
			return orSame;
		}
		// Appending the separator stops "C:\data" from matching "C:\database".
		return child.StartsWith(parent + Path.DirectorySeparatorChar, comparison);
	}
}
