using System.Collections.Generic;

public static class EntryLookup
{
	/// <summary>The folders above a folder, nearest first (the root of every path is left out).</summary>
	public static IEnumerable<FileEntry3> GetAncestors(FileEntry3 folder)
	{
		List<FileEntry3> related = new List<FileEntry3>();
		for (FileEntry3 node = folder != null ? folder.GetParent() : null; node != null && node.GetParent() != null; node = node.GetParent())
		{
			related.Add(node);
		}
		return related;
	}
}
