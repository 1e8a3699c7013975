using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A group of identical files. A group made from another one (split or sorted) keeps that one as Parent.
/// </summary>
public class Bucket : List<ResultEntry>
{
	/// <summary>The group this one was made from (null for a group found by a scan).</summary>
	public Bucket Parent;

	/// <summary>Sort key: bytes the copies after the first take (ItemStore.UpdateSortKey).</summary>
	public long DuplicateSize;

	public MatchLevel Level;

	public Bucket(IEnumerable<ResultEntry> items, Bucket parent)
		: base(items ?? Enumerable.Empty<ResultEntry>())
	{
		Parent = parent;
		// A group made from another takes that group's level. A group found by a scan starts at
		// Full.
		Level = parent != null ? parent.Level : MatchLevel.Full;
		// Computed here only: items added or removed later leave DuplicateSize as it was until
		// UpdateSortKey runs again.
		ItemStore.UpdateSortKey(this);
	}

	/// <summary>Still a group of duplicates: at least two items that are still on disk.</summary>
	public bool HasDuplicates()
	{
		int present = 0;
		foreach (ResultEntry item in this)
		{
			// Removed items are skipped, and counting stops at the second present one.
			if (!item.IsRemoved && ++present >= 2)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>Copies the items into the buffer (so the group may change while they are walked) and returns it.</summary>
	public List<ResultEntry> ToList(List<ResultEntry> buffer)
	{
		// Whatever the buffer held before is dropped.
		buffer.Clear();
		buffer.AddRange(this);
		return buffer;
	}
}
