using System;
using System.Globalization;
using System.Linq;

/// <summary>
/// The filter-bar rule on the extension: Value lists extensions ("jpg; .png, gif"), Text keeps those, NotText the others.
/// </summary>
internal sealed class ExtensionFilterItem : CellItem
{
	private static readonly char[] Separators = { ';', ',', ' ', '|' };

	public ExtensionFilterItem()
		: base(entry => entry.Extension, FilterOperator.Text, FilterOperator.NotText)
	{
	}

	protected override bool Matches(object actual)
	{
		string extension = Normalize(Convert.ToString(actual, CultureInfo.InvariantCulture));
		bool listed = Convert.ToString(Value, CultureInfo.InvariantCulture)
			.Split(Separators, StringSplitOptions.RemoveEmptyEntries)
			.Any(item => string.Equals(Normalize(item), extension, StringComparison.OrdinalIgnoreCase));
		return Operator == FilterOperator.NotText ? !listed : listed;
	}

	private static string Normalize(string extension)
	{
		return (extension ?? string.Empty).Trim().TrimStart('*').TrimStart('.');
	}
}
