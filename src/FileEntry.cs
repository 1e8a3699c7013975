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

	public bool isPrimary;

	public bool isRequired;

	public bool isOptional;

	public bool isSilent;

	public string Url = string.Empty;

	public long Length = 1L;

	public FileEntry.FileEntryKind Kind;

	public static FileEntry FromXml(XElement element)
	{
		if (element == null)
		{
			return null;
		}
		string text = wt.lop(element.Attribute(StringTable.ilu(43)), null);
		if (StringUtil.lmc(text))
		{
			return null;
		}
		string text2 = wt.lop(element.Attribute(StringTable.ilu(44)), null);
		string text3 = wt.lop(element.Attribute(StringTable.ilu(45)), null);
		string text4 = wt.lop(element.Attribute(StringTable.ilu(46)), null);
		long num = StringUtil.lmq(wt.lop(element.Attribute(StringTable.ilu(47)), null), -1L);
		string text5 = wt.lop(element.Attribute(StringTable.ilu(48)), null);
		bool flag = StringUtil.lmr(wt.lop(element.Attribute(StringTable.ilu(49)), null), false);
		bool flag2 = StringUtil.lmr(wt.lop(element.Attribute(StringTable.ilu(50)), null), false);
		bool flag3 = StringUtil.lmr(wt.lop(element.Attribute(StringTable.ilu(51)), null), false);
		bool flag4 = StringUtil.lmr(wt.lop(element.Attribute(StringTable.ilu(52)), null), false);
		DateTime dateTime = FileEntry.ParseDate(wt.lop(element.Attribute(StringTable.ilu(53)), null));
		string text6 = wt.lop(element.Attribute(StringTable.ilu(54)), null);
		long num2 = StringUtil.lmq(wt.lop(element.Attribute(StringTable.ilu(55)), null), -1L);
		FileEntry.FileEntryKind kind = (FileEntry.FileEntryKind)StringUtil.lmp(wt.lop(element.Attribute(StringTable.ilu(56)), null), 0);
		string localName = element.Name.LocalName;
		if (StringUtil.lmd(text2))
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
			isPrimary = flag,
			isRequired = flag2,
			isOptional = flag3,
			LastModified = dateTime,
			isSilent = flag4,
			Url = ((text6 != null) ? text6 : ""),
			ElementName = localName,
			Length = num2,
			Source = ((text3 != null) ? text3 : ""),
			Kind = kind
		};
	}

	private static DateTime ParseDate(string value)
	{
		DateTime result;
		if (!StringUtil.lmf(value) && DateTime.TryParseExact(value, new string[]
		{
			StringTable.ilu(57),
			StringTable.ilu(58)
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
