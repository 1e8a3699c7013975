/*
 * A List that exposes its ICollection.SyncRoot publicly as an object to lock on.
 */
using System.Collections;
using System.Collections.Generic;

public class GroupCollection<T> : List<T>
{
	public object SyncRoot
	{
		get { return ((ICollection)this).SyncRoot; }
	}
}
