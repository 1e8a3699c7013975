/// <summary>
/// Version data of an item: NewestIndex is the 'newest' index of a results file (the group of the newest version).
/// </summary>
public class EntryVersionInfo
{
	public int NewestIndex;
}
