using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The rule source used when ShFileInfo window supplies filter rules: ShFileInfo rules.
/// </summary>
internal sealed class DefaultRuleSource : RuleSource
{
	private static readonly DefaultRuleSource instance = new DefaultRuleSource();

	public static DefaultRuleSource fhe
	{
		get { return instance; }
	}

	public IEnumerable<CellItem> __n658c2dd8799d70ed86b2e5eb()
	{
		return Enumerable.Empty<CellItem>();
	}
}
