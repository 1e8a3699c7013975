using System;

public sealed class OperationRecord
{
    private readonly LogCategory operation;
    private readonly string originalPath;
    private readonly string secondPath;
    private readonly DateTime timestamp;
    public LogCategory Operation
    {
        get => operation;
    }
    public string OriginalPath
    {
        get => originalPath;
    }
    public string SecondPath
    {
        get => secondPath;
    }
    public DateTime Timestamp
    {
        get => timestamp;
    }
    public OperationRecord(LogCategory operation, string originalPath) : this(operation, originalPath, null)
    {
    }
    public OperationRecord(LogCategory operation, string originalPath, string secondPath)
    {
        timestamp = DateTime.Now;
        this.operation = operation;
        this.originalPath = originalPath;
        this.secondPath = secondPath;
    }
    public override string ToString()
    {
        string str;
        switch (Operation)
        {
            case LogCategory.AddFile:
                str = StringUtil.FormatWith(Messages.LogAddFile, OriginalPath);
                break;
            case LogCategory.RemoveFile:
                str = StringUtil.FormatWith(Messages.LogRemoveFile, OriginalPath);
                break;
            case LogCategory.MoveChange:
                str = StringUtil.FormatWith(Messages.LogMoveChange, OriginalPath);
                break;
            case LogCategory.FileFailed:
                str = StringUtil.FormatWith(Messages.LogFileFailed, OriginalPath);
                break;
            case LogCategory.FileMove:
                str = StringUtil.FormatWith(Messages.LogFileMove, OriginalPath, SecondPath);
                break;
            case LogCategory.FileMoveOverwrite:
                str = StringUtil.FormatWith(Messages.LogFileMoveOverwrite, OriginalPath, SecondPath);
                break;
            case LogCategory.FileMoveIntoExisting:
                str = StringUtil.FormatWith(Messages.LogFileMoveIntoExisting, OriginalPath, SecondPath);
                break;
            case LogCategory.FileDelete:
                str = StringUtil.FormatWith(Messages.LogFileDelete, OriginalPath, SecondPath);
                break;
            case LogCategory.FileDeleteOverwrite:
                str = StringUtil.FormatWith(Messages.LogFileDeleteOverwrite, OriginalPath, SecondPath);
                break;
            case LogCategory.FolderMove:
                str = StringUtil.FormatWith(Messages.LogFolderMove, OriginalPath, SecondPath);
                break;
            case LogCategory.FolderDelete:
                str = StringUtil.FormatWith(Messages.LogFolderDelete, OriginalPath);
                break;
            case LogCategory.FolderDeleteOverwrite:
                str = StringUtil.FormatWith(Messages.LogFolderDeleteOverwrite, OriginalPath);
                break;
            default:
                str = string.Empty;
                break;
        }
        return str;
    }
}
