/*
 * Gives an integer's invariant text, and tests membership through VersionFormatter.Contains with
 * arguments swapped.
 */
using System.Globalization;

public static class ArrayUtil
{
	public static string ToInvariant(int value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	public static bool Contains(int value, int[] array)
	{
		return VersionFormatter.Contains(array, value);
	}
}
