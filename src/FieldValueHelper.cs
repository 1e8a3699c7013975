/// <summary>
/// Reports whether a value holds text: a non-empty FluentString or string; any other type counts as
/// empty.
/// </summary>
public static class FieldValueHelper
{
	public static bool HasValue(FluentString text)
	{
		return text.IsNotEmpty;
	}

	public static bool HasCustomText(object value)
	{
		if (value is FluentString)
		{
			return HasValue((FluentString)value);
		}
		return !string.IsNullOrEmpty(value as string);
	}
}
