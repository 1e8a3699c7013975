/// <summary>
/// What the items of a group (and the groups) are ordered by.
/// </summary>
public enum SortField
{
	/// <summary>
	/// Underlying values follow declaration order, from Name = 0 to PathLength = 7.
	/// </summary>
	Name,
	Folder,
	Type,
	Size,
	Count,
	Modified,
	Rank,
	PathLength
}
