using System.Collections.Generic;

/// <summary>
/// The items of the results by path (ItemStore.Index): added when found or verified, removed when taken off the list.
/// </summary>
public sealed class EntryIndex
{
	private readonly Dictionary<string, FileEntry2> entries = new Dictionary<string, FileEntry2>(FileEntry3.PathComparer);

	public int Count
	{
		get
		{
			lock (entries)
			{
				return entries.Count;
			}
		}
	}

	public void Add(FileEntry2 entry)
	{
		lock (entries)
		{
			entries[entry.ToString()] = entry;
		}
	}

	public void Remove(FileEntry2 entry)
	{
		string key = entry.ToString();
		lock (entries)
		{
			FileEntry2 known;
			if (entries.TryGetValue(key, out known) && ReferenceEquals(known, entry))
			{
				entries.Remove(key);
			}
		}
	}

	internal void Clear()
	{
		lock (entries)
		{
			entries.Clear();
		}
	}
}
