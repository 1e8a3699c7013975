/// <summary>
/// A Pair subclass that adds nothing except its own type name.
/// </summary>
public sealed class RightsEntry<TKey, TValue> : Pair<TKey, TValue>
{
	public RightsEntry(TKey key, TValue value) : base(key, value)
	{
	}
}
