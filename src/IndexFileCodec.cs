/*
 * Writes result buckets to a gzip-compressed XML file and reads such a file back into buckets.
 * SaveIndex first collects each distinct folder key the entries use, sorts the keys and writes
 * them as a numbered folder list. It then writes one element per entry that refers to its folder
 * by that number in hex. ReadIndex rebuilds the folder list in the same order with slot 0 as the
 * root, turns each folder into a path node, then rebuilds the entries and regroups them into
 * buckets. The two sides must agree on attribute names, hex encoding, omitted defaults and the
 * prefix-shortened folder names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using System.IO.Compression;
using System.Globalization;
using System.Text;
using System.Threading.Tasks;

public sealed class IndexFileCodec
{
  /// <summary>
  /// Written into the file's root element. ReadIndex rejects files whose version is higher than
  /// this.
  /// </summary>
  const int DatabaseVersion = 2;
  /// <summary>
  /// Turns stored folder paths back into nodes when reading, and is handed on when virtual folders
  /// are built.
  /// </summary>
  IPathBuilder pathBuilder;

  public IndexFileCodec(IPathBuilder absolutePathBuilder)
  {
    pathBuilder = absolutePathBuilder;
  }
  public void SaveIndex(string cachePath, List<Bucket> groups)
  {
    // An empty path writes nothing and returns without error.
    if (StringUtil.IsEmpty(cachePath))
    {
      return;
    }
    var invariantCulture = CultureInfo.InvariantCulture;
    // Maps each folder key to its number. The first pass fills it with placeholders and the
    // numbering loop sets the real values.
    var folderNumbers = new Dictionary<string, int>(256);
    var folderKeys = new List<string>(256);
    foreach (var bucket in groups)
    {
      foreach (var entry in bucket)
      {
        string folderKey = entry.Folder.ToString();
        // Entries inside a container are keyed by container path and inner path joined by '|'.
        // ReadIndex later splits this key to rebuild the virtual folder.
        if (entry.IsVirtual)
        {
          ReferenceEntry reference = (ReferenceEntry)entry;
          folderKey = reference.ContainerPath + "|" + reference.InnerPath;
        }
        if (!folderNumbers.ContainsKey(folderKey))
        {
          folderNumbers[folderKey] = 0;
          folderKeys.Add(folderKey);
        }
        // Linked folders also need their target node listed, since each such entry refers to it by
        // number as centerDirIndex.
        if (entry.Folder.IsLinked)
        {
          string centerKey = entry.TargetNode.ToString();
          if (!folderNumbers.ContainsKey(centerKey))
          {
            folderNumbers[centerKey] = 0;
            folderKeys.Add(centerKey);
          }
        }
      }
    }
    // Sorting puts keys that share a prefix next to each other, which the name shortening below
    // relies on. The default string comparer used here is culture-sensitive.
    folderKeys.Sort();
    MemoryStream buffer;
    XmlTextWriter writer;
    // The whole XML is built in memory first, so the file is only created once writing has
    // finished.
    using (buffer = new MemoryStream())
    {
      using (writer = new XmlTextWriter(buffer, Encoding.UTF8))
      {
        writer.WriteStartDocument();
        writer.WriteStartElement("dsearcher");
        writer.WriteAttributeString("databaseVersion", DatabaseVersion.ToString(invariantCulture));
        writer.WriteStartElement("folders");
        // Seed compared against the first key, before any real previous key exists.
        string prev = "k:¦qlmryhmjf¦oz¦sxstnr";
        for (int i = 0; i < folderKeys.Count; i++)
        {
          writer.WriteStartElement("d");
          string folderName = folderKeys[i];
          // A key that extends the previous key by a backslash is stored as '.' plus the
          // remainder. After C:\data, the key C:\data\sub is written as .\sub, and ReadIndex
          // appends that remainder to the previous decoded folder.
          if (folderName.Length > prev.Length && folderName.StartsWith(prev, StringComparison.Ordinal) && folderName[prev.Length] == '\\')
          {
            folderName = "." + folderName.Substring(prev.Length);
          }
          writer.WriteAttributeString("n", folderName);
          writer.WriteEndElement();
          // Numbers start at 1 because ReadIndex reserves slot 0 for the root. prev keeps the full
          // key, not the shortened form, which matches how the reader rebuilds names.
          folderNumbers[folderKeys[i]] = i + 1;
          prev = folderKeys[i];
        }
        writer.WriteEndElement();
        writer.WriteStartElement("files");
        foreach (var bucket in groups)
        {
          foreach (var entry in bucket)
          {
            writer.WriteStartElement("f");
            writer.WriteAttributeString("n", entry.Name);
            string folderKey = entry.Folder.ToString();
            if (entry.IsVirtual)
            {
              ReferenceEntry reference = (ReferenceEntry)entry;
              folderKey = reference.ContainerPath + "|" + reference.InnerPath;
              writer.WriteAttributeString("isVirtual", "1");
            }
            // The key is built exactly as in the first pass so the lookup finds it. Numbers are
            // written in uppercase hex, so folder 26 becomes 1A.
            writer.WriteAttributeString("d", folderNumbers[folderKey].ToString("X", invariantCulture));
            if (entry.IsOffline)
            {
              writer.WriteAttributeString("isVersioning", "1");
            }
            if (entry.Folder.IsLinked)
            {
              writer.WriteAttributeString("centerDirIndex", folderNumbers[entry.TargetNode.ToString()].ToString("X", invariantCulture));
            }
            // Optional attributes are left out at their default values: size 0, link group 0,
            // depth 1 and revision 0. ReadIndex supplies those same defaults when the attributes
            // are absent.
            if (entry.Size > 0L)
            {
              writer.WriteAttributeString("s", entry.Size.ToString("X", invariantCulture));
            }
            if (entry.LinkGroup != 0u)
            {
              writer.WriteAttributeString("h", entry.LinkGroup.ToString("X", invariantCulture));
            }
            writer.WriteAttributeString("i", entry.ContentId.ToString("X", invariantCulture));
            // The modification time is stored as a hex tick count, which ReadIndex turns back into
            // a DateTime.
            writer.WriteAttributeString("t", entry.Modified.Ticks.ToString("X", invariantCulture));
            if (entry.PathDepth != 1)
            {
              writer.WriteAttributeString("publicity", entry.PathDepth.ToString("X", invariantCulture));
            }
            if (entry.VersionRevision != 0)
            {
              writer.WriteAttributeString("versionRevision", entry.VersionRevision.ToString("X", invariantCulture));
            }
            if (entry.VersionLink != null)
            {
              writer.WriteAttributeString("newest", entry.NewestIndex.ToString("X", invariantCulture));
            }
            writer.WriteEndElement();
          }
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
        // FileMode.Create replaces any earlier file. The gzip stream leaves the file stream open,
        // and the outer using closes the file after the compressed data is flushed.
        using (FileStream fileStream = new FileStream(cachePath, FileMode.Create))
        {
          using (GZipStream destination = new GZipStream(fileStream, CompressionMode.Compress, true))
          {
            buffer.WriteTo(destination);
          }
        }
      }
    }
  }
  public BucketList LoadIndex(string cachePath, ILoadProgress progress, string[] ignoreDirectories)
  {
    BucketList result;
    try
    {
      // Opened read-only with read sharing, so other readers can hold the file at the same time.
      using (var fileStream = new FileStream(cachePath, FileMode.Open, FileAccess.Read, FileShare.Read))
      {
        using (var gzipStream = new GZipStream(fileStream, CompressionMode.Decompress, leaveOpen: true))
        {
          result = ReadIndex(gzipStream, progress, ignoreDirectories);
        }
      }
    }
    catch (Exception ex)
    {
      // Any failure is logged with its message and the path, then rethrown unchanged to the
      // caller.
      ErrorReporter.Log(StringTable.Get(75) + ex.Message + " at " + cachePath);
      throw;
    }
    return result;
  }
  BucketList ReadIndex(Stream input, ILoadProgress progress, string[] ignoreDirectories)
  {
    ErrorReporter.LogDebug("XMLファイル読み込み開始");
    BucketList result = null;
    XmlDocument document = new XmlDocument();
    // With no resolver, loading does not fetch external entities or DTDs.
    document.XmlResolver = null;
    document.Load(input);
    XmlElement documentElement = document.DocumentElement;
    if (documentElement == null)
    {
      return null;
    }
    // A missing version attribute is accepted. A present one must be a plain decimal with no sign
    // or spaces and no greater than DatabaseVersion, otherwise loading stops with
    // InvalidDataException.
    if (documentElement.Attributes["databaseVersion"] != null)
    {
      int version;
      if (!int.TryParse(StringUtil.AsString(documentElement.Attributes["databaseVersion"]?.Value), NumberStyles.None, CultureInfo.InvariantCulture, out version) || version > DatabaseVersion)
      {
        throw new InvalidDataException(Messages.ResultsFileTooNew);
      }
    }
    XmlNodeList folderNodes = documentElement.SelectNodes("folders/d");
    // When SelectNodes yields nothing, null is returned instead of an empty list.
    if (folderNodes == null)
    {
      return null;
    }
    // Slot 0 holds an empty name so stored folder numbers, which start at 1, index the list
    // directly.
    List<string> folders = new List<string>(folderNodes.Count + 1)
    {
      string.Empty
    };
    ErrorReporter.LogDebug("フォルダ読み込み開始");
    foreach (XmlElement folderElement in folderNodes.OfType<XmlElement>())
    {
      string folderName = GetText(folderElement.Attributes["n"]);
      if (StringUtil.HasText(folderName))
      {
        // A leading '.' marks a name stored relative to the previous folder. With previous C:\data
        // and stored .\sub, the result is C:\data\sub.
        if (folderName.StartsWith(".", StringComparison.Ordinal))
        {
          folderName = folders.Last<string>() + folderName.Substring(1);
        }
        folders.Add(folderName);
        continue;
      }
      // A folder element without a name stops loading, since it would shift every later folder
      // number.
      throw new InvalidDataException();
    }
    // Started without being awaited, so loading continues while it runs. For each folder whose
    // path starts with an entry of ignoreDirectories, it calls KeyFileReader.GetAttributes in
    // parallel and discards any exception per folder.
    Task.Run((System.Action) delegate
    {
      Parallel.For(1, folders.Count, delegate(int folderIndex)
      {
        try
        {
          string directory = folders[folderIndex];
          if (ignoreDirectories.Any((string e) => directory.StartsWith(e)))
          {
            KeyFileReader.GetAttributes(directory, true);
          }
        }
        catch (Exception)
        {
        }
      });
    });
    // Caches virtual folders by full key so a repeated key gets the same node.
    var references = new Dictionary<string, PathNode>();
    var directories = new PathNode[folders.Count];
    directories[0] = PathNode.Root;
    ErrorReporter.LogDebug("ルートディレクトリ生成");
    for (int j = 1; j < folders.Count; j++)
    {
      string path = folders[j];
      if (!path.Contains('|'))
      {
        directories[j] = pathBuilder.GetNode(path);
      }
      else
      {
        // The part before '|' is the container path and the part after it is the inner path. A
        // missing inner part becomes empty.
        string[] parts = path.Split(new char[] { '|' });
        PathNode existing;
        if (references.TryGetValue(path, out existing))
        {
          directories[j] = existing;
        }
        else
        {
          string itsUse = parts.ElementAtOrDefault(1) ?? string.Empty;
          references[path] = directories[j] = ReferenceEntry.CreateVirtualFolder(pathBuilder, parts.First<string>(), itsUse);
        }
      }
    }
    XmlNodeList fileNodes = documentElement.SelectNodes("files/f");
    if (fileNodes != null)
    {
      ErrorReporter.LogDebug("ファイル生成開始");
      // Maps each name to its first instance so identical names across entries share one string
      // object. Capacity is sized to three quarters of the file count.
      Dictionary<string, string> names = new Dictionary<string, string>(fileNodes.Count * 3 / 4);
      List<ResultEntry> entries = new List<ResultEntry>();
      // Percentage added per kept entry. With 200 file elements each step is 0.5, so 100 kept
      // entries report 50. Skipped entries do not advance it.
      float step = 100f / fileNodes.Count;
      result = new BucketList(fileNodes.Count / 4);
      foreach (XmlElement fileElement in fileNodes.OfType<XmlElement>())
      {
        bool isVirtual = GetText(fileElement.Attributes["isVirtual"]) == "1";
        // Set to -1 when absent or unparsable. Only positive values create a version link below.
        int newest = GetHexInt(fileElement.Attributes["newest"], -1);
        ResultEntry entry = new PlainEntry();
        entry.Name = GetText(fileElement.Attributes["n"]);
        entry.Name = Intern(entry.Name, names);
        XmlAttribute xmlAttribute;
        if ((xmlAttribute = fileElement.Attributes["d"]) != null)
        {
          int index = GetHexInt(xmlAttribute, 0);
          if (!isVirtual)
          {
            entry.Folder = directories[index];
          }
          else
          {
            // A virtual entry is replaced by a ReferenceEntry built from it. Its folder is
            // assigned before ReadPathsFromFolder runs, so that call sees the virtual folder built
            // above.
            ReferenceEntry reference = new ReferenceEntry(entry);
            entry = reference;
            entry.Folder = directories[index];
            reference.ReadPathsFromFolder();
          }
        }
        if (newest > 0)
        {
          entry.GetOrCreateVersionLink().NewestIndex = newest;
        }
        entry.Size = GetHexLong(fileElement.Attributes["s"], 0L);
        entry.ContentId = GetHexInt(fileElement.Attributes["i"], 0);
        if ((xmlAttribute = fileElement.Attributes["h"]) != null)
        {
          // The link group is saved as an unsigned value in hex. Parsing FFFFFFFF into an int
          // gives -1, and the cast back to uint restores 4294967295, so the full range
          // round-trips.
          entry.LinkGroup = (uint)GetHexInt(xmlAttribute, 0);
        }
        // The defaults 1 and 0 here match the values SaveIndex leaves out.
        entry.SetPathDepth(GetHexInt(fileElement.Attributes["publicity"], 1));
        entry.SetModified(new DateTime(GetHexLong(fileElement.Attributes["t"], 0L)));
        entry.SetVersionRevision(GetHexInt(fileElement.Attributes["versionRevision"], 0));
        // Entries without a name or in an excluded folder are dropped and do not count toward
        // progress.
        if (!StringUtil.IsEmpty(entry.Name) && !entry.Folder.IsExcluded)
        {
          entries.Add(entry);
          progress.Percent = entries.Count * step;
        }
      }
      ErrorReporter.LogDebug("ファイル生成完了({0})", entries.Count);
      ErrorReporter.LogDebug("バージョンツリー構築開始");
      // Entries with a version link are grouped by their newest index, and all other entries by
      // content id. Versioned buckets are added first. Groups and their members keep the order in
      // which they appear in the file.
      foreach (var grouping in entries.Where(entry => entry.HasVersionLink).ToLookup(entry => entry.NewestIndex))
      {
        Bucket bucket = new Bucket(grouping, null);
        result.Add(bucket);
      }
      foreach (var group in entries.Where(entry => !entry.HasVersionLink).ToLookup(entry => entry.ContentId))
      {
        Bucket bucket = new Bucket(group, null);
        result.Add(bucket);
      }
      ErrorReporter.LogDebug("ファイルツリー構築完了({0})", result.Count);
    }
    ErrorReporter.LogDebug("XMLファイル読み込み終了");
    return result;
  }
  static string Intern(string name, Dictionary<string, string> names)
  {
    string result;
    // Returns the stored instance for a repeated name. A new name is stored as its own key and
    // value.
    if (names.TryGetValue(name, out result))
    {
      return result;
    }
    names[name] = name;
    return name;
  }
  static string GetText(XmlAttribute attribute)
  {
    return attribute?.Value ?? string.Empty;
  }
  static int GetHexInt(XmlAttribute attribute, int defaultValue)
  {
    string source = attribute?.Value ?? string.Empty;
    int result;
    // Parses hex digits without a 0x prefix, so FF becomes 255. A missing attribute or unparsable
    // text gives defaultValue instead of throwing.
    if (!int.TryParse(source, NumberStyles.HexNumber, null, out result))
    {
      result = defaultValue;
    }
    return result;
  }
  static long GetHexLong(XmlAttribute attribute, long defaultValue)
  {
    string source = attribute?.Value ?? string.Empty;
    long result;
    // Applies the same rule to 64-bit values such as sizes and tick counts.
    if (!long.TryParse(source, NumberStyles.HexNumber, null, out result))
    {
      result = defaultValue;
    }
    return result;
  }
}
