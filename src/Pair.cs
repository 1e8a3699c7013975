/// <summary>
/// Holds a key and a value that are set once in the constructor and are read-only afterwards.
/// </summary>
public class Pair<A, B>
{
	private readonly A key;

	private readonly B value;

	public Pair(A key, B value)
	{
		this.key = key;
		this.value = value;
	}

	public A Key
	{
		get { return key; }
	}

	public B Value
	{
		get { return value; }
	}
}
