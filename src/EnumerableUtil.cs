/*
 * Sequence helpers that treat a null sequence as empty, so callers need no null checks. They wrap
 * LINQ or plain loops, and the first-item and count tests stop reading as soon as they have their
 * answer.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public static class EnumerableUtil
{
	public static IEnumerable<T> EmptyIfNull<T>(IEnumerable<T> source)
	{
		return source ?? Enumerable.Empty<T>();
	}

	public static T FirstOr<T>(IEnumerable<T> source, T defaultValue)
	{
		if (source != null)
		{
			foreach (T item in source)
			{
				// The first item is returned at once, so only one item is ever read.
				return item;
			}
		}
		return defaultValue;
	}

	public static T FirstOrDefault<T>(IEnumerable<T> source)
	{
		return FirstOr(source, default(T));
	}

	public static bool IsNullOrEmpty<T>(IEnumerable<T> source)
	{
		return source == null || !source.Any();
	}

	public static IEnumerable<T> OfType<T>(IEnumerable source)
	{
		return source == null ? Enumerable.Empty<T>() : Enumerable.OfType<T>(source);
	}

	public static IEnumerable<T> Ordered<T>(IEnumerable<T> source)
	{
		// Uses the type's default comparer; items that can't be compared throw only when the
		// result is enumerated.
		return EmptyIfNull(source).OrderBy(item => item, Comparer<T>.Default);
	}

	public static bool HasAtLeast<T>(IEnumerable<T> source, int atLeast)
	{
		if (atLeast <= 0)
		{
			// Zero or less is always reached, even for a null source.
			return true;
		}
		int count = 0;
		foreach (T item in EmptyIfNull(source))
		{
			// Stops early: with atLeast 2, at most two items are read.
			if (++count >= atLeast)
			{
				return true;
			}
		}
		return false;
	}

	public static void ForEach<T>(IEnumerable<T> source, System.Action<T> action)
	{
		foreach (T item in EmptyIfNull(source))
		{
			action(item);
		}
	}

	public static IEnumerable<T> WhereNotNull<T>(IEnumerable<T> source)
	{
		return EmptyIfNull(source).Where(item => item != null);
	}

	public static List<T> ToList<T>(IEnumerable<T> source, int capacity)
	{
		// A negative capacity becomes 0.
		List<T> result = new List<T>(capacity > 0 ? capacity : 0);
		result.AddRange(EmptyIfNull(source));
		return result;
	}

	public static void CopyInto<T>(IEnumerable<T> source, List<T> into)
	{
		// The target is cleared first, so passing the same list as source and target leaves it
		// empty.
		into.Clear();
		into.AddRange(EmptyIfNull(source));
	}

	public static Bucket ToBucket(IEnumerable<ResultEntry> items, Bucket parent)
	{
		return new Bucket(items, parent);
	}

	public static IEnumerable<T> Flatten<T>(IEnumerable<IEnumerable<T>> groups)
	{
		// Null inner groups are skipped as empty.
		return EmptyIfNull(groups).SelectMany(group => EmptyIfNull(group));
	}
}
