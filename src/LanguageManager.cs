/*
 * Finds translation files in several folders, loads the newest copy of a requested language, and
 * applies it to the message table and any open windows. Plain text language files and ".xml"
 * entries inside zip packages are found by GetAvailableLanguages, which records each path with its
 * timestamp in fileDates. ReadLanguageText can only find files that are already in that index, so
 * ApplyLanguage runs a scan first when the index is empty. Default strings are built lazily by
 * having Messages and a set of forms export their texts, and SetLanguage merges those defaults
 * into a parsed translation before publishing it. LicenseInfo decrypts a key file into attribute
 * values that decide the trial flag, and FeatureFlags reports permissions that read as false for a
 * null instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;

/// <summary>
/// Static language state shared by every caller; the members marked Synchronized lock on the type,
/// so building the defaults and switching languages are serialised.
/// </summary>
internal static class LanguageManager
{
	/// <summary>
	/// The active translation table that Translate uses; null means the defaults are used.
	/// </summary>
	public static Dictionary<string, string> Overrides;
	private static Dictionary<string, string> defaultStrings;
	/// <summary>
	/// True while EnsureDefaultStrings is filling the defaults; during that time Translate returns
	/// empty text instead of reading a half-built table.
	/// </summary>
	private static bool isLoading;
	/// <summary>
	/// Keys read from a parsed language file; the percent signs are part of the key text.
	/// </summary>
	private const string AboutTranslationKey = "%about_translation%";
	private const string DescriptionKey = "%Description%";
	private const string LanguageCodeKey = "%language_code%";
	private const string VersionKey = "%version%";
	private const string DateKey = "%date%";
	/// <summary>
	/// Builds the defaults on first access, so any read of this property can construct forms.
	/// </summary>
	public static Dictionary<string, string> DefaultStrings
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			if (defaultStrings == null)
			{
				EnsureDefaultStrings();
			}
			return defaultStrings;
		}
	}
	/// <summary>
	/// Newest zip package that opened successfully during a scan, or null if no scan found one.
	/// </summary>
	public static FileInfo LatestFile
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return (from file in packageFiles
				orderby file.LastWriteTimeUtc descending
				select file).FirstOrDefault();
		}
	}
	public static bool IsLoading
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return isLoading;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		private set
		{
			isLoading = value;
		}
	}
	/// <summary>
	/// Holds a "%base_dir%" placeholder, which AppDirectories.ExpandPath expands and LanguageFolder
	/// strips to get a relative "language" folder.
	/// </summary>
	public static readonly string PackageFolderName = "%base_dir%\\language";
	/// <summary>
	/// Used both as the search suffix for packages and as the marker that shows an indexed path
	/// points inside a package.
	/// </summary>
	public static readonly string PackageFileName = ".zip";
	/// <summary>
	/// Maps each found path to its write time; for a package entry, the key is the package path
	/// combined with the entry name.
	/// </summary>
	private static readonly Dictionary<string, DateTime> fileDates = new Dictionary<string, DateTime>();
	private static readonly List<FileInfo> packageFiles = new List<FileInfo>();
	public static string RequestedLanguage = "(Default language)";
	public static string LanguageCode = "en";
	/// <summary>
	/// True when either the OS culture or the current LanguageCode is Arabic, Hebrew or Persian;
	/// for example, an English UI running on Arabic Windows still returns true.
	/// </summary>
	public static bool IsRightToLeftLanguage()
	{
		string systemLanguage = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
		bool isRightToLeft = systemLanguage == "ar" || systemLanguage == "he" || systemLanguage == "fa";
		if (!isRightToLeft)
		{
			string currentCode = LanguageCode;
			isRightToLeft = currentCode == "ar" || currentCode == "he" || currentCode == "fa";
		}
		return isRightToLeft;
	}
	/// <summary>
	/// Yields the main window if one exists, then a new instance of each dialog; the iterator is
	/// lazy, so each dialog is created only as it is enumerated, and the caller disposes it.
	/// </summary>
	private static IEnumerable<IFilterDialog> GetLocalizableComponents()
	{
		if (MainWindow.Instance != null)
		{
			yield return MainWindow.Instance;
		}
		yield return new FilterDialog();
		yield return new NewSearchDialog(null);
		yield return new SortDialog(null, null);
		yield return new ActivationDialog();
		yield return new SearchForm();
		yield return new RenameGroupDialog(null);
		yield return new RightsEditorForm(null);
		yield return new CopyTargetDialog(true);
		yield return new LogViewerForm();
		yield return new ToolEditDialog("", "");
		yield return new KeyBindingsDialog(null);
		yield return new ExtToolsForm(null);
		yield return new AboutForm();
		yield return new OwnedToolWindow(null);
	}
	/// <summary>
	/// Scans four folders in turn: the expanded package folder, the install folder, the language
	/// subfolder of the data folder, and the data folder itself. Missing folders are skipped. The
	/// result is the distinct language names, compared without regard to case. fileDates is filled
	/// as a side effect. Any failure that is not caught per file gives an empty sequence.
	/// </summary>
	public static IEnumerable<string> GetAvailableLanguages()
	{
		try
		{
			PathHelper installFolder = AppDirectories.ApplicationFolder;
			PathHelper[] searchFolders = new PathHelper[4]
			{
				PathHelper.FromPath(AppDirectories.ExpandPath(PackageFolderName)),
				installFolder,
				LanguageFolder(SearchSettings.DataFolder),
				SearchSettings.DataFolder
			};
			List<string> languages = new List<string>();
			ProgressTimer timer = ProgressTimer.StartNew();
			foreach (PathHelper folder in searchFolders)
			{
				if (!Directory.Exists(PathHelper.GetPath(folder)))
				{
					continue;
				}
				// Keeps only files whose first non-whitespace character is not '<'; see
				// IsLanguageFile.
				string[] files = FileSearch.GetFiles(PathHelper.GetPath(folder), "*" + StringTable.Get(2225)).Where(IsLanguageFile).ToArray();
				foreach (string file in files)
				{
					try
					{
						// Every matching file gets a timestamp, including files whose names start
						// with '_', which are left out of the list below.
						fileDates[file] = File.GetLastWriteTime(file);
					}
					catch (Exception ex)
					{
						ErrorReporter.Log("[UpdateLanguages] " + ex.Message + "! (" + file + ")");
					}
				}
				// Trimmed file name without extension, so a file named "_template" is indexed but
				// never offered as a language.
				IEnumerable<string> fileLanguages = from path in files
					select StringUtil.Trimmed(Path.GetFileNameWithoutExtension(path)) into name
					where !name.StartsWith("_", StringComparison.Ordinal)
					select name;
				languages.AddRange(fileLanguages);
				foreach (string package in FileSearch.GetFiles(PathHelper.GetPath(folder), "*" + PackageFileName))
				{
					PathHelper packagePath = PathHelper.FromPath(package);
					try
					{
						using (ZipReader zipReader = new ZipReader(PathHelper.GetPath(packagePath)))
						{
							// Only entries ending in ".xml" count as languages, and their names
							// are not filtered for '_'.
							List<ZipArchiveEntry> xmlEntries = (from entry in zipReader.Entries
								where entry.Name.EndsWith(".xml", StringComparison.OrdinalIgnoreCase)
								select entry).ToList();
							foreach (ZipArchiveEntry zipArchiveEntry in xmlEntries)
							{
								// The combined key contains ".zip", which ReadLanguageText uses to
								// split it back into the package file and the entry name.
								fileDates[PathHelper.GetPath(packagePath.Combine(zipArchiveEntry.Name))] = zipArchiveEntry.LastWriteTime.DateTime;
							}
							IEnumerable<string> packageLanguages = from entry in xmlEntries
								select StringUtil.Trimmed(Path.GetFileNameWithoutExtension(entry.Name));
							languages.AddRange(packageLanguages);
						}
						// A package is recorded only if it opened and was read without an
						// exception.
						packageFiles.Add(new FileInfo(PathHelper.GetPath(packagePath)));
					}
					catch (Exception ex)
					{
						ErrorReporter.Log("[UpdateLanguages] " + ex.Message + "! (" + package + ")");
					}
				}
			}
			timer.LogElapsed();
			// Runs after the scan because it decides what to delete from the timestamps just
			// collected.
			CleanupOldLanguageCache();
			return languages.Distinct(StringComparer.OrdinalIgnoreCase);
		}
		catch (Exception ex)
		{
			ErrorReporter.Log(ex, "[UpdateAvailableLanguages]");
		}
		return Enumerable.Empty<string>();
	}
	/// <summary>
	/// Turns "%base_dir%\language" into "language" and places it under the given root.
	/// </summary>
	private static PathHelper LanguageFolder(PathHelper root)
	{
		return root.Combine(PackageFolderName.Replace("%base_dir%", string.Empty).TrimStart('\\'));
	}
	/// <summary>
	/// Skips leading whitespace and accepts the file only if some other character follows and it is
	/// not '&lt;'. Empty, whitespace-only and markup-looking files are rejected. Unreadable files
	/// are logged and rejected.
	/// </summary>
	private static bool IsLanguageFile(string path)
	{
		try
		{
			using (StreamReader reader = File.OpenText(path))
			{
				int c;
				while ((c = reader.Read()) >= 0 && char.IsWhiteSpace((char)c))
				{
				}
				return c >= 0 && c != '<';
			}
		}
		catch (Exception ex)
		{
			ErrorReporter.Log("[UpdateLanguages] " + ex.Message + "! (" + path + ")");
			return false;
		}
	}
	/// <summary>
	/// Removes three leftover folders from the data folder, ignoring errors. It then deletes each
	/// indexed copy in the data folder when another indexed file with the same name is more than a
	/// year newer. For example, a copy 400 days older than the newest file of that name is deleted,
	/// while one 300 days older is kept.
	/// </summary>
	private static void CleanupOldLanguageCache()
	{
		try
		{
			string[] oldFolderNames = new string[3] { "_DuplicateSearcher_original", "_DuplicateSearcher_old", "_DuplicateSearcher_upd" };
			foreach (string folderName in oldFolderNames)
			{
				string folderPath = Path.Combine(PathHelper.GetPath(SearchSettings.DataFolder), folderName);
				if (Directory.Exists(folderPath))
				{
					try
					{
						Directory.Delete(folderPath, recursive: true);
					}
					catch
					{
					}
				}
			}
			List<string> dataFolderFiles = (from path in fileDates.Keys
				where path.StartsWith(PathHelper.GetPath(SearchSettings.DataFolder), StringComparison.OrdinalIgnoreCase)
				where path.IndexOf("_DuplicateSearcher", StringComparison.OrdinalIgnoreCase) < 0
				select path).ToList();
			// Groups every indexed path by bare file name; each group includes the file itself, so
			// a file that is already the newest never passes the test below.
			var lookup = fileDates.Keys.ToLookup(Path.GetFileName, (string path) => new
			{
				Path = path,
				Date = fileDates[path]
			});
			foreach (string file in dataFolderFiles)
			{
				string fileName = Path.GetFileName(file);
				DateTime fileDate = fileDates[file];
				// An entry leaves the index only when the delete actually succeeds.
				if (lookup[fileName].OrderByDescending(other => other.Date).First().Date > fileDate.AddYears(1) && FileCleaner.TryDeleteFile(file))
				{
					fileDates.Remove(file);
				}
			}
		}
		catch (Exception ex)
		{
			ErrorReporter.LogDebug("[UpdateOldLangCache] " + ex.Message + " (cleanup!)");
		}
	}
	/// <summary>
	/// Returns empty text while the defaults are being built; otherwise it looks up the key in the
	/// active translation, or in the defaults if none is set.
	/// </summary>
	public static FluentString Translate(string key, string suffix = null, string fallback = null)
	{
		if (IsLoading)
		{
			return FluentString.Empty;
		}
		EnsureDefaultStrings();
		return LookupString(Overrides ?? DefaultStrings, key, suffix, fallback);
	}
	/// <summary>
	/// A key such as "found|12|3" looks up "found" and formats the value with the arguments "12"
	/// and "3"; any suffix is appended after the split, so "found|12" with "_tip" looks up
	/// "found_tip". A match is formatted. If there is no match, the fallback is returned as is,
	/// then the default string unformatted, then empty text.
	/// </summary>
	public static FluentString LookupString(Dictionary<string, string> strings, string key, string suffix = null, string fallback = null)
	{
		if (key == null)
		{
			return FluentString.Empty;
		}
		if (strings == null)
		{
			strings = DefaultStrings;
		}
		string[] args = Array.Empty<string>();
		string lookupKey = key;
		if (lookupKey.Contains('|'))
		{
			string[] parts = lookupKey.Split('|');
			lookupKey = parts[0];
			args = parts.Skip(1).ToArray();
		}
		if (StringUtil.HasText(suffix))
		{
			lookupKey += suffix;
		}
		if (strings.TryGetValue(lookupKey, out var value))
		{
			if (args.Length > 0)
			{
				value = StringUtil.SafeFormat(value, args);
			}
			return FluentString.FromString(value);
		}
		if (fallback != null)
		{
			return FluentString.FromString(fallback);
		}
		EnsureDefaultStrings();
		// The defaults are tried only when VersionFormatter.AreSame does not report the given
		// table as the same as the defaults.
		if (defaultStrings != null && !VersionFormatter.AreSame(strings, defaultStrings) && defaultStrings.TryGetValue(lookupKey, out value))
		{
			return FluentString.FromString(value);
		}
		return FluentString.Empty;
	}
	/// <summary>
	/// Returns null when the language has no readable text or no parsable entries; otherwise it
	/// returns the code, version and date taken from the percent-sign keys.
	/// </summary>
	public static LanguageInfo GetLanguageInfo(string languageName)
	{
		string content = ReadLanguageText(languageName, out string path);
		if (StringUtil.IsEmpty(content))
		{
			return null;
		}
		ProgressTimer timer = ProgressTimer.StartNew();
		Dictionary<string, string> settings = ParseSettings(content);
		timer.LogElapsed();
		if (settings.Count > 0)
		{
			string code = DictionaryHelpers.GetOrDefault(settings, LanguageCodeKey);
			string version = DictionaryHelpers.GetOrDefault(settings, VersionKey);
			string date = DictionaryHelpers.GetOrDefault(settings, DateKey);
			return new LanguageInfo(path, languageName, version, code, date);
		}
		return null;
	}
	/// <summary>
	/// Parses "key=value" lines into a table whose keys ignore case; later duplicates overwrite
	/// earlier ones. Sizing the table from DefaultStrings builds the defaults if they are not built
	/// yet. Parse errors are logged, and whatever was parsed up to that point is returned.
	/// </summary>
	public static Dictionary<string, string> ParseSettings(string content)
	{
		if (content == null)
		{
			content = string.Empty;
		}
		char[] bulletChars = new char[4] { '*', ' ', '+', '-' };
		Dictionary<string, string> settings = new Dictionary<string, string>(DefaultStrings.Count, StringComparer.OrdinalIgnoreCase);
		try
		{
			string[] separator = new string[3] { "\r\n", "\r", "\n" };
			// After unescaping, CR LF pairs, '‡' and both <br> forms all become a single "\n".
			string[] lineBreaks = StringUtil.Split("\r\n,‡,<br>,<br />", ',', StringSplitOptions.RemoveEmptyEntries);
			string[] lines = content.Split(separator, StringSplitOptions.RemoveEmptyEntries).Select((string line) => line.Trim()).ToArray();
			foreach (string entryLine in lines)
			{
				// Lines of three characters or fewer, ';' comments and '//' comments are skipped;
				// the length test also makes reading index 1 in range.
				if (entryLine.Length <= 3 || entryLine[0] == ';' || (entryLine[1] == '/' && entryLine[0] == '/'))
				{
					continue;
				}
				int equalsIndex = entryLine.IndexOf('=');
				// Lines without '=', or with '=' as their first character, have no key and are
				// skipped.
				if (equalsIndex <= 0)
				{
					continue;
				}
				// Leading bullet characters are removed, so "- Open = Öffnen" gives the key
				// "Open".
				string key = entryLine.Substring(0, equalsIndex).Trim().TrimStart(bulletChars);
				StringBuilder sb = new StringBuilder(entryLine.Substring(equalsIndex + 1).Trim());
				// A value wrapped in double quotes loses only the outer pair, which keeps any
				// inner spaces, as in "  Hi ".
				if (sb.Length > 0 && sb[0] == '"' && sb[sb.Length - 1] == '"')
				{
					sb.Remove(0, 1);
					sb.Remove(sb.Length - 1, 1);
				}
				sb = Unescape(sb);
				foreach (string oldValue in lineBreaks)
				{
					sb = sb.Replace(oldValue, "\n");
				}
				// Entries with an empty key or an empty value are dropped, so a key cannot be set
				// to blank.
				if (key.Length > 0 && sb.Length > 0)
				{
					settings[key] = sb.ToString();
				}
			}
		}
		catch (Exception ex)
		{
			ErrorReporter.Log(ex, "[GetLanguageREInfoFromText]");
		}
		return settings;
	}
	/// <summary>
	/// Always adds "LangFile" with the source path, or an empty string when there is none, so the
	/// result has at least one entry even when reading fails.
	/// </summary>
	public static Dictionary<string, string> ParseLanguageFile(string languageName)
	{
		string content = ReadLanguageText(languageName, out var path);
		if (content == null)
		{
			ErrorReporter.Log("[ParseLanguageFile] cannot read the language '" + languageName + "'");
		}
		Dictionary<string, string> settings = ParseSettings(content);
		settings["LangFile"] = path ?? string.Empty;
		return settings;
	}
	/// <summary>
	/// Groups indexed paths by trimmed base name and takes the newest path for this language. The
	/// name match is case-sensitive. A package entry is read from its zip file and also copied into
	/// a language folder. A plain file is read directly. Returns null when nothing is found, when
	/// the entry is missing, or when an exception occurs.
	/// </summary>
	private static string ReadLanguageText(string languageName, out string path)
	{
		(string, DateTime) latest = fileDates.Keys.ToLookup(GetLanguageKey, (string file) => (file, fileDates[file]))[GetLanguageKey(languageName)]
			.OrderByDescending(entry => entry.Item2)
			.FirstOrDefault();
		DateTime timestamp;
		if (latest.Item1 == null)
		{
			timestamp = latest.Item2;
			if (timestamp == default(DateTime))
			{
				path = null;
				return null;
			}
		}
		path = latest.Item1;
		try
		{
			if (latest.Item1.IndexOf(PackageFileName, StringComparison.OrdinalIgnoreCase) >= 0)
			{
				// The greedy pattern takes everything from the start up to the last ".zip", which
				// is the package path, and uses it only if that file exists.
				string packagePath = (from id in Regex.Matches(latest.Item1, "^.*" + Regex.Escape(PackageFileName)).OfType<Match>()
					select id.Value).FirstOrDefault(File.Exists);
				if (packagePath != null)
				{
					using (ZipReader zipReader = new ZipReader(packagePath))
					{
						// The rest of the key after the package path, such as "\German.xml",
						// reduces to the entry name "German.xml".
						string entryName = Path.GetFileName(latest.Item1.Replace(packagePath, string.Empty));
						ZipArchiveEntry entry = zipReader.GetEntry(entryName);
						if (entry == null)
						{
							return null;
						}
						using StreamReader reader = new StreamReader(entry.Open());
						string content = reader.ReadToEnd();
						try
						{
							// The copy goes under the install folder for a portable install and
							// under the data folder otherwise; any failure here is ignored and the
							// content is still returned.
							PathHelper folder = LanguageFolder(AppDirectories.ApplicationFolder);
							if (!SearchSettings.DetectPortableInstall())
							{
								folder = LanguageFolder(SearchSettings.DataFolder);
							}
							Directory.CreateDirectory(PathHelper.GetPath(folder));
							FileInfo fileInfo = new FileInfo(Path.Combine(PathHelper.GetPath(folder), entry.Name));
							if (!fileInfo.Exists || entry.LastWriteTime.UtcDateTime > fileInfo.LastWriteTimeUtc)
							{
								File.WriteAllText(fileInfo.FullName, content);
								FileInfo fileInfo2 = fileInfo;
								timestamp = entry.LastWriteTime.UtcDateTime;
								// The copy's time is set 2 seconds past the entry's time, so the
								// check above sees it as not older and later reads do not rewrite
								// it.
								fileInfo2.LastWriteTimeUtc = timestamp.AddSeconds(2.0);
							}
						}
						catch
						{
						}
						return content;
					}
				}
			}
			else if (File.Exists(latest.Item1))
			{
				using (StreamReader streamReader = File.OpenText(latest.Item1))
				{
					return streamReader.ReadToEnd();
				}
			}
		}
		catch (Exception ex)
		{
			ErrorReporter.Log(ex, "[GetLanguageREInfoText]");
		}
		return null;
	}
	/// <summary>
	/// Strips the directory and extension and trims, so " German .txt" and "pack.zip\German.xml"
	/// both give "German".
	/// </summary>
	private static string GetLanguageKey(string fileName)
	{
		return Path.GetFileNameWithoutExtension(fileName).Trim();
	}
	/// <summary>
	/// Decodes backslash escapes in place. "\x" takes up to four hex digits: "\x41 " gives 'A',
	/// while "\x41B" gives the character 0x41B. A bare "\x" gives 'x', any other escaped character
	/// simply loses its backslash (so "\\" gives "\"), and a lone trailing backslash is kept. The
	/// index moves past each decoded character, so it is never decoded twice.
	/// </summary>
	private static StringBuilder Unescape(StringBuilder builder)
	{
		for (int i = 0; i < builder.Length - 1; i++)
		{
			if (builder[i] == '\\')
			{
				char c = builder[i + 1];
				switch (c)
				{
				case '0':
					c = '\0';
					break;
				case 'a':
					c = '\a';
					break;
				case 'b':
					c = '\b';
					break;
				case 'f':
					c = '\f';
					break;
				case 'n':
					c = '\n';
					break;
				case 'r':
					c = '\r';
					break;
				case 't':
					c = '\t';
					break;
				case 'v':
					c = '\v';
					break;
				case 'x':
				{
					StringBuilder hexDigits = new StringBuilder(4);
					for (int j = 0; j < 4 && i + 2 + j < builder.Length && Uri.IsHexDigit(builder[i + 2 + j]); j++)
					{
						hexDigits.Append(builder[i + 2 + j]);
					}
					if (hexDigits.Length > 0)
					{
						c = (char)int.Parse(hexDigits.ToString(), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
						builder.Remove(i + 2, hexDigits.Length);
					}
					break;
				}
				}
				builder.Remove(i, 1);
				builder[i] = c;
			}
		}
		return builder;
	}
	/// <summary>
	/// An empty name, or the name StringTable.Get(197), returns to the defaults, but only if a
	/// translation is active. Otherwise the file is parsed, and the result is applied only if it
	/// has more than the "LangFile" entry.
	/// </summary>
	public static void ApplyLanguage(string languageName)
	{
		if (StringUtil.IsEmpty(languageName) || languageName == StringTable.Get(197))
		{
			if (Overrides != null)
			{
				SetLanguage(null, languageName);
			}
			return;
		}
		if (fileDates.Count == 0)
		{
			GetAvailableLanguages();
		}
		Dictionary<string, string> strings = ParseLanguageFile(languageName);
		if (strings.Count > 1)
		{
			SetLanguage(strings, languageName);
		}
	}
	/// <summary>
	/// defaultStrings is assigned before it is filled. A nested call on the same thread, which the
	/// lock allows, therefore sees a non-null table and does not start building again, and
	/// Translate returns empty text meanwhile. The seeded "language_code" holds whatever
	/// LanguageCode was at build time.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	private static void EnsureDefaultStrings()
	{
		if (defaultStrings == null)
		{
			IsLoading = true;
			defaultStrings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
			{
				["language_code"] = LanguageCode,
				["date"] = AboutForm.Description
			};
			using (StringTableLogger logger = new StringTableLogger(defaultStrings))
			{
				Messages.WriteDefaults(logger);
				foreach (IFilterDialog component in GetLocalizableComponents())
				{
					component.ExportTexts(logger);
					// Only the temporary dialogs are disposed; the live main window is left open.
					if (component != MainWindow.Instance)
					{
						(component as IDisposable)?.Dispose();
					}
				}
				IsLoading = false;
			}
		}
	}
	/// <summary>
	/// Fills any keys the translation lacks from the defaults, except "language_code" and keys
	/// ending in "_end". This changes the dictionary that was passed in. It then sets LanguageCode
	/// and pushes the table to Messages and to every open window that is tracked. Passing null uses
	/// the defaults themselves, which restores the code captured when they were built.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public static void SetLanguage(Dictionary<string, string> strings, string languageName)
	{
		EnsureDefaultStrings();
		if (strings == null)
		{
			strings = DefaultStrings;
		}
		if (!VersionFormatter.AreSame(strings, DefaultStrings))
		{
			var missingEntries = from entry in DefaultStrings
				where !strings.ContainsKey(entry.Key) && entry.Key != "language_code"
				select entry;
			foreach (KeyValuePair<string, string> entry in missingEntries)
			{
				if (!entry.Key.EndsWith("_end"))
				{
					strings[entry.Key] = entry.Value;
				}
			}
		}
		RequestedLanguage = languageName;
		Overrides = strings;
		if (!strings.TryGetValue("language_code", out var code))
		{
			// With no code in the file, the language name is matched against culture names; for
			// example, "German" matches the English name of the German culture and gives "de". If
			// nothing matches, LanguageCode keeps its previous value.
			CultureInfo cultureInfo = CultureInfo.GetCultures(CultureTypes.AllCultures).FirstOrDefault((CultureInfo culture) => culture.EnglishName.Equals(languageName, StringComparison.OrdinalIgnoreCase) || culture.DisplayName.Equals(languageName, StringComparison.CurrentCultureIgnoreCase) || culture.NativeName.Equals(languageName, StringComparison.CurrentCultureIgnoreCase));
			if (cultureInfo != null)
			{
				LanguageCode = cultureInfo.TwoLetterISOLanguageName;
			}
		}
		else
		{
			LanguageCode = StringUtil.AsString(code);
		}
		Messages.ApplyTranslations(strings, TranslateFor);
		MainWindow mainWindow = MainWindow.Instance;
		if (mainWindow != null)
		{
			mainWindow.ApplyTexts(strings);
			if (mainWindow.SearchFormIfOpen != null)
			{
				mainWindow.SearchFormIfOpen.ApplyTexts(strings);
			}
			if (mainWindow.LogViewerIfOpen != null)
			{
				mainWindow.LogViewerIfOpen.ApplyTexts(strings);
			}
			if (mainWindow.FilterDialogIfOpen != null)
			{
				mainWindow.FilterDialogIfOpen.ApplyTexts(strings);
			}
			if (mainWindow.ToolWindowIfOpen != null)
			{
				mainWindow.ToolWindowIfOpen.ApplyTexts(strings);
			}
		}
	}
	/// <summary>
	/// Plain-string adapter for Messages.ApplyTranslations; a missing key still falls back to the
	/// defaults through LookupString.
	/// </summary>
	internal static string TranslateFor(Dictionary<string, string> strings, string key)
	{
		return FluentString.ToPlainString(LookupString(strings, key));
	}
}
/// <summary>
/// Reads an encrypted key file and decides whether the product runs as a trial.
/// </summary>
internal sealed class LicenseInfo
{
	/// <summary>
	/// Stays true unless the constructor finishes and both HasRequiredKeys and IsExpired allow
	/// otherwise.
	/// </summary>
	public bool IsTrial = true;
	private readonly Dictionary<string, string> customValues = new Dictionary<string, string>();
	private string keyFileName = "keys.xml";
	/// <summary>
	/// Candidate folders: the executable's folder, per-product folders under common, roaming and
	/// local application data and under Documents, and Documents itself.
	/// </summary>
	public static string[] SearchFolders
	{
		get
		{
			string productName = Application.ProductName ?? string.Empty;
			return new string[6]
			{
				Path.GetDirectoryName(Application.ExecutablePath) ?? string.Empty,
				Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), productName),
				Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), productName),
				Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), productName),
				Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), productName),
				Environment.GetFolderPath(Environment.SpecialFolder.Personal)
			};
		}
	}
	/// <summary>
	/// Runs only when the embedded "_conf_keys" resource is a byte array. It takes the first
	/// "keys.xml" found in the executable folder, then in the common, roaming and local application
	/// data product folders. Any exception is swallowed, which leaves IsTrial true.
	/// </summary>
	public LicenseInfo()
	{
		try
		{
			if (new ResourceManager("DuplicateSearcherNetFramework.Resources", typeof(LicenseInfo).Assembly).GetObject("_conf_keys", CultureInfo.InvariantCulture) is byte[] array)
			{
				string text = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath) ?? string.Empty, keyFileName);
				string productName = Application.ProductName ?? string.Empty;
				if (!File.Exists(text))
				{
					text = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), productName);
					text = Path.Combine(text, keyFileName);
				}
				if (!File.Exists(text))
				{
					text = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), productName);
					text = Path.Combine(text, keyFileName);
				}
				if (!File.Exists(text))
				{
					text = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), productName);
					text = Path.Combine(text, keyFileName);
				}
				if (!File.Exists(text))
				{
					return;
				}
				string xml = string.Empty;
				using (FileStream stream = new FileStream(text, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					Aes aes = Aes.Create();
					byte[] array2 = new byte[aes.IV.Length];
					// The file begins with an IV the size of the AES block. A short file leaves
					// the xml empty, and the constructor returns.
					if (stream.Read(array2, 0, array2.Length) == array2.Length)
					{
						// The AES key is the SHA-256 hash of the resource bytes, and the data
						// after the IV is decrypted and then gunzipped into XML text.
						byte[] rgbKey = SHA256.Create().ComputeHash(array);
						using (CryptoStream stream2 = new CryptoStream(stream, aes.CreateDecryptor(rgbKey, array2), CryptoStreamMode.Read))
						{
							using (GZipStream stream3 = new GZipStream(stream2, CompressionMode.Decompress, leaveOpen: false))
							{
								using (StreamReader streamReader = new StreamReader(stream3))
								{
									xml = streamReader.ReadToEnd();
								}
							}
						}
					}
				}
				if (!StringUtil.HasText(xml))
				{
					return;
				}
				// With a null resolver, external references in the XML are not resolved.
				XmlDocument xmlDocument = new XmlDocument
				{
					PreserveWhitespace = true,
					XmlResolver = null
				};
				xmlDocument.LoadXml(xml);
				XmlNodeList elementsByTagName = xmlDocument.GetElementsByTagName("CustomValues");
				if (elementsByTagName.Count > 0)
				{
					// Only the attributes of the first "CustomValues" element are read; each
					// attribute name becomes a key.
					XmlAttributeCollection attributes = elementsByTagName[0]?.Attributes;
					if (attributes != null)
					{
						foreach (XmlAttribute item in attributes)
						{
							customValues.Add(item.Name, item.Value);
						}
					}
				}
				MainWindow.dxj(customValues);
				// If the expiry value cannot be parsed, the exception skips this assignment, so
				// IsTrial stays true.
				IsTrial = !HasRequiredKeys() || IsExpired();
			}
		}
		catch
		{
		}
	}
	/// <summary>
	/// Checks that both keys are present, not what their values are.
	/// </summary>
	public bool HasRequiredKeys()
	{
		return customValues.ContainsKey("U20000021") && customValues.ContainsKey("U20000022");
	}
	/// <summary>
	/// The stored value is parsed as yyyyMMdd, which gives midnight, so the named day itself
	/// already counts as expired. A missing value means not expired.
	/// </summary>
	public bool IsExpired()
	{
		if (customValues.ContainsKey("U20000023") && DateTime.ParseExact(customValues["U20000023"], "yyyyMMdd", CultureInfo.InvariantCulture) < DateTime.Now)
		{
			return true;
		}
		return false;
	}
}
/// <summary>
/// Permission flags that all start as true; the static checks treat a null instance as denying
/// every action.
/// </summary>
internal sealed class FeatureFlags
{
	private bool editAllowed = true;
	private bool saveAllowed = true;
	private bool loadAllowed = true;
	private bool exportAllowed = true;
	private bool printAllowed = true;
	public static bool IsEditAllowed(FeatureFlags flags)
	{
		return flags != null && flags.editAllowed;
	}
	public static bool IsSaveAllowed(FeatureFlags flags)
	{
		return flags != null && flags.saveAllowed;
	}
	public static bool IsLoadAllowed(FeatureFlags flags)
	{
		return flags != null && flags.loadAllowed;
	}
	public static bool IsExportAllowed(FeatureFlags flags)
	{
		return flags != null && flags.exportAllowed;
	}
	public static bool IsPrintAllowed(FeatureFlags flags)
	{
		return flags != null && flags.printAllowed;
	}
}
/// <summary>
/// Extension forms of the checks; because extension methods can be called on a null reference, a
/// null instance returns false here instead of throwing.
/// </summary>
internal static class FeatureFlagExtensions
{
	public static bool AllowsLoad(this FeatureFlags flags)
	{
		return FeatureFlags.IsLoadAllowed(flags);
	}
	public static bool AllowsEdit(this FeatureFlags flags)
	{
		return FeatureFlags.IsEditAllowed(flags);
	}
	public static bool AllowsSave(this FeatureFlags flags)
	{
		return FeatureFlags.IsSaveAllowed(flags);
	}
	public static bool AllowsExport(this FeatureFlags flags)
	{
		return FeatureFlags.IsExportAllowed(flags);
	}
	public static bool AllowsPrint(this FeatureFlags flags)
	{
		return FeatureFlags.IsPrintAllowed(flags);
	}
}
