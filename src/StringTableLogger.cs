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
  public void AddEntry(string nameOfThis, string value)
  {
    if (StringUtil.IsEmpty(nameOfThis))
    {
      return;
    }
    if (nameOfThis.Contains("|"))
    {
      return;
    }
    if (value == null)
    {
      value = string.Empty;
    }
    if (table.ContainsKey(nameOfThis))
    {
      return;
    }
    if (writer != null)
    {
      string last = value.Replace(Environment.NewLine, "¦");
      if (Environment.NewLine != "\n")
      {
        last = last.Replace("\n", "¦");
      }
      writer.WriteLine(StringTable.Get(1822), nameOfThis, last);
      XAttribute xAttribute = null;
      FluentString elementName = FluentString.FromString(nameOfThis);
      if (nameOfThis.Any(new Func<char, bool>(char.IsPunctuation)))
      {
        elementName = FluentString.FromChars(nameOfThis.Select(delegate(char i)
        {
          if (char.IsPunctuation(i))
          {
            return '_';
          }
          return i;
        }).ToArray<char>());
        xAttribute = new XAttribute("graphvizName", nameOfThis);
      }
      document?.Add(new XElement("li", new XAttribute("graphvizName", elementName), xAttribute, last));
    }
    table[nameOfThis] = value;
  }
  void CloseOutput()
  {
    if (writer != null)
    {
      writer.Close();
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
