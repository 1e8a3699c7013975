/// <summary>
/// Profile kinds; Normal is an alias of None (both zero), alongside three extension-list kinds.
/// </summary>
public enum ProfileKind
{
	None = 0,
	Normal = None,
	IncludeExtensions = 1,
	ExcludeExtensions = 2,
	SkipExtensions = 3
}
