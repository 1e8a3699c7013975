/// <summary>
/// How often an external tool runs: once for all files, once per group, once per file.
/// </summary>
public enum CommandScope
{
	AllAtOnce,
	PerGroup,
	PerItem
}
