/*
 * Moves each RGB channel toward white by a percentage clamped to 0–100 and keeps alpha unchanged.
 */
using System.Drawing;

public static class ColorShading
{
	public static Color Lighten(Color color, int percent)
	{
		int amount = MathUtil.Clamp(0, percent, 100);
		return Color.FromArgb(color.A, Lighten(color.R, amount), Lighten(color.G, amount), Lighten(color.B, amount));
	}

	private static int Lighten(int channel, int percent)
	{
		// For example, channel 55 at 50% gives 55 + 200*50/100 = 155.
		return channel + (255 - channel) * percent / 100;
	}
}
