/*
 * Reads a file's access rules into one entry per account, and decides whether the current user may
 * use a folder. A folder check goes from the node to its path and then to IsUsable, which first
 * looks for a deny rule in the folder's ACL through DeniesUse. When the ACL can't be read, it
 * falls back to the read-only attribute. A static flag remembers that the platform has no ACL
 * support, so later checks go straight to the attribute test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

public static class AccessEntryBuilder
{
	/// <summary>
	/// Only a deny rule on reading or writing data makes a folder unusable; a deny on delete alone,
	/// for example, is ignored.
	/// </summary>
	private const FileSystemRights UseRights = FileSystemRights.ReadData | FileSystemRights.WriteData;

	/// <summary>
	/// Shared by all calls; once set it stays set, since nothing here clears it.
	/// </summary>
	private static bool aclUnsupported;

	public static IList<AccessEntry> Read(FilePairSide file, bool inherited)
	{
		var entries = new List<AccessEntry>();
		FileSecurity security = File.GetAccessControl(file.FullName, AccessControlSections.Access);
		// Explicit rules are always included, inherited ones only on request; identities come back
		// as account names so they can be matched as text.
		foreach (FileSystemAccessRule rule in security.GetAccessRules(true, inherited, typeof(NTAccount)))
		{
			var like = new AccessEntry(rule.IdentityReference.Value);
			// Rules for the same account, case ignored, fold into one entry: an allow ReadData
			// rule and an allow WriteData rule give AllowRights = ReadData | WriteData.
			AccessEntry entry = Find(entries, like);
			if (entry == null)
			{
				entry = like;
				entries.Add(entry);
			}
			if (rule.AccessControlType == AccessControlType.Allow)
			{
				entry.AllowRights |= rule.FileSystemRights;
			}
			else
			{
				entry.DenyRights |= rule.FileSystemRights;
			}
		}
		return entries;
	}

	public static AccessEntry Find(IList<AccessEntry> entries, AccessEntry like)
	{
		foreach (AccessEntry entry in entries)
		{
			// Null slots in the list are skipped; like itself must not be null.
			if (entry != null && string.Equals(entry.Identity, like.Identity, StringComparison.OrdinalIgnoreCase))
			{
				return entry;
			}
		}
		return null;
	}

	public static bool IsFolderUsable(PathNode folder)
	{
		return folder != null && IsUsable(PathHelper.GetPath(folder.ToPath()));
	}

	public static bool IsParentFolderUsable(PathNode node)
	{
		return node != null && IsFolderUsable(node.GetParent());
	}

	private static bool IsUsable(string folder)
	{
		if (!Directory.Exists(folder))
		{
			return false;
		}
		if (!aclUnsupported)
		{
			try
			{
				return !DeniesUse(Directory.GetAccessControl(folder, AccessControlSections.Access));
			}
			catch (PlatformNotSupportedException)
			{
				// Unauthorized and IO errors also fall through to the attribute test, but only
				// this error turns off ACL checks for later calls.
				aclUnsupported = true;
			}
			catch (UnauthorizedAccessException)
			{
			}
			catch (IOException)
			{
			}
		}
		// A folder counts as usable unless it carries the read-only attribute.
		return (new DirectoryInfo(folder).Attributes & FileAttributes.ReadOnly) == 0;
	}

	private static bool DeniesUse(DirectorySecurity security)
	{
		using (WindowsIdentity user = WindowsIdentity.GetCurrent())
		{
			// A deny rule aimed at the user's own SID or at any of the token's group SIDs counts.
			var sids = new HashSet<IdentityReference>(user.Groups);
			sids.Add(user.User);
			// Rules are read as SIDs so they compare directly with the token's identities.
			foreach (FileSystemAccessRule rule in security.GetAccessRules(true, true, typeof(SecurityIdentifier)))
			{
				if (rule.AccessControlType == AccessControlType.Deny && (rule.FileSystemRights & UseRights) != 0 && sids.Contains(rule.IdentityReference))
				{
					return true;
				}
			}
		}
		return false;
	}
}
