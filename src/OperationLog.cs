/*
 * Wraps a GroupCollection of OperationRecord entries; Count, Clear, Add and GetEntries all forward
 * to that one private field.
 */
using System.Collections.Generic;

public sealed class OperationLog
{
    private readonly GroupCollection<OperationRecord> entries = new GroupCollection<OperationRecord>();
    public int Count
    {
        get => entries.Count;
    }
    public void Clear()
    {
        entries.Clear();
    }
    public void Add(OperationRecord record)
    {
        entries.Add(record);
    }
    public IList<OperationRecord> GetEntries()
    {
        return entries;
    }
}
