/*
 * Turns one XML element that describes a file into a mutable FileEntry, reading each field from a
 * named attribute. FromXml rejects elements that have no file name and uses defaults for
 * attributes that are missing or cannot be parsed. It hands date parsing to ParseDate. The nested
 * Kind enum gets its numeric value straight from an integer attribute.
 */
#pragma warning disable 1591

using System;
using System.Globalization;
using System.Xml.Linq;

public sealed class FileEntry
{
	public string ElementName = string.Empty;

	public string FileName = string.Empty;

	public string Destination = string.Empty;

	public string Source = string.Empty;

	public string Version = string.Empty;

	public long Size;

	public string Sha1 = string.Empty;

	public DateTime LastModified;

	public bool IsPrimary;

	public bool ShouldDelete;

	public bool IsForced;

	public bool IsUpdateOnly;

	public string BaseSha1 = string.Empty;

	/// <summary>
	/// FromXml always overwrites this initial value, using -1 when the attribute is absent or not a
	/// number.
	/// </summary>
	public long Length = 1L;

	public FileEntryKind Kind;

	/// <summary>
	/// Returns null for a null element or for one whose file-name attribute is empty. Otherwise
	/// every string field ends up non-null, because missing text attributes become empty strings.
	/// </summary>
	public static FileEntry FromXml(XElement element)
	{
		if (element == null)
		{
			return null;
		}
		string fileName = XAttributeReader.ValueOr(element.Attribute(StringTable.Get(43)), null);
		if (StringUtil.IsEmpty(fileName))
		{
			return null;
		}
		string destination = XAttributeReader.ValueOr(element.Attribute(StringTable.Get(44)), null);
		string source = XAttributeReader.ValueOr(element.Attribute(StringTable.Get(45)), null);
		string version = XAttributeReader.ValueOr(element.Attribute(StringTable.Get(46)), null);
		// Size and Length fall back to -1, booleans to false, and Kind to 0 (Unspecified) when
		// their attribute is missing or cannot be parsed.
		long size = StringUtil.ParseLong(XAttributeReader.ValueOr(element.Attribute(StringTable.Get(47)), null), -1L);
		string sha1 = XAttributeReader.ValueOr(element.Attribute(StringTable.Get(48)), null);
		bool isPrimary = StringUtil.ParseBool(XAttributeReader.ValueOr(element.Attribute(StringTable.Get(49)), null), false);
		bool shouldDelete = StringUtil.ParseBool(XAttributeReader.ValueOr(element.Attribute(StringTable.Get(50)), null), false);
		bool isForced = StringUtil.ParseBool(XAttributeReader.ValueOr(element.Attribute(StringTable.Get(51)), null), false);
		bool isUpdateOnly = StringUtil.ParseBool(XAttributeReader.ValueOr(element.Attribute(StringTable.Get(52)), null), false);
		DateTime lastModified = ParseDate(XAttributeReader.ValueOr(element.Attribute(StringTable.Get(53)), null));
		string baseSha1 = XAttributeReader.ValueOr(element.Attribute(StringTable.Get(54)), null);
		long length = StringUtil.ParseLong(XAttributeReader.ValueOr(element.Attribute(StringTable.Get(55)), null), -1L);
		FileEntryKind kind = (FileEntryKind)StringUtil.ParseInt(XAttributeReader.ValueOr(element.Attribute(StringTable.Get(56)), null), 0);
		string localName = element.Name.LocalName;
		// A blank destination takes the file name, so an element named a.dll with no destination
		// gets Destination a.dll.
		if (StringUtil.IsNullOrWhiteSpace(destination))
		{
			destination = fileName;
		}
		return new FileEntry
		{
			FileName = fileName,
			Destination = destination,
			Version = version ?? "",
			Size = size,
			Sha1 = sha1 ?? "",
			IsPrimary = isPrimary,
			ShouldDelete = shouldDelete,
			IsForced = isForced,
			LastModified = lastModified,
			IsUpdateOnly = isUpdateOnly,
			BaseSha1 = baseSha1 ?? "",
			ElementName = localName,
			Length = length,
			Source = source ?? "",
			Kind = kind
		};
	}

	/// <summary>
	/// Accepts only the two exact formats under the invariant culture. Null, blank or non-matching
	/// text returns default(DateTime) instead of throwing.
	/// </summary>
	private static DateTime ParseDate(string value)
	{
		DateTime result;
		if (!StringUtil.IsNullOrWhiteSpace(value) && DateTime.TryParseExact(value, new string[]
		{
			StringTable.Get(57),
			StringTable.Get(58)
		}, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
		{
			return result;
		}
		return default(DateTime);
	}

	public override string ToString()
	{
		return string.Format("'{0}' {1} {2} Version={3} [{4}] Sha1={5}",
			FileName,
			Size,
			LastModified,
			Version,
			ElementName,
			Sha1);
	}

	public enum FileEntryKind
	{
		Unspecified,
		Application,
		Data
	}
}
