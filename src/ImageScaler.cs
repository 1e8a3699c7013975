/*
 * Stretches an image into a new bitmap of the given size, ignoring the aspect ratio. The caller
 * owns the result.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

public static class ImageScaler
{
	public static Image Resize(Image source, int width, int height)
	{
		// Sizes below 1 become 1, since Bitmap needs positive dimensions.
		Bitmap result = new Bitmap(Math.Max(1, width), Math.Max(1, height));
		using (Graphics graphics = Graphics.FromImage(result))
		{
			graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
			graphics.SmoothingMode = SmoothingMode.HighQuality;
			graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
			graphics.DrawImage(source, 0, 0, result.Width, result.Height);
		}
		return result;
	}
}
