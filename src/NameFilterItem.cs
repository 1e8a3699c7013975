/// <summary>
/// The filter-bar rule on the file name; its operator is Text until the user picks another.
/// </summary>
internal sealed class NameFilterItem : CellItem
{
	public NameFilterItem()
		: base(entry => entry.Name, FilterOperator.Text, FilterOperator.NotText, FilterOperator.Equal, FilterOperator.NotEqual)
	{
		Operator = FilterOperator.Text;
	}
}
