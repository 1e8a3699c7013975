/// <summary>
/// A Pair that exposes Key as Path and Value as Type.
/// </summary>
public sealed class PathTypePair<A, B> : Pair<A, B>
{
	public PathTypePair(A path, B type) : base(path, type)
	{
	}

	public A Path
	{
		get { return Key; }
	}

	public B Type
	{
		get { return Value; }
	}
}
