/// <summary>
/// The texts the filter bar shows for its operators.
/// </summary>
public static class FilterOperatorNames
{
	public static string GetName(FilterOperator op)
	{
		switch (op)
		{
			case FilterOperator.Text:
				return "*";
			case FilterOperator.NotText:
				return "!*";
			case FilterOperator.Equal:
				return "=";
			case FilterOperator.NotEqual:
				return "<>";
			case FilterOperator.Less:
				return "<";
			case FilterOperator.Greater:
				return ">";
			default:
				return string.Empty;
		}
	}
}
