/*
 * Adds key/value pairs to the dictionary passed to the constructor, updating it in place so the
 * caller sees the new entries. Each newly added pair is also appended as one formatted line to a
 * text file in the data folder. The constructor opens that file and Dispose closes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Linq;

public class StringTableLogger : IDisposable, IEntryRecorder
{
  public FluentString OutputPath;

  StreamWriter writer;
  readonly Dictionary<string, string> table;

  readonly XElement document;

  public StringTableLogger(Dictionary < string, string > stringTable)
  {

    table = stringTable;
    // If the file cannot be created, the error is logged and writer stays null. Entries are then
    // still added to the table, but nothing is written.
    try
    {
      OutputPath = FluentString.FromString(PathHelper.GetPath(SearchSettings.DataFolder.Combine("_DuplicateSearcher_original" + StringTable.Get(2225))));
      Directory.CreateDirectory(PathHelper.GetPath(SearchSettings.DataFolder));
      writer = new StreamWriter(FluentString.ToPlainString(OutputPath));
    }
    catch (Exception ex)
    {
      ErrorReporter.Log(ex, "[StringTableLogger]");
    }
  }
  public void AddEntry(string key, string value)
  {
    // Empty keys, keys containing '|' and keys already in the table are skipped, so each key is
    // written at most once and its first value wins.
    if (StringUtil.IsEmpty(key))
    {
      return;
    }
    if (key.Contains("|"))
    {
      return;
    }
    if (value == null)
    {
      value = string.Empty;
    }
    if (table.ContainsKey(key))
    {
      return;
    }
    if (writer != null)
    {
      // Line breaks become '¦' only in the written text, which keeps one entry per line, while the
      // table keeps the original value. The second replace catches bare \n when the platform
      // newline is \r\n.
      string escapedValue = value.Replace(Environment.NewLine, "¦");
      if (Environment.NewLine != "\n")
      {
        escapedValue = escapedValue.Replace("\n", "¦");
      }
      writer.WriteLine(StringTable.Get(1822), key, escapedValue);
      XAttribute xAttribute = null;
      FluentString elementName = FluentString.FromString(key);
      if (key.Any(new Func<char, bool>(char.IsPunctuation)))
      {
        elementName = FluentString.FromChars(key.Select(delegate(char c)
        {
          if (char.IsPunctuation(c))
          {
            return '_';
          }
          return c;
        }).ToArray<char>());
        xAttribute = new XAttribute("graphvizName", key);
      }
      document?.Add(new XElement("li", new XAttribute("graphvizName", elementName), xAttribute, escapedValue));
    }
    table[key] = value;
  }
  void CloseOutput()
  {
    if (writer != null)
    {
      writer.Close();
      // Cleared after closing so a second Dispose leaves the writer alone.
      writer = null;
    }
    if (document != null)
    {
      File.WriteAllText(FluentString.ToPlainString(OutputPath) + ".svg", document.ToString());
    }
  }
  public void Dispose()
  {
    CloseOutput();
    GC.SuppressFinalize(this);
  }
}
