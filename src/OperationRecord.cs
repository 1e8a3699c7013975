/*
 * Holds one logged file or folder operation as an immutable record of its category, one or two
 * paths and the local time it was created, and turns it into a display message. Both constructors
 * end in the three-argument one, which stamps the time, so Timestamp is when the record was built,
 * not when it is shown. ToString picks a message template by category and fills it with the paths.
 */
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
    /// <summary>
    /// Single-path form; SecondPath stays null, and the cases for one-path categories in ToString
    /// never pass it.
    /// </summary>
    public OperationRecord(LogCategory operation, string originalPath) : this(operation, originalPath, null)
    {
    }
    public OperationRecord(LogCategory operation, string originalPath, string secondPath)
    {
        // Local time from DateTime.Now, taken once here; the record never updates it.
        timestamp = DateTime.Now;
        this.operation = operation;
        this.originalPath = originalPath;
        this.secondPath = secondPath;
    }
    public override string ToString()
    {
        string message;
        // AddFile, RemoveFile, MoveChange, FileFailed, FolderDelete and FolderDeleteOverwrite pass
        // only OriginalPath; the move, overwrite and FileDelete categories also pass SecondPath.
        switch (Operation)
        {
            case LogCategory.AddFile:
                message = StringUtil.FormatWith(Messages.LogAddFile, OriginalPath);
                break;
            case LogCategory.RemoveFile:
                message = StringUtil.FormatWith(Messages.LogRemoveFile, OriginalPath);
                break;
            case LogCategory.MoveChange:
                message = StringUtil.FormatWith(Messages.LogMoveChange, OriginalPath);
                break;
            case LogCategory.FileFailed:
                message = StringUtil.FormatWith(Messages.LogFileFailed, OriginalPath);
                break;
            case LogCategory.FileMove:
                message = StringUtil.FormatWith(Messages.LogFileMove, OriginalPath, SecondPath);
                break;
            case LogCategory.FileMoveOverwrite:
                message = StringUtil.FormatWith(Messages.LogFileMoveOverwrite, OriginalPath, SecondPath);
                break;
            case LogCategory.FileMoveIntoExisting:
                message = StringUtil.FormatWith(Messages.LogFileMoveIntoExisting, OriginalPath, SecondPath);
                break;
            case LogCategory.FileDelete:
                message = StringUtil.FormatWith(Messages.LogFileDelete, OriginalPath, SecondPath);
                break;
            case LogCategory.FileDeleteOverwrite:
                message = StringUtil.FormatWith(Messages.LogFileDeleteOverwrite, OriginalPath, SecondPath);
                break;
            case LogCategory.FolderMove:
                message = StringUtil.FormatWith(Messages.LogFolderMove, OriginalPath, SecondPath);
                break;
            case LogCategory.FolderDelete:
                message = StringUtil.FormatWith(Messages.LogFolderDelete, OriginalPath);
                break;
            case LogCategory.FolderDeleteOverwrite:
                message = StringUtil.FormatWith(Messages.LogFolderDeleteOverwrite, OriginalPath);
                break;
            // Any LogCategory value without a case above yields an empty string rather than an
            // exception.
            default:
                message = string.Empty;
                break;
        }
        return message;
    }
}
