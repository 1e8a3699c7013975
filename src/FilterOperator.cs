/// <summary>
/// The comparison of a filter-bar rule.
/// </summary>
public enum FilterOperator
{
	None,
	Text,
	NotText,
	Equal,
	NotEqual,
	Less,
	Greater
}
