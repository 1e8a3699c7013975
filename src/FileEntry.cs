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

	public long Length = 1L;

	public FileEntry.FileEntryKind Kind;

	public static FileEntry FromXml(XElement element)
	{
		if (element == null)
		{
			return null;
		}
		string text = wt.ValueOr(element.Attribute(StringTable.Get(43)), null);
		if (StringUtil.IsEmpty(text))
		{
			return null;
		}
		string text2 = wt.ValueOr(element.Attribute(StringTable.Get(44)), null);
		string text3 = wt.ValueOr(element.Attribute(StringTable.Get(45)), null);
		string text4 = wt.ValueOr(element.Attribute(StringTable.Get(46)), null);
		long num = StringUtil.ParseLong(wt.ValueOr(element.Attribute(StringTable.Get(47)), null), -1L);
		string text5 = wt.ValueOr(element.Attribute(StringTable.Get(48)), null);
		bool flag = StringUtil.ParseBool(wt.ValueOr(element.Attribute(StringTable.Get(49)), null), false);
		bool flag2 = StringUtil.ParseBool(wt.ValueOr(element.Attribute(StringTable.Get(50)), null), false);
		bool flag3 = StringUtil.ParseBool(wt.ValueOr(element.Attribute(StringTable.Get(51)), null), false);
		bool flag4 = StringUtil.ParseBool(wt.ValueOr(element.Attribute(StringTable.Get(52)), null), false);
		DateTime dateTime = FileEntry.ParseDate(wt.ValueOr(element.Attribute(StringTable.Get(53)), null));
		string text6 = wt.ValueOr(element.Attribute(StringTable.Get(54)), null);
		long num2 = StringUtil.ParseLong(wt.ValueOr(element.Attribute(StringTable.Get(55)), null), -1L);
		FileEntry.FileEntryKind kind = (FileEntry.FileEntryKind)StringUtil.ParseInt(wt.ValueOr(element.Attribute(StringTable.Get(56)), null), 0);
		string localName = element.Name.LocalName;
		if (StringUtil.IsNullOrWhiteSpace(text2))
		{
			text2 = text;
		}
		return new FileEntry
		{
			FileName = text,
			Destination = text2,
			Version = ((text4 != null) ? text4 : ""),
			Size = num,
			Sha1 = ((text5 != null) ? text5 : ""),
			IsPrimary = flag,
			ShouldDelete = flag2,
			IsForced = flag3,
			LastModified = dateTime,
			IsUpdateOnly = flag4,
			BaseSha1 = ((text6 != null) ? text6 : ""),
			ElementName = localName,
			Length = num2,
			Source = ((text3 != null) ? text3 : ""),
			Kind = kind
		};
	}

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
		return string.Format("'{0}' {1} {2} Version={3} [{4}] Sha1={5}", new object[]
		{
			FileName,
			Size,
			LastModified,
			Version,
			ElementName,
			Sha1
		});
	}

	public enum FileEntryKind
	{
		Unspecified,
		Application,
		Data
	}
}
