using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

/// <summary>
/// Does the file operations on the listed items (on a worker thread; FileListModel waits for it).
/// Every file it touches is written to the operation log; a file it cannot touch is logged as failed,
/// added to the job's Errors and skipped, and the run goes on. Progress goes to the Progress field.
/// </summary>
internal sealed class OperationRunner
{
	private const string NoKeptCopyText = "no copy of this group is kept";
	private const string ChangedText = "the content differs from the copy that is kept";
	private const string VirtualText = "the file lies inside a container file";
	private const string TargetExistsText = "the target already exists: {0}";
	private const string NoTargetText = "No target folder was chosen.";
	private const string LinkFailedText = "could not create a hard link (error {0})";
	private const string RecycleFailedText = "could not move the file to the recycle bin (error {0})";
	private const string TrialLimitText = "The trial version handles {0} groups of duplicates a day; today's allowance is used up.";

	/// <summary>
	/// SHFileOperation values: FoDelete together with FofAllowUndo sends the file to the recycle
	/// bin. The silent, no-confirmation and no-error-UI flags keep the shell from showing any
	/// dialog on the worker thread.
	/// </summary>
	private const uint FoDelete = 3;
	private const ushort FofSilent = 0x0004;
	private const ushort FofNoConfirmation = 0x0010;
	private const ushort FofAllowUndo = 0x0040;
	private const ushort FofNoErrorUi = 0x0400;

	/// <summary>
	/// Link group ids handed out here count down from uint.MaxValue - 1 (the result of the first
	/// Decrement). An entry with 0 has no link group yet.
	/// </summary>
	private static long nextLinkId = uint.MaxValue;

	/// <summary>Progress of the run.</summary>
	public readonly OperationProgress Progress = new OperationProgress();

	/// <summary>Folder the next move (StartMove) or copy goes to, as chosen in the window.</summary>
	public static string TargetFolder { get; set; }

	/// <summary>Moves and copies rebuild the files' folder paths below TargetFolder.</summary>
	public static bool KeepStructure { get; set; }

	/// <summary>Which checked files the next move takes (null: all of them).</summary>
	public static Predicate<ResultEntry> MoveFilter { get; set; }

	private static bool IsUnix
	{
		get { return Environment.OSVersion.Platform == PlatformID.Unix || Environment.OSVersion.Platform == PlatformID.MacOSX; }
	}

	/// <summary>A job: where it logs, counts and finds the items.</summary>
	public abstract class Job
	{
		/// <summary>Files that could not be touched, with the reason.</summary>
		public readonly List<string> Errors = new List<string>();

		public readonly OperationLog Log;

		public readonly ResultSet Result;

		public readonly ItemStore Store;

		protected Job(OperationLog log, ResultSet result, ItemStore store)
		{
			Log = log;
			Result = result ?? new ResultSet();
			Store = store;
		}
	}

	/// <summary>A job over groups: remove duplicates (RemoveDuplicates) or move the checked files (MoveCheckedFiles).</summary>
	public sealed class GroupJob : Job
	{
		public readonly List<Bucket> Groups;

		/// <summary>Idle: a kept copy in the duplicate's own folder is preferred; Busy: any kept copy of the group.</summary>
		public ViewState ViewState;

		/// <summary>Delete the duplicates (to the recycle bin) instead of replacing them with hard links.</summary>
		public bool DeleteDuplicates;

		/// <summary>Access rights per duplicate path (from the rights editor): Keep leaves the file as it is, Merge adds its rights to the kept file.</summary>
		public Dictionary<string, AccessState> AccessStates = new Dictionary<string, AccessState>();

		public GroupJob(List<Bucket> groups, ItemStore store, OperationLog log, ResultSet result)
			: base(log, result, store)
		{
			Groups = groups ?? new List<Bucket>();
		}
	}

	/// <summary>A job over a list of items: delete (RecycleItems to the recycle bin, DeleteItemsPermanently permanently) or copy (CopyItems).</summary>
	public sealed class ItemJob : Job
	{
		public readonly List<ResultEntry> Items;

		/// <summary>The items the job has done.</summary>
		public readonly List<ResultEntry> DoneItems = new List<ResultEntry>();

		/// <summary>Also remove the folders the deletion leaves empty.</summary>
		public bool RemoveEmptyFolders;

		public ItemJob(List<ResultEntry> items, OperationLog log, ResultSet result, ItemStore store)
			: base(log, result, store)
		{
			Items = items ?? new List<ResultEntry>();
		}
	}

	/// <summary>A rename job: each item gets its new name in its own folder.</summary>
	public sealed class RenameJob : Job
	{
		public readonly List<KeyValuePair<ResultEntry, string>> Names;

		/// <summary>The name template the new names were made from.</summary>
		public readonly string Template;

		/// <summary>A name that is taken gets a number added; otherwise that file is skipped.</summary>
		public bool NumberTakenNames;

		/// <summary>The added number goes before the extension.</summary>
		public bool NumberBeforeExtension;

		public RenameJob(List<KeyValuePair<ResultEntry, string>> names, string template, OperationLog log, ResultSet result, ItemStore store)
			: base(log, result, store)
		{
			Names = names ?? new List<KeyValuePair<ResultEntry, string>>();
			Template = template ?? string.Empty;
		}
	}

	/// <summary>Deletes the items to the recycle bin (a plain delete where there is none).</summary>
	public void RecycleItems(ItemJob job)
	{
		job.Result.Counters.AddOperation();
		DeleteItems(job, true);
		job.Result.Counters.AddItems(job.DoneItems.Count);
	}

	/// <summary>Deletes the items permanently (the fast run; the caller counts it).</summary>
	public void DeleteItemsPermanently(ItemJob job)
	{
		DeleteItems(job, false);
	}

	/// <summary>
	/// Removes the checked duplicates of each group: each is replaced by a hard link to a kept copy of its
	/// group (DeleteDuplicates: deleted instead). A trial handles rules.Remaining groups a day.
	/// </summary>
	public void RemoveDuplicates(GroupJob job, ScanSettings rules)
	{
		job.Result.Counters.AddOperation();
		List<KeyValuePair<ResultEntry, Bucket>> work = new List<KeyValuePair<ResultEntry, Bucket>>();
		foreach (Bucket group in job.Groups)
		{
			foreach (ResultEntry item in group)
			{
				// The work list is built first so the progress total is known. Virtual and already
				// removed entries are never touched.
				if (item.IsChecked && !item.IsVirtual && !item.IsRemoved)
				{
					work.Add(new KeyValuePair<ResultEntry, Bucket>(item, group));
				}
			}
		}
		Progress.Begin(work.Count);
		int done = 0;
		Bucket counted = null;
		bool limitReached = false;
		foreach (KeyValuePair<ResultEntry, Bucket> pair in work)
		{
			if (Progress.IsCancelled)
			{
				break;
			}
			ResultEntry item = pair.Key;
			Bucket group = pair.Value;
			string path = PathHelper.GetPath(item.FullPath);
			Progress.ReportPath(path);
			AccessState state;
			// A path with no choice in AccessStates is treated as Replace.
			if (job.AccessStates == null || !job.AccessStates.TryGetValue(path, out state))
			{
				state = AccessState.Replace;
			}
			// Keep only matters when linking. Such an entry is unchecked and advances progress,
			// but it is not counted as done. When deleting, the rights choice is ignored.
			if (!job.DeleteDuplicates && state == AccessState.Keep)
			{
				item.IsChecked = false;
				Progress.Advance();
				continue;
			}
			// The allowance is charged once per group. Work is in group order, so a change of
			// group means a new group. A group is charged even if all its files then fail.
			if (!ReferenceEquals(counted, group))
			{
				if (!CountGroup(rules))
				{
					limitReached = true;
					break;
				}
				counted = group;
			}
			ResultEntry keeper = FindKeeper(group, item, job.ViewState == ViewState.Idle);
			if (keeper == null)
			{
				Fail(job.Log, job.Errors, path, NoKeptCopyText);
			}
			else if (job.DeleteDuplicates)
			{
				if (DeleteDuplicate(job.Log, job.Errors, item, keeper, LogCategory.FileDelete))
				{
					++done;
				}
			}
			else if (LinkDuplicate(job.Log, job.Errors, item, keeper, group, state == AccessState.Merge, LogCategory.MoveChange))
			{
				++done;
			}
			Progress.Advance();
		}
		job.Result.Counters.AddItems(done);
		// Thrown only after the counts are added, so the files done before the limit still count.
		if (limitReached)
		{
			throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, TrialLimitText, rules.Limit));
		}
	}

	/// <summary>Moves the checked files of the groups (those MoveFilter takes) into TargetFolder; the items follow them.</summary>
	public void MoveCheckedFiles(GroupJob job)
	{
		string target = TargetFolder;
		Predicate<ResultEntry> filter = MoveFilter;
		if (StringUtil.IsNullOrWhiteSpace(target))
		{
			throw new InvalidOperationException(NoTargetText);
		}
		job.Result.Counters.AddOperation();
		// Distinct keeps an entry that is listed in several of the groups from being moved twice.
		List<ResultEntry> items = job.Groups.SelectMany(group => group).Where(item => item.IsChecked && !item.IsRemoved && (filter == null || filter(item))).Distinct().ToList();
		Progress.Begin(items.Count);
		int done = EachFile(job, items, item => item, (item, path) =>
		{
			string destination = FreeDestination(target, path, KeepStructure);
			File.Move(path, destination);
			// The entry leaves the index before its folder changes and rejoins it afterwards, so
			// the index never holds it under the old folder.
			job.Store?.Index.Remove(item);
			item.Folder = job.Store != null ? job.Store.PathBuilder.GetNode(Path.GetDirectoryName(destination)) : FolderNode(Path.GetDirectoryName(destination));
			job.Store?.Index.Add(item);
			item.IsChecked = false;
			job.Log.AddEntry(LogCategory.FileMove, path, destination);
		});
		job.Result.Counters.AddItems(done);
	}

	/// <summary>Renames each item in its folder to its new name.</summary>
	public void RenameItems(RenameJob job)
	{
		job.Result.Counters.AddOperation();
		ErrorReporter.LogInfo(string.Format(CultureInfo.InvariantCulture, "Rename to match '{0}': {1} files", job.Template, job.Names.Count));
		Progress.Begin(job.Names.Count);
		int done = EachFile(job, job.Names, pair => pair.Key, (pair, path) =>
		{
			ResultEntry item = pair.Key;
			string name = pair.Value;
			string destination = item.Folder.CreateChild(name).ToString();
			// A new name equal to the current path (by PathComparer, e.g. a change only in letter
			// case where the comparer ignores case) does not count as taken.
			if (!PathNode.PathComparer.Equals(destination, path) && (File.Exists(destination) || Directory.Exists(destination)))
			{
				if (!job.NumberTakenNames)
				{
					throw new IOException(string.Format(CultureInfo.CurrentCulture, TargetExistsText, destination));
				}
				// Example: "a.txt" becomes "a (2).txt" with NumberBeforeExtension, and "a.txt (2)"
				// without it.
				name = FreeName(item.Folder, name, job.NumberBeforeExtension);
				destination = item.Folder.CreateChild(name).ToString();
			}
			FileCleaner.Move(path, destination);
			job.Store?.Index.Remove(item);
			item.Name = name;
			job.Store?.Index.Add(item);
			job.Log.AddEntry(LogCategory.Rename, path, name);
		});
		job.Result.Counters.AddItems(done);
	}

	/// <summary>
	/// Merges each group into one file: its first item (lastItems: its last) is kept and every other copy
	/// becomes a hard link to it (makeLinks false: is deleted to the recycle bin). A trial handles rules.Remaining groups a day.
	/// </summary>
	public void MergeGroups(List<Bucket> groups, bool makeLinks, bool lastItems, ItemStore store, OperationLog log, ResultSet result, ScanSettings rules)
	{
		result = result ?? new ResultSet();
		result.Counters.AddOperation();
		List<string> errors = new List<string>();
		// The sum is taken as long so a very large total cannot overflow int.
		Progress.Begin(groups.Sum(group => (long)group.Count));
		int done = 0;
		bool limitReached = false;
		foreach (Bucket group in groups)
		{
			if (Progress.IsCancelled)
			{
				break;
			}
			// The count is saved now because deleted entries are removed from the group below, and
			// progress must still advance by the original size.
			int groupCount = group.Count;
			List<ResultEntry> items = group.Where(item => !item.IsVirtual && !item.IsRemoved && item.Exists).ToList();
			// With fewer than two real, present files, or with all of them already one file, there
			// is nothing to merge. The group is not charged to the allowance but still advances
			// progress.
			if (items.Count < 2 || items.All(item => item.IsSameFileAs(items[0])))
			{
				AdvanceBy(group.Count);
				continue;
			}
			if (!CountGroup(rules))
			{
				limitReached = true;
				break;
			}
			// The keeper is picked from the filtered list, so a virtual, removed or missing entry
			// is never kept.
			ResultEntry keeper = lastItems ? items[items.Count - 1] : items[0];
			foreach (ResultEntry item in items)
			{
				if (ReferenceEquals(item, keeper) || item.IsSameFileAs(keeper))
				{
					continue;
				}
				Progress.ReportPath(PathHelper.GetPath(item.FullPath));
				if (makeLinks ? LinkDuplicate(log, errors, item, keeper, group, false, LogCategory.FileMoveIntoExisting) : DeleteDuplicate(log, errors, item, keeper, LogCategory.FileDelete))
				{
					++done;
					if (!makeLinks)
					{
						store?.Index.Remove(item);
						// The deleted entry is removed from this group and from every enclosing
						// group, so no parent still lists it.
						for (Bucket owner = group; owner != null; owner = owner.Parent)
						{
							owner.Remove(item);
						}
					}
				}
			}
			AdvanceBy(groupCount);
		}
		result.Counters.AddItems(done);
		if (limitReached)
		{
			// Unlike RemoveDuplicates, the limit is reported together with the file errors in one
			// IOException at the end.
			errors.Add(string.Format(CultureInfo.CurrentCulture, TrialLimitText, rules.Limit));
		}
		if (errors.Count > 0)
		{
			throw new IOException(string.Join(Environment.NewLine, errors));
		}
	}

	/// <summary>The checked duplicates whose access rights differ from those of the copy a dedupe run keeps (First: the kept file); none where the file system has no ACLs.</summary>
	public static List<FilePair> GetRightsPairs(IEnumerable<Bucket> groups, ViewState state)
	{
		List<FilePair> pairs = new List<FilePair>();
		foreach (Bucket group in groups)
		{
			foreach (ResultEntry item in group.Where(entry => entry.IsChecked && !entry.IsVirtual && !entry.IsRemoved))
			{
				ResultEntry keeper = FindKeeper(group, item, state == ViewState.Idle);
				if (keeper == null)
				{
					continue;
				}
				FilePair pair = new FilePair(PathHelper.GetPath(keeper.FullPath), PathHelper.GetPath(item.FullPath));
				try
				{
					IList<AccessEntry> kept = AccessEntryBuilder.Read(pair.First, false);
					IList<AccessEntry> duplicate = AccessEntryBuilder.Read(pair.Second, false);
					// The rights count as different when the entry counts differ, or when a kept
					// entry has no equal allow and deny rights in the duplicate.
					if (kept.Count != duplicate.Count || kept.Any(entry => !SameRights(entry, AccessEntryBuilder.Find(duplicate, entry))))
					{
						pairs.Add(pair);
					}
				}
				catch (PlatformNotSupportedException)
				{
					// No ACLs on this platform: the pairs gathered so far are returned, and none
					// at all on the first file.
					return pairs;
				}
				catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
				{
					ErrorReporter.LogDebug(ex.Message + " '" + pair.Second.FullName + "'");
				}
			}
		}
		return pairs;
	}

	private static bool SameRights(AccessEntry first, AccessEntry second)
	{
		// A missing counterpart (null) counts as different rights.
		return second != null && first.AllowRights == second.AllowRights && first.DenyRights == second.DenyRights;
	}

	/// <summary>Copies the items into TargetFolder (KeepStructure: below their folder paths); the list does not change.</summary>
	public void CopyItems(ItemJob job)
	{
		string target = TargetFolder;
		if (StringUtil.IsNullOrWhiteSpace(target))
		{
			throw new InvalidOperationException(NoTargetText);
		}
		bool keepStructure = KeepStructure;
		job.Result.Counters.AddOperation();
		Progress.Begin(job.Items.Count);
		EachFile(job, job.Items, item => item, (item, path) =>
		{
			string destination = FreeDestination(target, path, keepStructure);
			// overwrite is false, so a file that appears after the FreeDestination check still
			// makes the copy fail rather than be replaced.
			File.Copy(path, destination, false);
			if (keepStructure)
			{
				job.Log.AddEntry(LogCategory.FolderMove, path, destination);
			}
			else
			{
				job.Log.AddEntry(LogCategory.AddFile, destination);
			}
			job.DoneItems.Add(item);
		});
		job.Result.Counters.AddItems(job.DoneItems.Count);
	}

	private void DeleteItems(ItemJob job, bool recycle)
	{
		Progress.Begin(job.Items.Count);
		HashSet<string> folders = new HashSet<string>(PathNode.PathComparer);
		EachFile(job, job.Items, item => item, (item, path) =>
		{
			if (recycle)
			{
				Recycle(path);
			}
			else
			{
				DeletePermanently(path);
			}
			item.IsRemoved = true;
			job.DoneItems.Add(item);
			job.Log.AddEntry(recycle ? LogCategory.FileDelete : LogCategory.FileDeleteOverwrite, path);
			// Only the folders of deleted files are checked afterwards. Their parents are not,
			// even if they become empty too.
			folders.Add(Path.GetDirectoryName(path));
		});
		if (!job.RemoveEmptyFolders)
		{
			return;
		}
		foreach (string folder in folders)
		{
			try
			{
				// Directory.Delete is not recursive, so it throws if something appeared meanwhile.
				// That folder is then logged as failed and the others go on.
				if (Directory.Exists(folder) && !Directory.EnumerateFileSystemEntries(folder).Any())
				{
					Directory.Delete(folder);
					job.Log.AddEntry(recycle ? LogCategory.FolderDelete : LogCategory.FolderDeleteOverwrite, folder);
				}
			}
			catch (Exception ex)
			{
				Fail(job.Log, job.Errors, folder, ex.Message);
			}
		}
	}

	/// <summary>Counts a group against a trial's daily allowance; false when it is used up.</summary>
	private static bool CountGroup(ScanSettings rules)
	{
		// No limit without rules, or when LicenseChecker.imh() returns true.
		if (rules == null || LicenseChecker.imh())
		{
			return true;
		}
		if (rules.Remaining <= 0)
		{
			return false;
		}
		rules.Offset = rules.Offset + 1;
		return true;
	}

	/// <summary>The copy of the group that stays: an unchecked file on disk, marked ones (IsKeeper) first, in the duplicate's folder first when sameFolder.</summary>
	private static ResultEntry FindKeeper(Bucket group, ResultEntry item, bool sameFolder)
	{
		ResultEntry best = null;
		int bestScore = -1;
		PathNode folder = item.TargetNode.GetParent();
		foreach (ResultEntry other in group)
		{
			if (ReferenceEquals(other, item) || other.IsChecked || other.IsVirtual || other.IsRemoved || !other.Exists)
			{
				continue;
			}
			// Score: same folder 2, IsKeeper 1. A file in the same folder outranks a marked file
			// elsewhere (2 > 1), and both together score 3. On a tie the first one found stays.
			int score = (sameFolder && PathNode.AreSame(other.TargetNode.GetParent(), folder) ? 2 : 0) + (other.IsKeeper ? 1 : 0);
			if (score > bestScore)
			{
				best = other;
				bestScore = score;
			}
		}
		return best;
	}

	/// <summary>Replaces the duplicate with a hard link to the kept file; merge: the duplicate's access rights are added to it.</summary>
	private static bool LinkDuplicate(OperationLog log, List<string> errors, ResultEntry item, ResultEntry keeper, Bucket group, bool mergeRights, LogCategory category)
	{
		string path = PathHelper.GetPath(item.FullPath);
		string keeperPath = PathHelper.GetPath(keeper.FullPath);
		// Already the same file: nothing to do. The entry is unchecked and returns false, so it is
		// not counted as done.
		if (item.IsSameFileAs(keeper))
		{
			item.IsChecked = false;
			return false;
		}
		try
		{
			// Compared right before the replacement, so a file that changed since the scan is
			// refused rather than lost.
			if (!SameContent(path, keeperPath))
			{
				throw new IOException(ChangedText);
			}
			// Read before the replacement, because after it the path shows the kept file's rights
			// and the duplicate's own are gone.
			FileSecurity rights = mergeRights ? File.GetAccessControl(path, AccessControlSections.Access) : null;
			ReplaceWithLink(path, keeperPath);
			if (rights != null)
			{
				MergeRights(keeperPath, rights);
			}
		}
		catch (Exception ex)
		{
			Fail(log, errors, path, ex.Message);
			return false;
		}
		if (keeper.LinkGroup == 0U)
		{
			keeper.LinkGroup = (uint)Interlocked.Decrement(ref nextLinkId);
		}
		item.LinkGroup = keeper.LinkGroup;
		// The kept file's count (at least 1) plus the new link. Example: a kept file with 1 link
		// gives 2, and after another duplicate gives 3. Every entry of the group that is the same
		// file as the keeper gets the new count.
		int links = Math.Max(keeper.LinkCount, 1) + 1;
		foreach (ResultEntry other in group)
		{
			if (other.IsSameFileAs(keeper))
			{
				other.LinkCount = links;
			}
		}
		item.IsChecked = false;
		log.AddEntry(category, path, keeperPath);
		return true;
	}

	/// <summary>Deletes a duplicate (to the recycle bin) of which the kept file stays.</summary>
	private static bool DeleteDuplicate(OperationLog log, List<string> errors, ResultEntry item, ResultEntry keeper, LogCategory category)
	{
		string path = PathHelper.GetPath(item.FullPath);
		string keeperPath = PathHelper.GetPath(keeper.FullPath);
		try
		{
			// A link to the kept file needs no comparison: deleting it leaves the data reachable
			// through the kept path.
			if (!item.IsSameFileAs(keeper) && !SameContent(path, keeperPath))
			{
				throw new IOException(ChangedText);
			}
			Recycle(path);
		}
		catch (Exception ex)
		{
			Fail(log, errors, path, ex.Message);
			return false;
		}
		item.IsRemoved = true;
		log.AddEntry(category, path, keeperPath);
		return true;
	}

	/// <summary>Byte by byte: the two files hold the same content (so neither is lost when one goes).</summary>
	private static bool SameContent(string path, string other)
	{
		using (FileStream first = File.OpenRead(path))
		using (FileStream second = File.OpenRead(other))
		{
			// Different lengths fail without reading. After that, a round that reads nothing ends
			// the loop with true.
			if (first.Length != second.Length)
			{
				return false;
			}
			byte[] bufferA = new byte[81920];
			byte[] bufferB = new byte[bufferA.Length];
			int count;
			do
			{
				count = StreamUtils.ReadFully(first, bufferA, bufferA.Length);
				// A short read on the second file, or any differing byte within the count read,
				// ends with false.
				if (StreamUtils.ReadFully(second, bufferB, count) != count || ByteComparer.Compare(bufferA, bufferB, count) != 0)
				{
					return false;
				}
			}
			while (count > 0);
			return true;
		}
	}

	private static void Fail(OperationLog log, List<string> errors, string path, string reason)
	{
		errors.Add(path + StringTable.Get(24) + reason);
		log.AddEntry(LogCategory.FileFailed, path);
		ErrorReporter.LogDebug(reason + " '" + path + "'");
	}

	private void AdvanceBy(int count)
	{
		for (int index = 0; index < count; ++index)
		{
			Progress.Advance();
		}
	}

	/// <summary>
	/// Runs the action on the file of each entry until the run is cancelled, with progress. An item inside an
	/// archive, or a file the action fails on, is recorded as failed and the rest go on. Returns how many it did.
	/// </summary>
	private int EachFile<T>(Job job, IEnumerable<T> entries, Func<T, ResultEntry> itemOf, Action<T, string> action)
	{
		int done = 0;
		foreach (T entry in entries)
		{
			if (Progress.IsCancelled)
			{
				break;
			}
			string path = PathHelper.GetPath(itemOf(entry).FullPath);
			Progress.ReportPath(path);
			try
			{
				if (itemOf(entry).IsVirtual)
				{
					throw new IOException(VirtualText);
				}
				action(entry, path);
				++done;
			}
			catch (Exception ex)
			{
				Fail(job.Log, job.Errors, path, ex.Message);
			}
			// Progress also advances after a failure, so it reaches the total.
			Progress.Advance();
		}
		return done;
	}

	/// <summary>The path below target for the file (see Destination), with its folder made; refused where something is there already.</summary>
	private static string FreeDestination(string target, string path, bool keepStructure)
	{
		string destination = Destination(target, path, keepStructure);
		// An existing file or folder refuses the move or copy. There is no numbering here, unlike
		// rename.
		if (File.Exists(destination) || Directory.Exists(destination))
		{
			throw new IOException(string.Format(CultureInfo.CurrentCulture, TargetExistsText, destination));
		}
		Directory.CreateDirectory(Path.GetDirectoryName(destination));
		return destination;
	}

	/// <summary>Where a file goes in the target folder: by its name, or below its folder path.</summary>
	private static string Destination(string target, string path, bool keepStructure)
	{
		if (!keepStructure)
		{
			return Path.Combine(target, Path.GetFileName(path));
		}
		// Example with keepStructure: "C:\Data\a.txt" into "D:\Out" gives root "C:\", drive "C",
		// and "D:\Out\C\Data\a.txt". "/home/a.txt" has an empty drive and gives target/home/a.txt.
		string root = Path.GetPathRoot(path) ?? string.Empty;
		string drive = root.Trim(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar, Path.VolumeSeparatorChar);
		string relative = path.Substring(root.Length);
		return drive.Length > 0 ? Path.Combine(target, drive, relative) : Path.Combine(target, relative);
	}

	/// <summary>A name in the folder that no file has: the name with " (2)", " (3)" … added.</summary>
	private static string FreeName(PathNode folder, string name, bool beforeExtension)
	{
		string extension = beforeExtension ? Path.GetExtension(name) : string.Empty;
		string stem = name.Substring(0, name.Length - extension.Length);
		// No upper bound: the loop ends at the first number whose name is free as a file or
		// folder.
		for (int number = 2; ; ++number)
		{
			string candidate = stem + " (" + number.ToString(CultureInfo.InvariantCulture) + ")" + extension;
			string path = folder.CreateChild(candidate).ToString();
			if (!File.Exists(path) && !Directory.Exists(path))
			{
				return candidate;
			}
		}
	}

	private static PathNode FolderNode(string path)
	{
		PathNode node = PathNode.Root;
		string root = Path.GetPathRoot(path);
		if (!string.IsNullOrEmpty(root))
		{
			node = new PathNode(node, root);
		}
		foreach (string part in path.Substring(root?.Length ?? 0).Split(new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries))
		{
			node = node.CreateChild(part);
		}
		return node;
	}

	/// <summary>Replaces the file with a hard link to the other one (made under a free name first, so a failed link leaves the file).</summary>
	private static void ReplaceWithLink(string path, string existing)
	{
		// The temporary link sits in the same folder, so linking and the final move stay on one
		// volume. If the link fails the original is untouched, and if the delete fails the link is
		// removed. Between the delete and the move the path briefly does not exist.
		string temporary = path + "." + Guid.NewGuid().ToString("N").Substring(0, 8) + ".tmp";
		CreateHardLink(temporary, existing);
		try
		{
			DeletePermanently(path);
		}
		catch
		{
			File.Delete(temporary);
			throw;
		}
		File.Move(temporary, path);
	}

	private static void CreateHardLink(string link, string existing)
	{
		if (IsUnix)
		{
			// libc's link takes the existing file first, the opposite order to CreateHardLinkW.
			if (UnixLink(existing, link) != 0)
			{
				throw new IOException(string.Format(CultureInfo.CurrentCulture, LinkFailedText, Marshal.GetLastWin32Error()));
			}
			return;
		}
		if (!CreateHardLinkW(link, existing, IntPtr.Zero))
		{
			throw new IOException(string.Format(CultureInfo.CurrentCulture, LinkFailedText, Marshal.GetLastWin32Error()));
		}
	}

	private static void MergeRights(string path, FileSecurity rights)
	{
		FileSecurity security = File.GetAccessControl(path, AccessControlSections.Access);
		foreach (FileSystemAccessRule rule in rights.GetAccessRules(true, false, typeof(SecurityIdentifier)))
		{
			security.AddAccessRule(rule);
		}
		File.SetAccessControl(path, security);
	}

	private static void DeletePermanently(string path)
	{
		FileAttributes attributes = File.GetAttributes(path);
		// File.Delete refuses a read-only file on Windows, so the flag is cleared first.
		if ((attributes & FileAttributes.ReadOnly) != 0)
		{
			File.SetAttributes(path, attributes & ~FileAttributes.ReadOnly);
		}
		File.Delete(path);
	}

	/// <summary>Moves the file to the recycle bin: the Windows shell's, the desktop's trash folder on Unix; a plain delete where there is none.</summary>
	private static void Recycle(string path)
	{
		if (!IsUnix)
		{
			ShFileOperation operation = new ShFileOperation
			{
				wFunc = FoDelete,
				pFrom = Path.GetFullPath(path) + "\0",
				fFlags = (ushort)(FofAllowUndo | FofNoConfirmation | FofSilent | FofNoErrorUi)
			};
			int result = SHFileOperation(ref operation);
			// A zero result alone is not enough: a file still present after the call also counts
			// as failed.
			if (result != 0 || File.Exists(path))
			{
				throw new IOException(string.Format(CultureInfo.CurrentCulture, RecycleFailedText, result));
			}
			return;
		}
		string trash = TrashFolder();
		if (trash == null)
		{
			DeletePermanently(path);
			return;
		}
		string files = Path.Combine(trash, "files");
		string info = Path.Combine(trash, "info");
		Directory.CreateDirectory(files);
		Directory.CreateDirectory(info);
		string name = Path.GetFileName(path);
		string infoPath;
		string trashed;
		// Candidate names are name, name.2, name.3 … Creating the .trashinfo with CreateNew claims
		// a name. An IOException while that info file exists means the name is taken, so the next
		// one is tried; any other error propagates.
		for (int number = 1; ; ++number)
		{
			string candidate = number == 1 ? name : name + "." + number.ToString(CultureInfo.InvariantCulture);
			infoPath = Path.Combine(info, candidate + ".trashinfo");
			trashed = Path.Combine(files, candidate);
			if (File.Exists(trashed) || Directory.Exists(trashed))
			{
				continue;
			}
			try
			{
				using (FileStream stream = new FileStream(infoPath, FileMode.CreateNew, FileAccess.Write))
				using (StreamWriter writer = new StreamWriter(stream))
				{
					// Each path segment is percent-escaped with the slashes kept. DeletionDate is
					// local time with no zone.
					writer.Write("[Trash Info]\nPath=" + EscapeTrashPath(Path.GetFullPath(path)) + "\nDeletionDate=" + DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture) + "\n");
				}
				break;
			}
			catch (IOException) when (File.Exists(infoPath))
			{
			}
		}
		try
		{
			File.Move(path, trashed);
		}
		catch
		{
			// If the move fails, the info file is removed so the trash holds no entry without a
			// file.
			File.Delete(infoPath);
			throw;
		}
	}

	/// <summary>The user's trash folder (XDG_DATA_HOME/Trash) if the desktop has made one.</summary>
	private static string TrashFolder()
	{
		// XDG_DATA_HOME, else HOME/.local/share. Without HOME it returns null and Recycle deletes
		// permanently. The folder is returned whether or not it exists; Recycle creates its files
		// and info subfolders.
		string data = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
		if (StringUtil.IsNullOrWhiteSpace(data))
		{
			string home = Environment.GetEnvironmentVariable("HOME");
			if (StringUtil.IsNullOrWhiteSpace(home))
			{
				return null;
			}
			data = Path.Combine(home, ".local", "share");
		}
		return Path.Combine(data, "Trash");
	}

	private static string EscapeTrashPath(string path)
	{
		return string.Join("/", path.Split('/').Select(Uri.EscapeDataString));
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	private struct ShFileOperation
	{
		public IntPtr hwnd;
		public uint wFunc;
		public string pFrom;
		public string pTo;
		public ushort fFlags;
		public bool fAnyOperationsAborted;
		public IntPtr hNameMappings;
		public string lpszProgressTitle;
	}

	[DllImport("shell32.dll", CharSet = CharSet.Unicode)]
	private static extern int SHFileOperation(ref ShFileOperation operation);

	[DllImport("kernel32.dll", EntryPoint = "CreateHardLinkW", CharSet = CharSet.Unicode, SetLastError = true)]
	private static extern bool CreateHardLinkW(string fileName, string existingFileName, IntPtr securityAttributes);

	[DllImport("libc", EntryPoint = "link", SetLastError = true)]
	private static extern int UnixLink(string existing, string link);
}
