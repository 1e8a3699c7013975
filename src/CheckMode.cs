/// <summary>
/// What a check command does with the items it selects (Check, Uncheck, Toggle), and the file action chosen in FilterDialog (Delete, Move, Link).
/// </summary>
public enum CheckMode
{
	Check,
	Uncheck,
	Toggle,
	Delete,
	Move,
	Link
}
