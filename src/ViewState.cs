/// <summary>
/// Processing state of the list (script word SetState: 0 = idle, 1 = busy).
/// </summary>
public enum ViewState
{
	Idle = 0,
	Busy = 1
}
