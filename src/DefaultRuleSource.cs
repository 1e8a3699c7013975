using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The rule source used when no window supplies filter rules: no rules.
/// </summary>
internal sealed class DefaultRuleSource : RuleSource
{
	/// <summary>
	/// A single shared instance. It holds no state.
	/// </summary>
	private static readonly DefaultRuleSource instance = new DefaultRuleSource();

	public static DefaultRuleSource Instance
	{
		get { return instance; }
	}

	public IEnumerable<CellItem> GetRules()
	{
		// Always no rules.
		return Enumerable.Empty<CellItem>();
	}
}
