/*
 * Holds the program's user-facing texts as string properties backed by a name-keyed table. Each
 * property reads and writes the entry named after itself. The table starts as a copy of the
 * built-in English defaults and can then change one text at a time through a setter, or all at
 * once through ApplyTranslations. Every change builds a new dictionary and swaps it in, so a
 * dictionary that texts has pointed to is never modified afterwards. WriteDefaults exports the
 * built-in English texts, not the current ones, under prefixed keys that match what
 * ApplyTranslations looks up.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

/// <summary>
/// Static, so one set of texts is shared by the whole process.
/// </summary>
public static class Messages
{
	/// <summary>
	/// Prefixed to each name only in WriteDefaults and ApplyTranslations, so the property Yes is
	/// exported and looked up as "Messages.Yes"; Get, Set and both dictionaries use the bare name.
	/// </summary>
	private const string KeyPrefix = "Messages.";
	/// <summary>
	/// English texts keyed by the name of the property that returns them. After initialization it
	/// is only read: it seeds texts, lists the names ApplyTranslations asks for, and is what
	/// WriteDefaults exports, so later changes to the live texts never reach it. Lookups use the
	/// default ordinal, case-sensitive string comparer, so a key must match its property name
	/// exactly.
	/// </summary>
	private static readonly Dictionary<string, string> Defaults = new Dictionary<string, string>
	{
		{ "AboutTitleFormat", "About {0}" },
		{ "AccessAllow", "Allow" },
		{ "AccessDeny", "Deny" },
		{ "ApplyToAllFormat", "{0} for all pairs" },
		{ "CheckInFolderFormat", "Check in this folder: {0}" },
		{ "CheckInTreeFormat", "Check in folder tree: {0}" },
		{ "CommandScopeOption1", "Once for all files" },
		{ "CommandScopeOption2", "Once per group" },
		{ "CommandScopeOption3", "Once per file" },
		{ "ContinuePrompt", "Continue anyway?" },
		{ "ContinueWithDuplicates", "Do you want to install it now?" },
		{ "DefaultProfileName", "Default" },
		{ "DescriptionHeader", "Description" },
		{ "DuplicateNamesHeader", "What's new:" },
		{ "DuplicateSetsFormat", "DuplicateSearcher {0} is available." },
		{ "Error", "Error" },
		{ "ErrorTitle", "Error" },
		{ "ExcludeExtensionsProfileName", "Excluded extensions" },
		{ "ExpiresOnFormat", "Expires on {0}" },
		{ "FileTooLarge", "The file is too large to be a license file." },
		{ "HoursFormat", "{0} hours" },
		{ "IncludeExtensionsProfileName", "Included extensions" },
		{ "InvalidLicenseFile", "This is not a valid license file." },
		{ "KnownHashTypesFormat", "Known hash types: {0}" },
		{ "LicenseExpired", "The license has expired." },
		{ "LicenseHeader", "License" },
		{ "LogAddFile", "Added file {0}" },
		{ "LogFileDelete", "Deleted file {0}" },
		{ "LogFileDeleteOverwrite", "Deleted file {0} permanently" },
		{ "LogFileFailed", "Operation failed on {0}" },
		{ "LogFileMove", "Moved file {0} to {1}" },
		{ "LogFileMoveIntoExisting", "Replaced file {0} by a hard link to {1}" },
		{ "LogFileMoveOverwrite", "Moved file {0} to {1}, overwriting the file there" },
		{ "LogFolderDelete", "Deleted folder {0}" },
		{ "LogFolderDeleteOverwrite", "Deleted folder {0} (overwritten)" },
		{ "LogFolderMove", "Copied file {0} to {1}" },
		{ "LogMoveChange", "Replaced file {0} by a hard link to the copy that is kept" },
		{ "LogRemoveFile", "Removed file {0}" },
		{ "MergeExpandNote", "The other files of each group are merged into the one that is kept." },
		{ "MergeExpandOption", "Keep the last file of each group (else the first)" },
		{ "MergePrompt", "Merge the duplicates in the list ({0})?" },
		{ "MergeSortNote", "Duplicates as found with the profile: {0}" },
		{ "MergeSortOption", "Replace the duplicates by hard links (else delete them)" },
		{ "MergeTitle", "Merge" },
		{ "MinutesFormat", "{0} minutes" },
		{ "MoveFlaggedPrompt", "Move {0} checked flagged files?" },
		{ "MoveFlaggedTitle", "Move flagged files" },
		{ "MoveLinkedPrompt", "Move {0} checked linked files?" },
		{ "MoveLinkedTitle", "Move linked files" },
		{ "No", "No" },
		{ "NoKind", "(none)" },
		{ "Ok", "OK" },
		{ "OneHour", "1 hour" },
		{ "OneMinute", "1 minute" },
		{ "OneSecond", "{0} second" },
		{ "OpenFirstItemFormat", "Open {0}" },
		{ "PartialMatch", "partial match" },
		{ "ProgramDescription", "DuplicateSearcher finds duplicate files and helps you remove them." },
		{ "RemainingFormat", "{0} remaining" },
		{ "RequiresPrivileges", "(requires administrator rights)" },
		{ "ResultsFileNameFormat", "Duplicates {0:yyyy-MM-dd HH-mm}" },
		{ "SecondsFormat", "{0} seconds" },
		{ "SelectByKindFormat", "Keep the file in folder: {0}" },
		{ "ShowFirstItemFormat", "Show {0} in its folder" },
		{ "SingleUserLicense", "Single-user license" },
		{ "SkipExtensionsProfileName", "Skipped extensions" },
		{ "StateKeep", "Keep" },
		{ "StateKeepHint", "Keep the access rights of each file as they are." },
		{ "StateMerge", "Merge" },
		{ "StateMergeHint", "Give both files the access rights of both." },
		{ "StateNotApplicable", "The state can only be set for a file pair." },
		{ "StateReplace", "Replace" },
		{ "StateReplaceHint", "Give the second file the access rights of the first." },
		{ "UncheckInFolderFormat", "Uncheck in this folder: {0}" },
		{ "UncheckInTreeFormat", "Uncheck in folder tree: {0}" },
		{ "UnknownHashTypeFormat", "Unknown hash type '{0}'." },
		{ "UpdateAvailable", "Update available" },
		{ "UpdateToolTipFormat", "Version {0} is available. Click to install it." },
		{ "UserCountFormat", "License for {0} users" },
		{ "VersionFormat", "Version {0}" },
		{ "WarningNote", "the file could not be read completely." },
		{ "Yes", "Yes" },
		{ "RenameFailed", "Could not rename the file" },
		{ "ProcessingCheckedFiles", "Processing the checked files..." },
		{ "RemovingDuplicates", "Removing duplicates..." },
		{ "RemovingDuplicatesBusy", "Removing duplicates (busy state)..." },
		{ "MovingFiles", "Moving files..." },
		{ "RenamingFiles", "Renaming files..." },
		{ "ResultsFileTooNew", "The results file was saved by a newer version of DuplicateSearcher and cannot be opened." },
		{ "LoadingResults", "Loading results..." },
		{ "UnexpectedErrorRestart", "An unexpected error occurred. Please restart DuplicateSearcher." },
		{ "UnexpectedErrorTitle", "DuplicateSearcher error" },
		{ "UnexpectedErrorFormat", "An unexpected error occurred: {0}" },
		{ "SendErrorReportPrompt", "Do you want to send an error report? It contains the error details and basic system information." },
		{ "NotSupportedBySystem", "this system does not support it." },
		{ "InvalidCommandSyntaxFormat", "Invalid command syntax: {0}" },
		{ "UnknownCommandFormat", "Unknown command: {0}" },
		{ "ArgumentMustBeFormat", "{2}: argument '{1}' must be {0}" },
		{ "ArgumentCountFormat", "{1} expects {0} arguments, but {2} were given" },
		{ "NoExternalToolFormat", "No external tool with the caption '{0}'" },
		{ "ScriptStopped", "The script was stopped." },
		{ "Merging", "Merging..." }
	};
	/// <summary>
	/// The live table that Get reads. It starts as a separate copy of Defaults and is only ever
	/// replaced as a whole by Set and ApplyTranslations, never changed in place.
	/// </summary>
	private static Dictionary<string, string> texts = new Dictionary<string, string>(Defaults);

	/// <summary>
	/// Every property follows this pattern: CallerMemberName fills in the property's own name, so
	/// this getter returns texts["AboutTitleFormat"] and the setter stores under that same key. A
	/// property whose name has no Defaults key makes its getter throw KeyNotFoundException until
	/// its setter has run once.
	/// </summary>
	public static string AboutTitleFormat { get { return Get(); } set { Set(value); } }
	public static string AccessAllow { get { return Get(); } set { Set(value); } }
	public static string AccessDeny { get { return Get(); } set { Set(value); } }
	/// <summary>
	/// The default has one format item, {0}; if the text is formatted with a single argument, a
	/// replacement that refers to {1} makes string.Format throw FormatException.
	/// </summary>
	public static string ApplyToAllFormat { get { return Get(); } set { Set(value); } }
	public static string CheckInFolderFormat { get { return Get(); } set { Set(value); } }
	public static string CheckInTreeFormat { get { return Get(); } set { Set(value); } }
	public static string CommandScopeOption1 { get { return Get(); } set { Set(value); } }
	public static string CommandScopeOption2 { get { return Get(); } set { Set(value); } }
	public static string CommandScopeOption3 { get { return Get(); } set { Set(value); } }
	public static string ContinuePrompt { get { return Get(); } set { Set(value); } }
	public static string ContinueWithDuplicates { get { return Get(); } set { Set(value); } }
	public static string DefaultProfileName { get { return Get(); } set { Set(value); } }
	public static string DescriptionHeader { get { return Get(); } set { Set(value); } }
	public static string DuplicateNamesHeader { get { return Get(); } set { Set(value); } }
	public static string DuplicateSetsFormat { get { return Get(); } set { Set(value); } }
	public static string Error { get { return Get(); } set { Set(value); } }
	public static string ErrorTitle { get { return Get(); } set { Set(value); } }
	public static string ExcludeExtensionsProfileName { get { return Get(); } set { Set(value); } }
	public static string ExpiresOnFormat { get { return Get(); } set { Set(value); } }
	public static string FileTooLarge { get { return Get(); } set { Set(value); } }
	public static string HoursFormat { get { return Get(); } set { Set(value); } }
	public static string IncludeExtensionsProfileName { get { return Get(); } set { Set(value); } }
	public static string InvalidLicenseFile { get { return Get(); } set { Set(value); } }
	public static string KnownHashTypesFormat { get { return Get(); } set { Set(value); } }
	public static string LicenseExpired { get { return Get(); } set { Set(value); } }
	public static string LicenseHeader { get { return Get(); } set { Set(value); } }
	public static string LogAddFile { get { return Get(); } set { Set(value); } }
	public static string LogFileDelete { get { return Get(); } set { Set(value); } }
	public static string LogFileDeleteOverwrite { get { return Get(); } set { Set(value); } }
	public static string LogFileFailed { get { return Get(); } set { Set(value); } }
	/// <summary>
	/// Two format items; a translation may put {1} before {0} in its sentence, but each index must
	/// keep its meaning, because string.Format matches arguments by index, not by where they appear
	/// in the text.
	/// </summary>
	public static string LogFileMove { get { return Get(); } set { Set(value); } }
	public static string LogFileMoveIntoExisting { get { return Get(); } set { Set(value); } }
	public static string LogFileMoveOverwrite { get { return Get(); } set { Set(value); } }
	public static string LogFolderDelete { get { return Get(); } set { Set(value); } }
	public static string LogFolderDeleteOverwrite { get { return Get(); } set { Set(value); } }
	public static string LogFolderMove { get { return Get(); } set { Set(value); } }
	public static string LogMoveChange { get { return Get(); } set { Set(value); } }
	public static string LogRemoveFile { get { return Get(); } set { Set(value); } }
	public static string MergeExpandNote { get { return Get(); } set { Set(value); } }
	public static string MergeExpandOption { get { return Get(); } set { Set(value); } }
	public static string MergePrompt { get { return Get(); } set { Set(value); } }
	public static string MergeSortNote { get { return Get(); } set { Set(value); } }
	public static string MergeSortOption { get { return Get(); } set { Set(value); } }
	public static string MergeTitle { get { return Get(); } set { Set(value); } }
	public static string MinutesFormat { get { return Get(); } set { Set(value); } }
	public static string MoveFlaggedPrompt { get { return Get(); } set { Set(value); } }
	public static string MoveFlaggedTitle { get { return Get(); } set { Set(value); } }
	public static string MoveLinkedPrompt { get { return Get(); } set { Set(value); } }
	public static string MoveLinkedTitle { get { return Get(); } set { Set(value); } }
	public static string No { get { return Get(); } set { Set(value); } }
	public static string NoKind { get { return Get(); } set { Set(value); } }
	public static string Ok { get { return Get(); } set { Set(value); } }
	public static string OneHour { get { return Get(); } set { Set(value); } }
	public static string OneMinute { get { return Get(); } set { Set(value); } }
	public static string OneSecond { get { return Get(); } set { Set(value); } }
	public static string OpenFirstItemFormat { get { return Get(); } set { Set(value); } }
	public static string PartialMatch { get { return Get(); } set { Set(value); } }
	public static string ProgramDescription { get { return Get(); } set { Set(value); } }
	public static string RemainingFormat { get { return Get(); } set { Set(value); } }
	public static string RequiresPrivileges { get { return Get(); } set { Set(value); } }
	/// <summary>
	/// The format item carries a custom date-time pattern, so it needs a date-time argument and
	/// yields digits, hyphens and one space for it. In such patterns "/" and ":" are replaced by
	/// the current culture's separators and letters such as y, M, d, H and m are pattern codes, so
	/// literal words in a translation belong outside the braces.
	/// </summary>
	public static string ResultsFileNameFormat { get { return Get(); } set { Set(value); } }
	public static string SecondsFormat { get { return Get(); } set { Set(value); } }
	public static string SelectByKindFormat { get { return Get(); } set { Set(value); } }
	public static string ShowFirstItemFormat { get { return Get(); } set { Set(value); } }
	public static string SingleUserLicense { get { return Get(); } set { Set(value); } }
	public static string SkipExtensionsProfileName { get { return Get(); } set { Set(value); } }
	public static string StateKeep { get { return Get(); } set { Set(value); } }
	public static string StateKeepHint { get { return Get(); } set { Set(value); } }
	public static string StateMerge { get { return Get(); } set { Set(value); } }
	public static string StateMergeHint { get { return Get(); } set { Set(value); } }
	public static string StateNotApplicable { get { return Get(); } set { Set(value); } }
	public static string StateReplace { get { return Get(); } set { Set(value); } }
	public static string StateReplaceHint { get { return Get(); } set { Set(value); } }
	public static string UncheckInFolderFormat { get { return Get(); } set { Set(value); } }
	public static string UncheckInTreeFormat { get { return Get(); } set { Set(value); } }
	public static string UnknownHashTypeFormat { get { return Get(); } set { Set(value); } }
	public static string UpdateAvailable { get { return Get(); } set { Set(value); } }
	public static string UpdateToolTipFormat { get { return Get(); } set { Set(value); } }
	public static string UserCountFormat { get { return Get(); } set { Set(value); } }
	public static string VersionFormat { get { return Get(); } set { Set(value); } }
	public static string WarningNote { get { return Get(); } set { Set(value); } }
	public static string Yes { get { return Get(); } set { Set(value); } }
	public static string RenameFailed { get { return Get(); } set { Set(value); } }
	public static string ProcessingCheckedFiles { get { return Get(); } set { Set(value); } }
	public static string RemovingDuplicates { get { return Get(); } set { Set(value); } }
	public static string RemovingDuplicatesBusy { get { return Get(); } set { Set(value); } }
	public static string MovingFiles { get { return Get(); } set { Set(value); } }
	public static string RenamingFiles { get { return Get(); } set { Set(value); } }
	public static string ResultsFileTooNew { get { return Get(); } set { Set(value); } }
	public static string LoadingResults { get { return Get(); } set { Set(value); } }
	public static string UnexpectedErrorRestart { get { return Get(); } set { Set(value); } }
	public static string UnexpectedErrorTitle { get { return Get(); } set { Set(value); } }
	public static string UnexpectedErrorFormat { get { return Get(); } set { Set(value); } }
	public static string SendErrorReportPrompt { get { return Get(); } set { Set(value); } }
	public static string NotSupportedBySystem { get { return Get(); } set { Set(value); } }
	public static string InvalidCommandSyntaxFormat { get { return Get(); } set { Set(value); } }
	public static string UnknownCommandFormat { get { return Get(); } set { Set(value); } }
	/// <summary>
	/// The indexes run backwards through the sentence. For example, string.Format with the
	/// arguments "a number", "size" and "resize" gives "resize: argument 'size' must be a number".
	/// A translation may reorder them but must keep {0} as the requirement, {1} as the argument and
	/// {2} as the leading item.
	/// </summary>
	public static string ArgumentMustBeFormat { get { return Get(); } set { Set(value); } }
	/// <summary>
	/// With the arguments "2", "copy" and "3", this gives "copy expects 2 arguments, but 3 were
	/// given".
	/// </summary>
	public static string ArgumentCountFormat { get { return Get(); } set { Set(value); } }
	public static string NoExternalToolFormat { get { return Get(); } set { Set(value); } }
	public static string ScriptStopped { get { return Get(); } set { Set(value); } }
	public static string Merging { get { return Get(); } set { Set(value); } }

	/// <summary>
	/// Writes each built-in English text to the logger under its prefixed key, in the dictionary's
	/// enumeration order. It reads Defaults, not texts, so values stored by Set or
	/// ApplyTranslations never appear in the output.
	/// </summary>
	public static void WriteDefaults(StringTableLogger logger)
	{
		foreach (KeyValuePair<string, string> entry in Defaults)
		{
			logger.AddEntry(KeyPrefix + entry.Key, entry.Value);
		}
	}
	/// <summary>
	/// For each default name, asks translate for the prefixed key in strings, for example
	/// "Messages.Yes", and stores any non-empty answer. A null or empty answer leaves that text as
	/// it currently is, so earlier translations or setter values survive. A name added only through
	/// a setter is never asked for, since the loop walks the names in Defaults.
	/// </summary>
	public static void ApplyTranslations(Dictionary<string, string> strings, Func<Dictionary<string, string>, string, string> translate)
	{
		// Starts from the current texts rather than the defaults and builds the result in a copy.
		// Get keeps reading the old table until every name has been handled, and if translate
		// throws, texts stays unchanged.
		Dictionary<string, string> updated = new Dictionary<string, string>(texts);
		foreach (string name in Defaults.Keys)
		{
			// translate gets the whole strings dictionary plus the prefixed key; how the key is
			// resolved is left to the delegate.
			string translated = translate(strings, KeyPrefix + name);
			// An empty string counts as a missing translation, so this path cannot blank a text;
			// only Set can store an empty string.
			if (!string.IsNullOrEmpty(translated))
			{
				updated[name] = translated;
			}
		}
		// One reference assignment publishes all translated names at once.
		texts = updated;
	}
	/// <summary>
	/// Returns the text stored under the calling property's name. When that name has no entry, the
	/// indexer throws KeyNotFoundException instead of returning null.
	/// </summary>
	private static string Get([CallerMemberName] string name = null)
	{
		return texts[name];
	}
	/// <summary>
	/// Stores value under the calling property's name.
	/// </summary>
	private static void Set(string value, [CallerMemberName] string name = null)
	{
		// Copies the whole table for every single change, so the dictionary that Get may be
		// reading at that moment is left untouched.
		Dictionary<string, string> updated = new Dictionary<string, string>(texts);
		// Null becomes an empty string, so Get never returns null for a name stored through a
		// setter.
		updated[name] = value ?? string.Empty;
		texts = updated;
	}
}
