using System.Collections.Generic;

/// <summary>
/// The items of the results by path (ItemStore.Index): added when found or verified, removed when taken off the list.
/// </summary>
public sealed class EntryIndex
{
	/// <summary>
	/// Keyed by the item's path text, compared with PathNode.PathComparer.
	/// </summary>
	private readonly Dictionary<string, ResultEntry> entries = new Dictionary<string, ResultEntry>(PathNode.PathComparer);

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

	public void Add(ResultEntry entry)
	{
		lock (entries)
		{
			// A later item with the same path replaces the earlier one.
			entries[entry.ToString()] = entry;
		}
	}

	public void Remove(ResultEntry entry)
	{
		string key = entry.ToString();
		lock (entries)
		{
			ResultEntry known;
			// Removes only this very instance, so removing a replaced item keeps its successor.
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
