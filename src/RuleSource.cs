using System.Collections.Generic;

/// <summary>
/// Supplies the filter rules that FileListModel applies to the groups.
/// </summary>
internal interface RuleSource
{
	IEnumerable<CellItem> __n658c2dd8799d70ed86b2e5eb();
}
