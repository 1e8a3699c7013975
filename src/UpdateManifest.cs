/*
 * Builds an update manifest from an XML element. It reads two optional single-entry children and a
 * list of file entries, each parsed by FileEntry.FromXml; ToString prints whichever of these are
 * present.
 */
#pragma warning disable 1591

using System.Linq;
using System.Text;
using System.Xml.Linq;

public sealed class UpdateManifest
{
	public FileEntry ZipPackageUpdate { get; private set; }

	public FileEntry InstallerUpdate { get; private set; }

	public FileEntry[] Files { get; private set; }

	public UpdateManifest()
	{
		// Files starts as an empty array rather than null, so callers can enumerate it on any
		// instance.
		Files = new FileEntry[0];
	}

	public static UpdateManifest FromXml(XElement element)
	{
		if (element == null)
		{
			return null;
		}
		UpdateManifest manifest = new UpdateManifest();
		// A missing child gives a null element, which FileEntry.FromXml turns into a null
		// property.
		manifest.ZipPackageUpdate = FileEntry.FromXml(element.Element(StringTable.Get(40)));
		manifest.InstallerUpdate = FileEntry.FromXml(element.Element(StringTable.Get(41)));
		// Entries that FileEntry.FromXml rejects, such as ones with no file name, are dropped
		// instead of being kept as nulls.
		manifest.Files = (from x in element.Elements(StringTable.Get(42)).Select(FileEntry.FromXml)
		where x != null
		select x).ToArray<FileEntry>();
		return manifest;
	}

	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		if (ZipPackageUpdate != null)
		{
			stringBuilder.AppendLine(string.Format("ZipPackageUpdate = {0}", ZipPackageUpdate));
		}
		if (InstallerUpdate != null)
		{
			stringBuilder.AppendLine(string.Format("InstallerUpdate = {0}", InstallerUpdate));
		}
		foreach (FileEntry entry in Files)
		{
			stringBuilder.AppendLine(string.Format("File = {0}", entry));
		}
		return stringBuilder.ToString();
	}
}
