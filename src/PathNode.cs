using System;
using System.IO;

/// <summary>
/// A node of the folder tree: a folder, a file's own path, or a virtual folder inside a container file.
/// Nodes with the same path are equal.
/// </summary>
public class PathNode : IComparable<PathNode>, IComparable
{
	private static readonly StringComparer comparer = Path.DirectorySeparatorChar == '\\' ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal;

	private static readonly PathNode root = new PathNode(null, string.Empty);

	private readonly PathNode parent;

	private readonly string path;

	private PathHelper pathValue;

	/// <summary>Depth in the tree (the root is 0).</summary>
	public readonly byte Depth;

	/// <summary>Virtual: a folder inside a container file (shown with a prefix).</summary>
	public bool IsVirtualFolder;

	/// <summary>Reached through a link; LinkTarget is the folder the link leads to.</summary>
	public bool IsLinked;

	public PathNode LinkTarget;

	/// <summary>On a solid-state drive (files here may be read in parallel).</summary>
	public bool IsOnSolidState;

	/// <summary>Left out: entries in this folder are not taken from a results file.</summary>
	public bool IsExcluded;

	public PathNode(PathNode parent, string path)
	{
		this.parent = parent;
		this.path = path ?? string.Empty;
		if (parent != null)
		{
			Depth = (byte)Math.Min(byte.MaxValue, parent.Depth + 1);
			IsOnSolidState = parent.IsOnSolidState;
		}
	}

	/// <summary>The root above every path (its path is empty).</summary>
	public static PathNode Root
	{
		get { return root; }
	}

	/// <summary>Compares paths the way the file system does (case ignored on Windows).</summary>
	public static StringComparer PathComparer
	{
		get { return comparer; }
	}

	/// <summary>Same node.</summary>
	public static bool AreSame(PathNode a, PathNode b)
	{
		return a == null ? b == null : a.Equals(b);
	}

	/// <summary>One node is the other or lies inside it.</summary>
	public static bool AreRelated(PathNode a, PathNode b)
	{
		return a != null && b != null && (a.Contains(b) || b.Contains(a));
	}

	/// <summary>The node's path is the given path or lies inside it.</summary>
	public static bool IsInFolder(PathNode a, string folder)
	{
		if (a == null || string.IsNullOrEmpty(folder))
		{
			return false;
		}
		string wanted = PathHelper.Normalize(folder);
		for (PathNode node = a; node != null; node = node.parent)
		{
			if (comparer.Equals(node.path, wanted))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>The child node with the given name.</summary>
	public PathNode CreateChild(string name)
	{
		if (path.Length == 0)
		{
			return new PathNode(this, name);
		}
		char last = path[path.Length - 1];
		if (last == Path.DirectorySeparatorChar || last == Path.AltDirectorySeparatorChar)
		{
			return new PathNode(this, path + name);
		}
		return new PathNode(this, path + Path.DirectorySeparatorChar + name);
	}

	/// <summary>The parent node (null for the root).</summary>
	public PathNode GetParent()
	{
		return parent;
	}

	/// <summary>The other node is this one or lies inside it.</summary>
	public bool Contains(PathNode other)
	{
		for (PathNode node = other; node != null; node = node.parent)
		{
			if (Equals(node))
			{
				return true;
			}
		}
		return false;
	}

	public PathHelper ToPath()
	{
		if (pathValue == null)
		{
			pathValue = PathHelper.FromPath(path);
		}
		return pathValue;
	}

	public override string ToString()
	{
		return path;
	}

	public override bool Equals(object obj)
	{
		PathNode other = obj as PathNode;
		return other != null && (ReferenceEquals(this, other) || comparer.Equals(path, other.path));
	}

	public override int GetHashCode()
	{
		return comparer.GetHashCode(path);
	}

	public int CompareTo(PathNode other)
	{
		return other == null ? 1 : string.Compare(path, other.path, StringComparison.CurrentCultureIgnoreCase);
	}

	int IComparable.CompareTo(object obj)
	{
		return CompareTo(obj as PathNode);
	}
}
