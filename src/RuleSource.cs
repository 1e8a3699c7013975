using System.Collections.Generic;

/// <summary>
/// Supplies the filter rules that FileListModel applies to the groups.
/// </summary>
internal interface RuleSource
{
	IEnumerable<CellItem> GetRules();
}
