/// <summary>
/// Builds an OperationRecord from a category and one or two paths and adds it; a null log skips
/// both building and adding.
/// </summary>
public static class OperationLogExtensions
{
    public static void AddEntry(this OperationLog log, LogCategory category, string originalPath)
    {
        log?.Add(new OperationRecord(category, originalPath));
    }
    public static void AddEntry(this OperationLog log, LogCategory category, string originalPath, string secondPath)
    {
        log?.Add(new OperationRecord(category, originalPath, secondPath));
    }
}
