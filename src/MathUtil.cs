/// <summary>
/// Clamps a value into the range min..max, with the arguments in the order min, value, max;
/// Clamp(0, 150, 100) returns 100.
/// </summary>
public static class MathUtil
{
	public static int Clamp(int min, int value, int max)
	{
		if (value < min)
		{
			return min;
		}
		return value > max ? max : value;
	}
}
