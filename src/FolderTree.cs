using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Makes one folder node per path (ItemStore.PathBuilder). Folders below a root listed as a solid-state drive are marked IsOnSolidState.
/// </summary>
public sealed class FolderTree : IPathBuilder
{
	/// <summary>
	/// Keyed by normalized path, so spellings of one folder share a node.
	/// </summary>
	private readonly ConcurrentDictionary<string, PathNode> nodes = new ConcurrentDictionary<string, PathNode>(PathNode.PathComparer);

	private HashSet<string> ssdRoots = new HashSet<string>(PathNode.PathComparer);

	public PathNode GetNode(string path)
	{
		if (string.IsNullOrEmpty(path))
		{
			return PathNode.Root;
		}
		string full = Normalize(path);
		PathNode node;
		if (nodes.TryGetValue(full, out node))
		{
			return node;
		}
		string parentPath = Path.GetDirectoryName(full);
		// Parents are made first, by recursion, so every node hangs on a chain that ends at Root.
		PathNode parent = string.IsNullOrEmpty(parentPath) ? PathNode.Root : GetNode(parentPath);
		node = new PathNode(parent, full);
		if (ssdRoots.Contains(full))
		{
			node.IsOnSolidState = true;
		}
		// Another thread may have added the path meanwhile; GetOrAdd returns the stored node, so
		// each path keeps one node.
		return nodes.GetOrAdd(full, node);
	}

	/// <summary>Forgets the nodes made so far and takes the roots of solid-state drives.</summary>
	public void Reset(IEnumerable<string> solidStateRoots)
	{
		// Built in full before being swapped in, so GetNode never sees a half-filled set. Null and
		// empty roots are dropped.
		HashSet<string> roots = new HashSet<string>(PathNode.PathComparer);
		foreach (string root in solidStateRoots)
		{
			if (!string.IsNullOrEmpty(root))
			{
				roots.Add(PathHelper.Normalize(root));
			}
		}
		ssdRoots = roots;
		nodes.Clear();
	}

	/// <summary>The full path with the platform's separators and no separator at the end (except for a root).</summary>
	public static string Normalize(string path)
	{
		string full = PathHelper.Normalize(path);
		// A path that GetFullPath rejects keeps its separator-normalized form instead of throwing.
		try
		{
			full = Path.GetFullPath(full);
		}
		catch (Exception ex) when (ex is ArgumentException || ex is NotSupportedException || ex is PathTooLongException || ex is System.Security.SecurityException)
		{
			return full;
		}
		return PathHelper.Normalize(full);
	}
}
