using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Threading.Tasks;

/// <summary>
/// The scan engine and the store of its groups (FileListModel.Store). Scan walks the search folders as the active
/// profile says, groups the files by size, compares them by content and keeps the groups of identical files.
/// Folders that are missing or cannot be read are reported (TakeMessages) and the scan goes on.
/// </summary>
public sealed class ItemStore
{
	/// <summary>Mono's path with every link resolved; null where the runtime has no Mono.Posix.</summary>
	private static readonly MethodInfo UnixRealPath = Type.GetType("Mono.Unix.UnixPath, Mono.Posix, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756")?.GetMethod("GetCompleteRealPath");

	/// <summary>
	/// Guards groups only; messages is locked on itself.
	/// </summary>
	private readonly object sync = new object();

	private readonly List<Bucket> groups = new List<Bucket>();

	private readonly List<string> messages = new List<string>();

	private readonly FolderTree tree = new FolderTree();

	private readonly EntryIndex index = new EntryIndex();

	/// <summary>
	/// Replaced by every Prepare. A scan keeps the instance it started with, so a newer Prepare
	/// cancels it and its results are dropped.
	/// </summary>
	private volatile ScanProgress progress = new ScanProgress(true);

	/// <summary>
	/// Only Inform honours this; Report messages are always kept.
	/// </summary>
	private volatile bool quiet;

	/// <summary>A group was found by size only (its content was not compared).</summary>
	public event Action<Bucket> SizeOnlyGroupFound;

	/// <summary>A group holds hidden or system files.</summary>
	public event Action<Bucket> HiddenGroupFound;

	/// <summary>There are new scan messages (TakeMessages). Raised on the scan's thread.</summary>
	public event Action MessagesAdded;

	/// <summary>The groups changed. Raised on the scan's thread.</summary>
	public event Action GroupsChanged;

	public ILoadProgress LoadProgress
	{
		get { return progress; }
	}

	public ScanProgress Progress
	{
		get { return progress; }
	}

	/// <summary>The running scan's stopwatch.</summary>
	public Stopwatch Watcher
	{
		get { return progress.Stopwatch; }
	}

	public IPathBuilder PathBuilder
	{
		get { return tree; }
	}

	public EntryIndex Index
	{
		get { return index; }
	}

	/// <summary>Prepares a scan that reports what it finds.</summary>
	public void PrepareScan()
	{
		Prepare(false);
	}

	/// <summary>Prepares a quiet scan (only problems are reported).</summary>
	public void PrepareQuietScan()
	{
		Prepare(true);
	}

	/// <summary>Records that the scan failed.</summary>
	public void RecordFailure(Exception ex)
	{
		Report(string.Format(CultureInfo.CurrentCulture, "The scan stopped: {0}", ex.Message));
		progress.Finish();
	}

	public LockedGroups LockGroups()
	{
		return new LockedGroups(sync, groups);
	}

	/// <summary>Takes the groups of a results file.</summary>
	public void LoadGroups(BucketList loaded)
	{
		lock (sync)
		{
			groups.Clear();
			groups.AddRange(loaded);
		}
		Raise(GroupsChanged);
	}

	/// <summary>The scan messages not taken yet (for the log panel).</summary>
	public List<string> TakeMessages()
	{
		lock (messages)
		{
			List<string> taken = new List<string>(messages);
			messages.Clear();
			return taken;
		}
	}

	/// <summary>Scans the folders (a file in the list is compared as it is) and keeps the groups of identical files.</summary>
	public void Scan(ScanSettings settings, string[] folders)
	{
		// Captured once. If a new Prepare replaces progress during this scan, the check below
		// drops these results instead of overwriting the newer scan.
		ScanProgress current = progress;
		try
		{
			tree.Reset(SolidStateRoots(settings));
			HashSet<ResultEntry> hidden = new HashSet<ResultEntry>();
			// Null folders means none, but IncludeFiles are still added.
			List<ResultEntry> found = Collect(settings, folders ?? new string[0], current, hidden);
			List<Bucket> result = current.IsCancelled ? new List<Bucket>() : Compare(found, settings.ActiveProfile, current);
			if (current.IsCancelled)
			{
				Report("The scan was cancelled.");
				result.Clear();
			}
			// A newer scan was prepared, so its groups and index are left alone. The finally block
			// still finishes this progress and raises GroupsChanged.
			if (current != progress)
			{
				return;
			}
			lock (sync)
			{
				groups.Clear();
				groups.AddRange(result);
			}
			foreach (Bucket group in result)
			{
				// The index is filled only after the stale check, because Prepare clears it.
				EnumerableUtil.ForEach(group, index.Add);
				if (group.Level < MatchLevel.Full && SizeOnlyGroupFound != null)
				{
					SizeOnlyGroupFound(group);
				}
				if (group.Any(hidden.Contains) && HiddenGroupFound != null)
				{
					HiddenGroupFound(group);
				}
			}
			Inform(string.Format(CultureInfo.CurrentCulture, "{0} groups with {1} identical files among {2} files compared",
				result.Count, result.Sum(group => group.Count), found.Count));
		}
		finally
		{
			// Runs on exception and cancellation too, so listeners always hear that the scan
			// ended.
			current.Finish();
			Raise(GroupsChanged);
		}
	}

	/// <summary>Sets the group's sort key: the bytes its copies after the first take.</summary>
	public static void UpdateSortKey(Bucket group)
	{
		long total = 0;
		foreach (ResultEntry item in group)
		{
			total += item.Size;
		}
		// Example: sizes 100, 100 and 100 give 300 - 100 = 200. An empty group gives 0.
		group.DuplicateSize = group.Count > 0 ? total - group[0].Size : 0;
	}

	/// <summary>Puts the hard links of one file next to each other, where the first of them stands.</summary>
	public static void GatherHardLinks(Bucket group)
	{
		// With fewer than three items, the links are already next to each other. A group without
		// links keeps its order.
		if (group.Count < 3 || !group.Any(item => item.LinkGroup != 0))
		{
			return;
		}
		List<ResultEntry> ordered = new List<ResultEntry>(group.Count);
		HashSet<ResultEntry> placed = new HashSet<ResultEntry>();
		for (int index = 0; index < group.Count; index++)
		{
			ResultEntry item = group[index];
			// An item already pulled forward as a link of an earlier item is skipped.
			if (!placed.Add(item))
			{
				continue;
			}
			ordered.Add(item);
			// Example: A1, B, A2, with A1 and A2 linked, becomes A1, A2, B.
			for (int next = index + 1; item.LinkGroup != 0 && next < group.Count; next++)
			{
				if (item.IsHardLinkOf(group[next]) && placed.Add(group[next]))
				{
					ordered.Add(group[next]);
				}
			}
		}
		group.Clear();
		group.AddRange(ordered);
	}

	private void Prepare(bool quietScan)
	{
		// Cancels the running scan before the state is cleared; that scan then sees progress
		// replaced and keeps out.
		progress.Cancel();
		quiet = quietScan;
		lock (sync)
		{
			groups.Clear();
		}
		index.Clear();
		lock (messages)
		{
			messages.Clear();
		}
		progress = new ScanProgress(false);
	}

	private List<ResultEntry> Collect(ScanSettings settings, string[] folders, ScanProgress current, HashSet<ResultEntry> hidden)
	{
		ScanFilter filter = new ScanFilter(settings);
		List<ResultEntry> found = new List<ResultEntry>();
		HashSet<string> visited = new HashSet<string>(PathNode.PathComparer);
		HashSet<string> seen = new HashSet<string>(PathNode.PathComparer);
		for (int index = 0; index < folders.Length && !current.IsCancelled; index++)
		{
			// Spaces, quotes and asterisks around a pasted path are trimmed. Entries left blank
			// are skipped.
			string folder = (folders[index] ?? string.Empty).Trim().Trim('"', '*').Trim();
			if (folder.Length == 0)
			{
				continue;
			}
			// Earlier folders rank higher, and MakeGroup puts higher ranks first. Example: with
			// three folders the ranks are 3, 2 and 1; IncludeFiles get 0.
			int rank = folders.Length - index;
			string full = FolderTree.Normalize(folder);
			if (File.Exists(full))
			{
				FileInfo file = new FileInfo(full);
				// The filter is passed, so a listed file is still checked.
				AddFile(file, tree.GetNode(file.DirectoryName), 0, rank, filter, found, hidden, seen);
			}
			else if (Directory.Exists(full))
			{
				// visited and seen are shared by all folders, so overlapping folders add each file
				// once.
				Walk(new DirectoryInfo(full), rank, settings.ActiveProfile.Recurse, filter, current, found, hidden, visited, seen);
			}
			else
			{
				Report(string.Format(CultureInfo.CurrentCulture, "Folder not found: '{0}'", folder));
			}
		}
		foreach (string file in EnumerableUtil.EmptyIfNull(settings.ActiveProfile.IncludeFiles))
		{
			if (StringUtil.HasText(file) && File.Exists(file))
			{
				FileInfo info = new FileInfo(FolderTree.Normalize(file));
				AddFile(info, tree.GetNode(info.DirectoryName), 0, 0, filter, found, hidden, seen);
			}
		}
		return found;
	}

	/// <summary>Walks the folder tree; a link to a folder is followed only outside other followed links (no loops).</summary>
	private void Walk(DirectoryInfo root, int rank, bool recurse, ScanFilter filter, ScanProgress current, List<ResultEntry> found, HashSet<ResultEntry> hidden, HashSet<string> visited, HashSet<string> seen)
	{
		Stack<(DirectoryInfo Folder, int Depth, bool ViaLink)> pending = new Stack<(DirectoryInfo, int, bool)>();
		pending.Push((root, 0, false));
		while (pending.Count > 0 && !current.IsCancelled)
		{
			(DirectoryInfo Folder, int Depth, bool ViaLink) next = pending.Pop();
			string folderPath = FolderTree.Normalize(next.Folder.FullName);
			// A folder reached twice, through overlap or a link, is read once.
			if (!visited.Add(folderPath))
			{
				continue;
			}
			current.ReportPath(folderPath);
			FileSystemInfo[] items;
			try
			{
				items = next.Folder.GetFileSystemInfos();
			}
			catch (Exception ex) when (IsAccessError(ex))
			{
				// An unreadable folder is reported and skipped; the walk goes on.
				Report(string.Format(CultureInfo.CurrentCulture, "Cannot read folder '{0}': {1}", folderPath, ex.Message));
				continue;
			}
			PathNode node = tree.GetNode(folderPath);
			// On Mono, LinkTarget is the resolved path; elsewhere it is the folder's own path.
			if (next.ViaLink)
			{
				node.IsLinked = true;
				node.LinkTarget = tree.GetNode(UnixRealPath == null ? folderPath : (string)UnixRealPath.Invoke(null, new object[] { folderPath }));
			}
			foreach (FileSystemInfo child in items)
			{
				try
				{
					FileAttributes attributes = child.Attributes;
					DirectoryInfo folder = child as DirectoryInfo;
					if (folder != null)
					{
						bool link = (attributes & FileAttributes.ReparsePoint) != 0;
						// A link is not followed from inside another followed link. ViaLink passes
						// down to every folder below a link.
						if (recurse && filter.AcceptsFolder(folder, attributes) && !(link && next.ViaLink))
						{
							pending.Push((folder, next.Depth + 1, link || next.ViaLink));
						}
					}
					else if (filter.AcceptsFile((FileInfo)child, attributes, next.Depth))
					{
						// The filter is null because AcceptsFile has already passed here.
						AddFile((FileInfo)child, node, next.Depth, rank, null, found, hidden, seen);
					}
				}
				catch (Exception ex) when (IsAccessError(ex))
				{
					Report(string.Format(CultureInfo.CurrentCulture, "Cannot read '{0}': {1}", child.FullName, ex.Message));
				}
			}
		}
	}

	/// <summary>Adds the file as an entry (filter: checks it first; null when it was checked).</summary>
	private static void AddFile(FileInfo file, PathNode folder, int depth, int rank, ScanFilter filter, List<ResultEntry> found, HashSet<ResultEntry> hidden, HashSet<string> seen)
	{
		FileAttributes attributes = file.Attributes;
		// seen.Add runs only after the filter accepts, so a rejected file is not marked as seen.
		if (filter != null && !filter.AcceptsFile(file, attributes, depth) || !seen.Add(file.FullName))
		{
			return;
		}
		PlainEntry entry = new PlainEntry();
		entry.Name = file.Name;
		entry.Folder = folder;
		entry.ReadFrom(file);
		// Depth 0, a file right in the search folder, is stored as 1.
		entry.SetPathDepth(depth + 1);
		entry.FolderRank = rank;
		if (ScanFilter.IsHiddenOrSystem(attributes))
		{
			hidden.Add(entry);
		}
		found.Add(entry);
	}

	/// <summary>Same size, then same hash (then the same bytes, if the profile says so). Empty files are one group.</summary>
	private List<Bucket> Compare(List<ResultEntry> found, SearchProfile profile, ScanProgress current)
	{
		// A size held by one file cannot have duplicates, so it is dropped before hashing.
		List<List<ResultEntry>> sameSize = found.GroupBy(item => item.Size).Select(group => group.ToList()).Where(list => list.Count > 1).ToList();
		List<Bucket> result = new List<Bucket>();
		ContentHasher hasher = new ContentHasher(profile);
		ConcurrentDictionary<ResultEntry, string> hashes = new ConcurrentDictionary<ResultEntry, string>();
		if (profile.VerifyContent)
		{
			// Empty files are not hashed; they all match.
			hashes = Hash(sameSize.Where(list => list[0].Size > 0).SelectMany(list => list).ToList(), hasher, profile, current);
		}
		foreach (List<ResultEntry> sizeGroup in sameSize)
		{
			if (current.IsCancelled)
			{
				break;
			}
			if (sizeGroup[0].Size == 0)
			{
				result.Add(MakeGroup(sizeGroup, MatchLevel.Full));
				continue;
			}
			if (!profile.VerifyContent)
			{
				// Without a content check the group is Size level, which raises SizeOnlyGroupFound
				// later.
				result.Add(MakeGroup(sizeGroup, MatchLevel.Size));
				continue;
			}
			// Files whose hash failed are missing from hashes and drop out.
			foreach (IGrouping<string, ResultEntry> sameHash in sizeGroup.Where(hashes.ContainsKey).GroupBy(item => hashes[item]))
			{
				List<ResultEntry> members = sameHash.ToList();
				List<List<ResultEntry>> parts = profile.CompareBytes && members.Count > 1 ? SplitByContent(members, hasher, current) : new List<List<ResultEntry>> { members };
				// Parts of one item are dropped.
				foreach (List<ResultEntry> part in parts.Where(part => part.Count > 1))
				{
					foreach (ResultEntry item in part)
					{
						// Partial when the hasher only sampled a file of this size and no byte
						// comparison confirmed it.
						item.IsPartial = hasher.IsSampled(item.Size) && !profile.CompareBytes;
					}
					result.Add(MakeGroup(part, MatchLevel.Full));
				}
			}
		}
		// Sorted by DuplicateSize descending, then by the first item's text.
		result = result.OrderByDescending(group => group.DuplicateSize).ThenBy(group => group[0].ToString(), StringComparer.CurrentCultureIgnoreCase).ToList();
		for (int index = 0; index < result.Count; index++)
		{
			// Groups are numbered 1, 2 and so on, in sorted order.
			EnumerableUtil.ForEach(result[index], item => item.ContentId = index + 1);
		}
		return result;
	}

	/// <summary>Hashes the files: in parallel (the profile's threads) on solid-state drives, one at a time elsewhere.</summary>
	private ConcurrentDictionary<ResultEntry, string> Hash(List<ResultEntry> items, ContentHasher hasher, SearchProfile profile, ScanProgress current)
	{
		ConcurrentDictionary<ResultEntry, string> hashes = new ConcurrentDictionary<ResultEntry, string>();
		current.BeginCount(items.Count);
		Func<bool> cancelled = () => current.IsCancelled;
		Action<ResultEntry> hashOne = item =>
		{
			string path = item.ToString();
			current.ReportPath(path);
			try
			{
				// Written from several threads; the ConcurrentDictionary takes that.
				hashes[item] = hasher.Hash(path, cancelled);
				FileInfo after = new FileInfo(path);
				// Warns when the size or write time changed after collection, as the hash may no
				// longer fit the listed values.
				item.HasWarning = ScanFilter.SizeOf(after, after.Attributes) != item.Size || after.LastWriteTime != item.Modified;
			}
			catch (Exception ex) when (IsAccessError(ex))
			{
				Report(string.Format(CultureInfo.CurrentCulture, "Cannot read file '{0}': {1}", path, ex.Message));
			}
			finally
			{
				// Counted on failure too, so the percentage reaches the end.
				current.Processed.Increment();
				current.UpdatePercent();
			}
		};
		// At least one thread, even when the profile gives zero or less.
		ParallelOptions options = new ParallelOptions { MaxDegreeOfParallelism = Math.Max(1, profile.EffectiveThreads) };
		// Solid-state items are hashed first and in parallel. The rest follow one at a time.
		Parallel.ForEach(items.Where(item => item.Folder.IsOnSolidState), options, (item, state) =>
		{
			if (current.IsCancelled)
			{
				state.Stop();
				return;
			}
			hashOne(item);
		});
		foreach (ResultEntry item in items.Where(item => !item.Folder.IsOnSolidState))
		{
			if (current.IsCancelled)
			{
				break;
			}
			hashOne(item);
		}
		return hashes;
	}

	private List<List<ResultEntry>> SplitByContent(List<ResultEntry> members, ContentHasher hasher, ScanProgress current)
	{
		List<List<ResultEntry>> parts = new List<List<ResultEntry>>();
		foreach (ResultEntry item in members)
		{
			if (current.IsCancelled)
			{
				break;
			}
			try
			{
				// Each item is compared with the first item of every part until one matches. With
				// no match it starts a new part.
				List<ResultEntry> same = parts.FirstOrDefault(part => hasher.SameContent(part[0].ToString(), item.ToString(), () => current.IsCancelled));
				if (same != null)
				{
					same.Add(item);
				}
				else
				{
					parts.Add(new List<ResultEntry> { item });
				}
			}
			catch (Exception ex) when (IsAccessError(ex))
			{
				// An unreadable file is left out of every part.
				Report(string.Format(CultureInfo.CurrentCulture, "Cannot read file '{0}': {1}", item, ex.Message));
			}
		}
		return parts;
	}

	/// <summary>A group of the items, the first search folder's items first.</summary>
	private static Bucket MakeGroup(List<ResultEntry> items, MatchLevel level)
	{
		// Higher FolderRank first, then path, so the first search folder's file leads the group.
		Bucket group = new Bucket(items.OrderByDescending(item => item.FolderRank).ThenBy(item => item.ToString(), StringComparer.CurrentCultureIgnoreCase), null);
		group.Level = level;
		return group;
	}

	/// <summary>Roots of drives known to be solid-state (drive cache) or marked so by the user.</summary>
	private static IEnumerable<string> SolidStateRoots(ScanSettings settings)
	{
		List<string> roots = new List<string>();
		if (settings.DriveInfoCache != null)
		{
			// Drive-cache entries with null info are skipped.
			roots.AddRange(settings.DriveInfoCache.Where(pair => pair.Value != null && pair.Value.IsSsd).Select(pair => pair.Key));
		}
		if (settings.SsdOverrides != null)
		{
			roots.AddRange(settings.SsdOverrides.Where(pair => pair.Value).Select(pair => pair.Key));
		}
		return roots;
	}

	private static bool IsAccessError(Exception ex)
	{
		// ArgumentException and NotSupportedException cover malformed paths.
		return ex is IOException || ex is UnauthorizedAccessException || ex is SecurityException || ex is ArgumentException || ex is NotSupportedException;
	}

	private void Report(string message)
	{
		ErrorReporter.LogWarning(message);
		Add(message);
	}

	private void Inform(string message)
	{
		ErrorReporter.LogInfo(message);
		if (!quiet)
		{
			Add(message);
		}
	}

	private void Add(string message)
	{
		lock (messages)
		{
			messages.Add(message);
		}
		// Raised outside the lock.
		Raise(MessagesAdded);
	}

	private static void Raise(Action handler)
	{
		// The event's value was copied into the parameter, so a handler removed meanwhile cannot
		// make it null after the check.
		if (handler != null)
		{
			handler();
		}
	}
}
