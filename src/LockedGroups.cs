/*
 * Enters the monitor of the given object when constructed and exits it on the first Dispose only,
 * so List is read under that lock inside a using block.
 */
using System;
using System.Collections.Generic;
using System.Threading;

/// <summary>
/// The scan's groups, held locked until disposed (ItemStore.LockGroups).
/// </summary>
public sealed class LockedGroups : IDisposable
{
	private readonly object sync;

	private readonly IList<Bucket> list;

	private bool locked;

	public LockedGroups(object sync, IList<Bucket> list)
	{
		this.sync = sync;
		this.list = list;
		Monitor.Enter(sync, ref locked);
	}

	public IList<Bucket> List
	{
		get { return list; }
	}

	public void Dispose()
	{
		if (locked)
		{
			locked = false;
			Monitor.Exit(sync);
		}
	}
}
