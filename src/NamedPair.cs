/// <summary>
/// A Pair that exposes Key as Lang and Value as FileInfo.
/// </summary>
public sealed class NamedPair<A, B> : Pair<A, B>
{
	public NamedPair(A lang, B fileInfo) : base(lang, fileInfo)
	{
	}

	public A Lang
	{
		get { return Key; }
	}

	public B FileInfo
	{
		get { return Value; }
	}
}
