/*
 * A marker attribute for fields, parameters and properties; it is not inherited and carries no
 * data.
 */
using System;

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Property, Inherited = false)]
public sealed class AllowNullAttribute : Attribute
{
}
