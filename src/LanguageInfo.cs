using System;
using System.Globalization;

/// <summary>
/// The header of a language file: where it is, its language, version and date.
/// </summary>
public sealed class LanguageInfo
{
	public readonly string Path;

	public readonly string Name;

	public readonly string Code;

	/// <summary>Version of the language file; null when it has none.</summary>
	public readonly Version Version;

	/// <summary>Date of the language file; default when it has none.</summary>
	public readonly DateTime Date;

	public LanguageInfo(string path, string name, string version, string code, string date)
	{
		Path = path;
		Name = name;
		Code = code;
		// A failed parse leaves Version null and Date at its default. The two accepted date
		// formats come from the string table.
		Version.TryParse(version, out Version);
		DateTime.TryParseExact(date, new[] { StringTable.Get(57), StringTable.Get(58) }, CultureInfo.InvariantCulture, DateTimeStyles.None, out Date);
	}
}
