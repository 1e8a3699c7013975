/*
 * Returns a new Font that copies an existing one with another style; the caller must dispose of
 * it.
 */
using System.Drawing;

public static class FontUtil
{
	public static Font WithStyle(Font font, FontStyle style)
	{
		return new Font(font, style);
	}
}
