/// <summary>
/// Compares byte arrays in order over at most length bytes, treating null as empty; a shorter
/// prefix sorts first, so {1,2} comes before {1,2,0}.
/// </summary>
public static class ByteComparer
{
	public static int Compare(byte[] a, byte[] b, int length)
	{
		int lengthA = a == null ? 0 : a.Length < length ? a.Length : length;
		int lengthB = b == null ? 0 : b.Length < length ? b.Length : length;
		int common = lengthA < lengthB ? lengthA : lengthB;
		for (int i = 0; i < common; i++)
		{
			if (a[i] != b[i])
			{
				return a[i] < b[i] ? -1 : 1;
			}
		}
		return lengthA.CompareTo(lengthB);
	}
}
