/*
 * Draws a straight line with anti-aliasing and then restores the caller's smoothing mode.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

public static class ArrowDrawer
{
	public static void DrawLine(Graphics graphics, Pen pen, int x1, int y1, int x2, int y2)
	{
		SmoothingMode mode = graphics.SmoothingMode;
		graphics.SmoothingMode = SmoothingMode.AntiAlias;
		graphics.DrawLine(pen, x1, y1, x2, y2);
		// Restoring the mode keeps the change from affecting later drawing on the same Graphics.
		graphics.SmoothingMode = mode;
	}
}
