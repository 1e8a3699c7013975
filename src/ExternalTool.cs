/*
 * Holds configured external tools and saves them to, and loads them from, a JSON config file.
 * ExternalTool is a fixed record of caption, executable path, arguments and run mode, and
 * ExternalToolStore keeps a list of them. Save writes each tool as a flat string map, or deletes
 * the file when the list is empty. Load reads those maps back and appends them to the current
 * list, so calling it twice duplicates tools. The file lives in the data folder, or in the
 * application folder when a portable install is detected.
 */
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Linq;

/// <summary>
/// Represents one configured external tool.
/// </summary>
internal sealed class ExternalTool
{
    private readonly string caption;
    private readonly string path;
    private readonly string @params;
    private readonly CommandScope toolRunMode;

    /// <summary>
    /// Gets display name.
    /// </summary>
    public string Caption => this.caption;

    /// <summary>
    /// Gets executable path.
    /// </summary>
    public string Path => this.path;

    /// <summary>
    /// Gets command-line params.
    /// </summary>
    public string Arguments => this.@params;

    /// <summary>
    /// Gets run mode.
    /// </summary>
    public CommandScope RunMode => this.toolRunMode;

    public ExternalTool(string caption, string path, string @params, CommandScope toolRunMode)
    {
        // Null inputs become empty strings, so Caption, Path and Arguments never return null.
        this.caption = caption ?? string.Empty;
        this.path = path ?? string.Empty;
        this.@params = @params ?? string.Empty;
        this.toolRunMode = toolRunMode;
    }

    /// <summary>
    /// Any code that shows the object as text gets its display name.
    /// </summary>
    public override string ToString()
    {
        return this.Caption;
    }
}

/// <summary>
/// Serializes/deserializes external tools configuration.
/// </summary>
internal sealed class ExternalToolStore
{
    private const string FileName = "externaltools.cfg";

    private List<ExternalTool> toolsConfig = new List<ExternalTool>();

    /// <summary>
    /// Gets tools list.
    /// </summary>
    public List<ExternalTool> Tools
    {
        get { return this.toolsConfig; }
        // The setter replaces the list itself; Load later appends to whichever list is set here.
        set { this.toolsConfig = value; }
    }

    /// <summary>
    /// Saves configuration to disk.
    /// </summary>
    public void Save()
    {
        var payload = new List<object>();
        foreach (var tool in this.Tools)
        {
            // These keys must match the ones Load reads. Arguments is stored under "Params", and
            // RunMode is stored by its enum name.
            var entry = new Dictionary<string, string>
            {
                { "Caption", tool.Caption },
                { "Path", tool.Path },
                { "Params", tool.Arguments },
                { "RunMode", tool.RunMode.ToString() }
            };
            payload.Add(entry);
        }

        var configString = System.Text.Json.JsonSerializer.Serialize(payload);

        var directory = SearchSettings.DataFolder;
        // A portable install keeps the file beside the application instead of in the data folder.
        if (SearchSettings.DetectPortableInstall())
        {
            directory = AppDirectories.ApplicationFolder;
        }
        var filename = System.IO.Path.Combine(PathHelper.GetPath(directory), ExternalToolStore.FileName);

        // An empty list removes the file rather than writing "[]", so the next Load finds no file
        // and adds nothing.
        if (this.Tools.Count > 0)
        {
            File.WriteAllText(filename, configString);
        }
        else
        {
            FileCleaner.TryDeleteFile(filename);
        }
    }

    /// <summary>
    /// Loads configuration from disk.
    /// </summary>
    public void Load()
    {
        try
        {
            var filename = System.IO.Path.Combine(PathHelper.GetPath(SearchSettings.DataFolder), ExternalToolStore.FileName);
            if (SearchSettings.DetectPortableInstall())
            {
                // The portable path is resolved through AppDirectories.GetFilePath, while Save
                // combines ApplicationFolder itself.
                filename = AppDirectories.GetFilePath(ExternalToolStore.FileName, false);
            }
            if (!File.Exists(filename))
            {
                return;
            }

            var jsonString = File.ReadAllText(filename);
            var entries = System.Text.Json.JsonSerializer.Deserialize<List<Dictionary<string, string>>>(jsonString);
            // Deserialize returns null when the file's JSON is the literal null.
            if (entries == null)
            {
                return;
            }

            foreach (var entry in entries)
            {
                CommandScope runMode;
                // The result of TryParse is ignored, so a missing or unknown RunMode leaves
                // runMode at default(CommandScope).
                System.Enum.TryParse<CommandScope>(DictionaryHelpers.GetOrDefault<string, string>(entry, "RunMode"), out runMode);
                var tool = new ExternalTool(
                    DictionaryHelpers.GetOrDefault<string, string>(entry, "Caption"),
                    DictionaryHelpers.GetOrDefault<string, string>(entry, "Path"),
                    DictionaryHelpers.GetOrDefault<string, string>(entry, "Params"),
                    runMode);
                // Loaded tools are added after any already in the list; nothing is cleared first.
                this.Tools.Add(tool);
            }
        }
        catch (System.Exception ex)
        {
            // Any failure, such as unreadable JSON, is logged and not rethrown. Tools added before
            // the failure stay in the list.
            ErrorReporter.Log(ex, "ExternalToolsConfig.LoadFromFile");
        }
    }
}
