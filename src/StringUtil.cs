/*
 * Null-tolerant string helpers: most turn a null input into an empty string or array, formatting
 * falls back to the raw pattern on errors, and parsing falls back to a caller default.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

public static class StringUtil
{
	public static bool IsEmpty(string s)
	{
		return string.IsNullOrEmpty(s);
	}

	public static bool HasText(string s)
	{
		return !IsEmpty(s);
	}

	public static bool IsNullOrWhiteSpace(string s)
	{
		return string.IsNullOrWhiteSpace(s);
	}

	public static string AsString(object o)
	{
		return o == null ? string.Empty : (o.ToString() ?? string.Empty);
	}

	public static string EmptyIfNull(string s)
	{
		return s ?? string.Empty;
	}

	public static string Trimmed(string s)
	{
		return s == null ? string.Empty : s.Trim();
	}

	public static string TrimEnd(string s, char c)
	{
		return s == null ? string.Empty : s.TrimEnd(c);
	}

	/// <summary>
	/// Whitespace is trimmed first, then the character, so "  /a/  " with '/' gives "a".
	/// </summary>
	public static string Trim(string s, char c)
	{
		return s == null ? string.Empty : s.Trim().Trim(c);
	}

	/// <summary>
	/// Whitespace is trimmed again after the quotes, so ` " C:\a b " ` becomes "C:\a b".
	/// </summary>
	public static string Clean(string s)
	{
		return s == null ? string.Empty : s.Trim().Trim('"').Trim();
	}

	/// <summary>
	/// Each run of three dots becomes one character, scanning from the left, so "Wait...." gives
	/// "Wait", the ellipsis character, then one dot.
	/// </summary>
	public static string NormalizeEllipsis(string s, char ellipsis)
	{
		return s == null ? string.Empty : s.Replace("...", ellipsis.ToString());
	}

	public static string UriToString(Uri u)
	{
		if (u == null)
		{
			return string.Empty;
		}
		// File URIs yield the local path rather than the file: form.
		return u.IsFile ? u.LocalPath : u.ToString();
	}

	public static bool EqualsIgnoreCase(string a, string b)
	{
		return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
	}

	public static string Join(IEnumerable<string> items, string sep)
	{
		return items == null ? string.Empty : string.Join(sep, items);
	}

	public static string SafeFormat(string fmt, params object[] args)
	{
		if (fmt == null)
		{
			return string.Empty;
		}
		// A pattern whose placeholders don't match the arguments, such as "{1}" with one argument,
		// is returned unformatted instead of throwing.
		try
		{
			return string.Format(CultureInfo.CurrentCulture, fmt, args);
		}
		catch (FormatException)
		{
			return fmt;
		}
	}

	public static string Format(string fmt, object arg)
	{
		return SafeFormat(fmt, arg);
	}

	public static string FormatWith(string fmt, string a)
	{
		return SafeFormat(fmt, a);
	}

	public static string FormatWith(string fmt, string a, string b)
	{
		return SafeFormat(fmt, a, b);
	}

	public static string Format(string fmt, object a, object b, object c)
	{
		return SafeFormat(fmt, a, b, c);
	}

	public static string FormatOrDefault(string fmt, string fallback, object arg)
	{
		// A null argument, or one whose text is empty, is replaced by fallback before formatting.
		string argText = AsString(arg);
		return Format(fmt, HasText(argText) ? argText : fallback);
	}

	public static bool ParseBool(string s, bool def)
	{
		if (s == null)
		{
			return def;
		}
		// After trimming, "1", "0" and, case-insensitively, "true" or "false" are accepted;
		// anything else, such as "yes", returns def.
		s = s.Trim();
		if (s == "1")
		{
			return true;
		}
		if (s == "0")
		{
			return false;
		}
		bool value;
		return bool.TryParse(s, out value) ? value : def;
	}

	public static int ParseInt(string s, int def)
	{
		int value;
		// Uses invariant culture and Integer style: "-5" parses, but "1,000", null or an
		// out-of-range value return def.
		return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : def;
	}

	public static long ParseLong(string s, long def)
	{
		long value;
		return long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : def;
	}

	public static string[] Split(string s, char sep, StringSplitOptions options)
	{
		return s == null ? new string[0] : s.Split(new char[] { sep }, options);
	}

	public static string[] Split(string s, string sep1, string sep2, StringSplitOptions options)
	{
		return s == null ? new string[0] : s.Split(new string[] { sep1, sep2 }, options);
	}

	public static string[] Split(string s, string sep, int count, StringSplitOptions options)
	{
		return s == null ? new string[0] : s.Split(new string[] { sep }, count, options);
	}
}
