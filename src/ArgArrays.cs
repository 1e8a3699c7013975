/*
 * Builds argument arrays, using one holding EventArgs.Empty when given null.
 */
using System;

public static class ArgArrays
{
	public static object[] EmptyEventArgs
	{
		get { return new object[] { EventArgs.Empty }; }
	}

	public static object[] Create(params object[] args)
	{
		return args ?? EmptyEventArgs;
	}
}
