using System.Collections.Generic;

/// <summary>
/// The groups read from a results file.
/// </summary>
public sealed class BucketList : List<Bucket>
{
	public BucketList(int capacity)
		: base(capacity)
	{
	}
}
