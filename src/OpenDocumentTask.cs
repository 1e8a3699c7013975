using System.IO;

/// <summary>
/// Opens a results file in the main window: its groups are loaded (files that changed or vanished since the save are dropped) and the file joins the recent list.
/// </summary>
internal sealed class OpenDocumentTask
{
    public MainWindow Window;

    public string FilePath;

    public void Run()
    {
        Window.fileList.StartFileSearch(FilePath, new OperationRunner());
        if (File.Exists(FilePath))
            Window.AddRecentFile(Path.GetFullPath(FilePath));
    }
}
