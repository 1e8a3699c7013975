/// <summary>
/// A three-valued state (Keep, Replace, Merge) held by FilePair.State.
/// </summary>
public enum AccessState
{
	Keep = 0,
	Replace = 1,
	Merge = 2
}
