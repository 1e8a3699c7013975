/// <summary>
/// How far the files of a group were compared (ordered: a higher level is a stronger match).
/// </summary>
public enum MatchLevel
{
	/// <summary>Same size; the content was not compared.</summary>
	Size,
	/// <summary>Same content.</summary>
	Full
}
