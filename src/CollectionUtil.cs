/*
 * Adds every item of a sequence to a collection and does nothing when either is null; a set simply
 * does not add duplicates.
 */
using System.Collections.Generic;

public static class CollectionUtil
{
	public static void AddRange<T>(ICollection<T> collection, IEnumerable<T> items)
	{
		if (collection == null || items == null)
		{
			return;
		}
		foreach (T item in items)
		{
			collection.Add(item);
		}
	}

	public static void AddToSet<T>(ISet<T> set, IEnumerable<T> items)
	{
		AddRange(set, items);
	}
}
