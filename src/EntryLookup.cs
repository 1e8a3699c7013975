using System.Collections.Generic;

public static class EntryLookup
{
	/// <summary>The folders above a folder, nearest first (the root of every path is left out).</summary>
	public static IEnumerable<PathNode> GetAncestors(PathNode folder)
	{
		List<PathNode> related = new List<PathNode>();
		// The root is left out: for root\a\b\c this returns b, then a.
		for (PathNode node = folder != null ? folder.GetParent() : null; node != null && node.GetParent() != null; node = node.GetParent())
		{
			related.Add(node);
		}
		return related;
	}
}
