/// <summary>
/// An interface with no members, so implementing it adds no obligations.
/// </summary>
public interface IEntryRecorder
{
}
