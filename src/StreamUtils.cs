/*
 * Fills a buffer from a stream, repeating reads until count bytes arrive or the stream ends.
 */
using System.IO;

public static class StreamUtils
{
	public static int ReadFully(Stream stream, byte[] buffer, int count)
	{
		int total = 0;
		while (total < count)
		{
			int read = stream.Read(buffer, total, count - total);
			if (read <= 0)
			{
				break;
			}
			total += read;
		}
		return total;
	}
}
