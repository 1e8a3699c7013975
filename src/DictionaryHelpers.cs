/*
 * Dictionary lookups that return a default instead of throwing, and text joining of key/value
 * pairs.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

public static class DictionaryHelpers
{
	public static V GetOrDefault<K, V>(IDictionary<K, V> dictionary, K key, V defaultValue)
	{
		V value;
		// A null dictionary or a null key gives the default without a lookup.
		if (dictionary != null && key != null && dictionary.TryGetValue(key, out value))
		{
			return value;
		}
		return defaultValue;
	}

	public static V GetOrDefault<K, V>(IDictionary<K, V> dictionary, K key)
	{
		return GetOrDefault(dictionary, key, default(V));
	}

	public static string Join<K, V>(IDictionary<K, V> dictionary, string separator, string format)
	{
		if (dictionary == null)
		{
			return string.Empty;
		}
		// With a null format, {a:1, b:2} joined by ", " gives "a=1, b=2"; pairs follow the
		// dictionary's enumeration order.
		string pairFormat = format ?? "{0}={1}";
		return string.Join(separator, dictionary.Select(pair => string.Format(CultureInfo.CurrentCulture, pairFormat, pair.Key, pair.Value)));
	}
}
