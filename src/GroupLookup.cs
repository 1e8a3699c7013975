using System.Collections.Generic;

public static class GroupLookup
{
	/// <summary>The group that holds the item (null if none does).</summary>
	public static Bucket FindGroup(IEnumerable<Bucket> groups, ResultEntry item)
	{
		if (groups == null || item == null)
		{
			return null;
		}
		foreach (Bucket group in groups)
		{
			// Null groups are skipped; the first group that holds the item wins.
			if (group != null && group.Contains(item))
			{
				return group;
			}
		}
		return null;
	}
}
