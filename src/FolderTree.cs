using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Makes one folder node per path (ItemStore.PathBuilder). Folders below a root listed as a solid-state drive are marked IsOnSolidState.
/// </summary>
public sealed class FolderTree : IPathBuilder
{
	private readonly ConcurrentDictionary<string, FileEntry3> nodes = new ConcurrentDictionary<string, FileEntry3>(FileEntry3.PathComparer);

	private HashSet<string> ssdRoots = new HashSet<string>(FileEntry3.PathComparer);

	public FileEntry3 GetNode(string path)
	{
		if (string.IsNullOrEmpty(path))
		{
			return FileEntry3.Root;
		}
		string full = Normalize(path);
		FileEntry3 node;
		if (nodes.TryGetValue(full, out node))
		{
			return node;
		}
		string parentPath = Path.GetDirectoryName(full);
		FileEntry3 parent = string.IsNullOrEmpty(parentPath) ? FileEntry3.Root : GetNode(parentPath);
		node = new FileEntry3(parent, full);
		if (ssdRoots.Contains(full))
		{
			node.IsOnSolidState = true;
		}
		return nodes.GetOrAdd(full, node);
	}

	/// <summary>Forgets the nodes made so far and takes the roots of solid-state drives.</summary>
	public void Reset(IEnumerable<string> solidStateRoots)
	{
		HashSet<string> roots = new HashSet<string>(FileEntry3.PathComparer);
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
