public static class OperationLogExtensions
{
    public static void AddEntry(this OperationLog inst, LogCategory diskFileAdditionOperation, string originalPath)
    {
        inst?.Add(new OperationRecord(diskFileAdditionOperation, originalPath));
    }
    public static void AddEntry(this OperationLog inst, LogCategory diskFileAdditionOperation, string originalPath, string secondPath)
    {
        inst?.Add(new OperationRecord(diskFileAdditionOperation, originalPath, secondPath));
    }
}
