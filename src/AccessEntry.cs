/*
 * Holds one identity's allowed and denied file-system rights and answers queries on either set by
 * access type.
 */
using System.Security.AccessControl;

public sealed class AccessEntry
{
	private readonly string identity;

	public AccessEntry(string identity)
	{
		this.identity = identity;
	}

	public string Identity
	{
		get { return identity; }
	}

	public FileSystemRights AllowRights { get; set; }

	public FileSystemRights DenyRights { get; set; }

	public FileSystemRights GetRights(AccessControlType type)
	{
		return type == AccessControlType.Allow ? AllowRights : DenyRights;
	}

	public bool Has(AccessControlType type)
	{
		// Any type other than Allow reads DenyRights; an empty rights set counts as none.
		return GetRights(type) != 0;
	}
}
