/*
 * Keeps the grouped search results shown in a list view and turns user and script commands into
 * check marks, filters, sort orders and file operations on them. A scan or a saved index fills
 * ItemStore, and FinishScan or StartFileSearch then copies its groups into Groups. GetSortedGroups
 * lazily derives the split, filtered and sorted list that most commands walk, and it rebuilds only
 * after Invalidate or a file operation sets needsRebuild. Each change to check marks ends in
 * ResortGroup, which recomputes keeper marks for that group, followed by a view notification. Long
 * operations run on a Task while the caller blocks on it, then merge PendingResult into
 * CommittedResult, and RunScript parses one command per line into actions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using WmiDriveInfo;
using WmiDriveInfo.WmiObjects;

internal sealed class FileListModel
{
    /// <summary>
    /// Process-wide feature settings, read by StartDedupe to decide whether the extra job options
    /// are applied.
    /// </summary>
    private static FeatureFlags appSettings;
    private static SessionDictionary globalOptions;

    /// <summary>
    /// Words ParseBool accepts after lowercasing; besides the two table entries, "1" and "y" always
    /// mean true and "0" and "n" always mean false.
    /// </summary>
    private static readonly string[] TrueWords = new string[] { "1", StringTable.Get(253), StringTable.Get(494), "y" };
    private static readonly string[] FalseWords = new string[] { "0", StringTable.Get(254), StringTable.Get(495), "n" };

    private readonly ViewCallback viewCallback;
    /// <summary>
    /// Current view mode. Idle makes ResortGroup use per-folder marking and limits
    /// ApplyCheckToRelated to one folder; any other value uses group-wide marking.
    /// </summary>
    private ViewState viewState;
    private bool keepOriginals;
    private bool useSizeRule;
    private bool useAnchorRule;
    private GroupMode groupMode;
    private ValueTuple<SortField, SortOrder> sortSpec;
    private bool rulesEnabled;
    /// <summary>
    /// Dirty flag for the cached sortedGroups list: set by Invalidate and after file operations,
    /// cleared at the start of a rebuild in GetSortedGroups.
    /// </summary>
    private bool needsRebuild;
    /// <summary>
    /// Set while RunScript executes so that the Log helpers record nothing for commands run from a
    /// script.
    /// </summary>
    private bool isRunningScript;
    /// <summary>
    /// Guards RunPendingScan so that a new background pass is not queued while one is still marking
    /// items.
    /// </summary>
    private bool isMarkingPending;

    /// <summary>
    /// Cache returned by GetSortedGroups; callers change items inside it in place, and a rebuild
    /// replaces the list object rather than editing it.
    /// </summary>
    private List<Bucket> sortedGroups = new List<Bucket>();
    private RuleSource ruleSource = new DefaultRuleSource();
    /// <summary>
    /// Snapshot of the rule source taken at each rebuild, so every group in one rebuild is filtered
    /// against the same rules.
    /// </summary>
    private List<CellItem> activeRules = new List<CellItem>();
    /// <summary>
    /// Held by the background pass of RunPendingScan; TryEnter makes a concurrent pass give up
    /// instead of waiting.
    /// </summary>
    private readonly object markLock = new object();

    /// <summary>
    /// The store's event handlers read viewCallback when raised, so they reach the view even though
    /// the field is assigned last. Setting SortSpec first marks the cache dirty; its redraw call
    /// has no effect yet because viewCallback is still null.
    /// </summary>
    public FileListModel(ViewCallback mainViewCallback)
    {
        SortSpec = (SortField.Name, SortOrder.Ascending);
        // A hidden group turns ShowHidden on and a size-only group turns ShowAll on; nothing in
        // this class switches them back off.
        Store.MessagesAdded += () => viewCallback?.OnScanMessages();
        Store.GroupsChanged += () => NeedsRefresh = true;
        Store.HiddenGroupFound += group => ShowHidden = true;
        Store.SizeOnlyGroupFound += group => ShowAll = true;
        viewCallback = mainViewCallback;
    }

    /// <summary>
    /// Current search settings, read on each access so that scans and merges use whatever is active
    /// at that moment.
    /// </summary>
    private static SearchSettings Settings => SearchSettings.Current;

    public static bool IsAvailable => true;

    public static FeatureFlags AppSettings
    {
        get => appSettings;
        set => appSettings = value;
    }

    public event Action LogChanged;

    public bool LoggingEnabled { get; set; }

    public List<ResultEntry> AllItems { get; } = new List<ResultEntry>(64);

    public bool NeedsRefresh { get; private set; }

    public bool IsRunning { get; private set; }

    public ItemStore Store { get; } = new ItemStore();

    public ExternalToolStore ExternalTools { get; } = new ExternalToolStore();

    public GroupCollection<Bucket> Groups { get; } = new GroupCollection<Bucket>();

    public ResultEntry FirstItem => CurrentItems.FirstOrDefault();

    public IList<ResultEntry> CurrentItems { get; set; } = new List<ResultEntry>();

    public ResultSet PendingResult { get; private set; } = new ResultSet();

    public ResultSet CommittedResult { get; private set; } = new ResultSet();

    public OperationLog OperationHistory { get; } = new OperationLog();

    public List<string> LogMessages { get; } = new List<string>();

    public bool ShowAll { get; set; }

    public bool ShowHidden { get; set; }

    /// <summary>
    /// Passed to FilterGroups as onlyComplete, so only groups whose HasDuplicates is true remain
    /// visible; RemoveMatching also uses it to decide when a group root may be dropped.
    /// </summary>
    public bool KeepOriginals
    {
        get => keepOriginals;
        set
        {
            // An unchanged value returns early, so setting the same value does not trigger a
            // redraw.
            if (keepOriginals == value)
                return;
            keepOriginals = value;
            Invalidate(false);
        }
    }

    /// <summary>
    /// Passed to FilterGroups as hideFlagged: when true, items whose Folder.IsLinked is set are
    /// left out of every group.
    /// </summary>
    public bool UseSizeRule
    {
        get => useSizeRule;
        set
        {
            if (useSizeRule == value)
                return;
            useSizeRule = value;
            Invalidate(false);
        }
    }

    /// <summary>
    /// Passed to FilterGroups as onlyChecked: when true, only groups with at least one checked item
    /// remain visible.
    /// </summary>
    public bool UseAnchorRule
    {
        get => useAnchorRule;
        set
        {
            if (useAnchorRule == value)
                return;
            useAnchorRule = value;
            Invalidate(false);
        }
    }

    /// <summary>
    /// Selects how ApplyGrouping splits groups before filtering; see SplitGroups for the three
    /// split modes.
    /// </summary>
    public GroupMode GroupMode
    {
        get => groupMode;
        set
        {
            if (groupMode == value)
                return;
            groupMode = value;
            Invalidate(false);
        }
    }

    /// <summary>
    /// Unlike the flags above, this setter invalidates even when the value is unchanged.
    /// </summary>
    public bool RulesEnabled
    {
        get => rulesEnabled;
        set
        {
            rulesEnabled = value;
            Invalidate(false);
        }
    }

    public bool IsIdle => viewState == ViewState.Idle;

    public bool IsBusy => viewState == ViewState.Busy;

    /// <summary>
    /// Field and direction read by SortGroup for items inside a group and by SortGroups for the
    /// order of groups; every assignment invalidates.
    /// </summary>
    public ValueTuple<SortField, SortOrder> SortSpec
    {
        get => sortSpec;
        set
        {
            sortSpec = value;
            Invalidate(false);
        }
    }

    /// <summary>
    /// Walks every item of every group under the collection's SyncRoot lock, so a concurrent add or
    /// clear cannot change the collection mid-walk.
    /// </summary>
    public bool AnyFlagged
    {
        get
        {
            lock (Groups.SyncRoot)
                return EnumerableUtil.Flatten<ResultEntry>(Groups).Any(item => item.Folder.IsLinked);
        }
    }

    public bool AnyMarked
    {
        get
        {
            lock (Groups.SyncRoot)
                return EnumerableUtil.Flatten<ResultEntry>(Groups).Any(item => item.HasVersionLink);
        }
    }

    public ViewState State
    {
        get => viewState;
        set => SetState(value);
    }

    /// <summary>
    /// Applies the current split mode to all of Groups, with no filtering, and reports whether any
    /// resulting part lacks duplicates; unlike the two properties above, it takes no lock.
    /// </summary>
    public bool HasIncomplete => ApplyGrouping(Groups).Any(group => !group.HasDuplicates());

    /// <summary>
    /// Switching to Busy throws before anything changes unless KeyFileReader.IsNtfsVolume is true.
    /// An actual change rebuilds the marks of all sorted groups, because ResortGroup picks its
    /// strategy from the state, and then logs the state as a number.
    /// </summary>
    private void SetState(ViewState state)
    {
        if (viewState == state)
            return;
        if (state == ViewState.Busy && !KeyFileReader.IsNtfsVolume)
            throw new InvalidOperationException(StringTable.Get(393) + Messages.NotSupportedBySystem);
        viewState = state;
        Rebuild();
        Log(string.Format(StringTable.Get(394), (int)state));
    }

    /// <summary>
    /// Replaces the whole result set; CurrentItems is cleared so that no stale selection survives,
    /// and reset=true asks the view for a full redraw.
    /// </summary>
    public void LoadGroups(IList<Bucket> groups)
    {
        CurrentItems.Clear();
        Groups.Clear();
        Groups.AddRange(groups);
        Invalidate(true);
    }

    /// <summary>
    /// Empties every list but does not set needsRebuild; sortedGroups is cleared in place, so a
    /// later GetSortedGroups call with a clean flag returns this empty list.
    /// </summary>
    public void ClearAll()
    {
        CurrentItems.Clear();
        Groups.Clear();
        sortedGroups.Clear();
        AllItems.Clear();
    }

    /// <summary>
    /// A null source falls back to the shared default instance, so ruleSource is never null.
    /// </summary>
    public void SetRuleSource(RuleSource source) => ruleSource = source ?? DefaultRuleSource.Instance;

    /// <summary>
    /// Removes each item that matches from the given groups and from Store.Index. The list may hold
    /// buckets made by splitting or filtering; a root bucket (Parent, or the group itself) is
    /// removed from Groups only when its own Count is zero. Hard-link partners of the removed items
    /// are refreshed afterwards on a background task.
    /// </summary>
    public void RemoveMatching(IList<Bucket> groups, Predicate<ResultEntry> match, bool refreshLinked = true)
    {
        // This call refreshes the view itself, so any pending refresh request is cleared first.
        NeedsRefresh = false;
        bool changed = false;
        // Keyed by LinkGroup, so each link group is refreshed once, in the last group where one of
        // its removed members was found.
        Dictionary<uint, Bucket> linked = new Dictionary<uint, Bucket>();
        List<ResultEntry> matched = new List<ResultEntry>();
        for (int index = 0; index < groups.Count; ++index)
        {
            Bucket group = groups[index];
            EnumerableUtil.CopyInto<ResultEntry>(group.Where(x => match(x)), matched);
            for (int itemIndex = 0; itemIndex < matched.Count; ++itemIndex)
            {
                ResultEntry item = matched[itemIndex];
                Store.Index.Remove(item);
                // RemoveUnchecked passes false here, so removing checked items does not start a
                // refresh of their partners.
                if (refreshLinked && item.LinkGroup > 0U)
                    linked[item.LinkGroup] = group;
            }
            if (matched.Count > 0)
            {
                group.RemoveAll(match);
                changed = true;
                // The group is empty, or with KeepOriginals on it no longer holds duplicates. For
                // example, removing both items of a two-item root group drops it from Groups; a
                // split part whose parent still holds items leaves the parent in place.
                if (group.Count == 0 || KeepOriginals && !group.HasDuplicates())
                {
                    Bucket root = group.Parent ?? group;
                    if (root.Count == 0)
                        Groups.Remove(root);
                }
                else
                    ResortGroup(group);
            }
        }
        // A single Invalidate covers all groups that changed, rather than one redraw per group.
        if (changed)
            Refresh();
        if (linked.Count <= 0)
            return;
        // Each stored group is filtered to the entries that share the removed item's LinkGroup,
        // and those entries are refreshed with Refresh(true); failures come back through
        // RunInBackground's continuation.
        RunInBackground(() =>
        {
            foreach (KeyValuePair<uint, Bucket> pair in linked)
                EnumerableUtil.ForEach<ResultEntry>(pair.Value.Where(x => x.LinkGroup == pair.Key), x => x.Refresh(true));
        });
    }

    public void Refresh() => Invalidate(false);

    public void NotifyJobStarted(OperationRunner.GroupJob job) => viewCallback?.OnJobStarted(job);

    public void NotifyJobFinished(OperationRunner.Job job) => viewCallback?.OnJobFinished(job);

    private void NotifyChecksChanged() => viewCallback?.OnChecksChanged();

    /// <summary>
    /// Only marks the cache dirty and asks the view to redraw; the rebuild itself happens lazily,
    /// usually when the redraw calls GetSortedGroups.
    /// </summary>
    private void Invalidate(bool reset)
    {
        needsRebuild = true;
        viewCallback?.RedrawList(reset);
    }

    private void BeginProgress() => viewCallback?.OnProgressStarted();

    private void EndProgress() => viewCallback?.OnProgressEnded();

    private void ReportProgress(int value) => viewCallback?.SetProgressValue(value);

    /// <summary>
    /// Returns the cache unless needsRebuild is set. A rebuild takes the visible groups (split,
    /// then filtered), drops items that fail the rules or are marked removed, discards groups left
    /// empty, sorts the items in each group, orders the groups, and then recomputes keeper marks.
    /// CurrentItems is cleared on every rebuild, even when no group is visible.
    /// </summary>
    public List<Bucket> GetSortedGroups()
    {
        if (!needsRebuild)
            return sortedGroups;
        needsRebuild = false;
        CurrentItems.Clear();
        sortedGroups.Clear();
        activeRules = ruleSource.GetRules().ToList();
        IList<Bucket> visible = GetVisibleGroups();
        if (visible.Count <= 0)
            return sortedGroups;
        List<Bucket> result = visible
            .Select(group => FilterGroup(group, activeRules))
            .Where(group => group.Count > 0)
            .Select(group => SortGroup(group))
            .ToList();
        result = SortGroups(result);
        // Marks are computed after sorting because the first eligible companion in item order is
        // the one that becomes keeper.
        result.ForEach(ResortGroup);
        sortedGroups = result;
        return sortedGroups;
    }

    /// <summary>
    /// Groups is copied to a list first, so the lazy split below does not enumerate the live
    /// collection. Splitting runs before filtering, so each folder, type or name part is filtered
    /// on its own.
    /// </summary>
    public IList<Bucket> GetVisibleGroups()
    {
        if (Groups.Count == 0)
            return Array.Empty<Bucket>();
        List<Bucket> all = Groups.ToList();
        return FilterGroups(ApplyGrouping(all), KeepOriginals, UseSizeRule, UseAnchorRule);
    }

    /// <summary>
    /// The steps run in order: flagged items are removed first, then incomplete groups are dropped,
    /// then empty groups, then groups with nothing checked. So a group of three that loses two
    /// flagged items is judged on its one remaining item.
    /// </summary>
    private static List<Bucket> FilterGroups(IEnumerable<Bucket> groups, bool onlyComplete, bool hideFlagged, bool onlyChecked)
    {
        IEnumerable<Bucket> result = groups.Select(group => ExcludeFlagged(group, hideFlagged));
        if (onlyComplete)
            result = result.Where(group => group.HasDuplicates());
        result = result.Where(group => group.Count > 0);
        if (onlyChecked)
            result = result.Where(group => group.Any(item => item.IsChecked));
        return result.ToList();
    }

    /// <summary>
    /// With GroupMode.None the same bucket objects pass through unchanged; otherwise the lazy
    /// iterator below reads GroupMode when it is enumerated.
    /// </summary>
    public IEnumerable<Bucket> ApplyGrouping(IEnumerable<Bucket> groups) => GroupMode == GroupMode.None ? groups : SplitGroups(groups);

    /// <summary>
    /// For every mode, a group with fewer than two items, or one whose items all share the key, is
    /// yielded unchanged. Otherwise the items are grouped by key and each part is wrapped in a new
    /// bucket whose parent is the original group. Example: items in folders A, A and B give parts
    /// of two and one.
    /// </summary>
    private IEnumerable<Bucket> SplitGroups(IEnumerable<Bucket> groups)
    {
        if (GroupMode == GroupMode.ByFolder)
        {
            foreach (Bucket group in groups)
            {
                if (group.Count < 2)
                {
                    yield return group;
                    continue;
                }
                PathNode folder = group[0].TargetNode.GetParent();
                if (group.All(x => PathNode.AreSame(x.TargetNode.GetParent(), folder)))
                {
                    yield return group;
                    continue;
                }
                // The original bucket is yielded whenever grouping produces fewer than two parts,
                // so a split is never a one-part copy.
                IEnumerable<IGrouping<PathNode, ResultEntry>> parts = group.GroupBy(x => x.TargetNode.GetParent());
                if (EnumerableUtil.HasAtLeast<IGrouping<PathNode, ResultEntry>>(parts, 2))
                {
                    foreach (IGrouping<PathNode, ResultEntry> part in parts)
                        yield return EnumerableUtil.ToBucket(part, group);
                }
                else
                    yield return group;
            }
        }
        else if (GroupMode == GroupMode.ByType)
        {
            foreach (Bucket group in groups)
            {
                if (group.Count < 2)
                {
                    yield return group;
                    continue;
                }
                // The type split uses each item's Folder as its key and compares keys with
                // PathNode.AreSame, the same way as the folder split.
                PathNode kind = group[0].Folder;
                if (group.All(x => PathNode.AreSame(x.Folder, kind)))
                {
                    yield return group;
                    continue;
                }
                IEnumerable<IGrouping<PathNode, ResultEntry>> parts = group.GroupBy(x => x.Folder);
                if (EnumerableUtil.HasAtLeast<IGrouping<PathNode, ResultEntry>>(parts, 2))
                {
                    foreach (IGrouping<PathNode, ResultEntry> part in parts)
                        yield return EnumerableUtil.ToBucket(part, group);
                }
                else
                    yield return group;
            }
        }
        else if (GroupMode == GroupMode.ByName)
        {
            foreach (Bucket group in groups)
            {
                if (group.Count < 2)
                {
                    yield return group;
                    continue;
                }
                // The name split has no all-equal shortcut and groups with default string
                // equality, so names that differ only in case end up in separate parts.
                IEnumerable<IGrouping<string, ResultEntry>> parts = group.GroupBy(x => x.Name);
                if (EnumerableUtil.HasAtLeast<IGrouping<string, ResultEntry>>(parts, 2))
                {
                    foreach (IGrouping<string, ResultEntry> part in parts)
                        yield return EnumerableUtil.ToBucket(part, group);
                }
                else
                    yield return group;
            }
        }
    }

    /// <summary>
    /// GetSortedGroups already recomputes marks when it rebuilds; running ResortGroup again covers
    /// a clean cache after a state change, because the marking strategy has changed.
    /// </summary>
    private void Rebuild()
    {
        GetSortedGroups().ForEach(ResortGroup);
        NotifyChecksChanged();
        viewCallback?.OnViewStateRebuilt();
    }

    /// <summary>
    /// Per-folder keeper marking. The first loop stops as soon as the group is mixed. That early
    /// break can leave noneLinked incomplete, but it does not matter because the return test below
    /// already fails for a mixed group. If every item shares one check state and none is a keeper
    /// candidate, nothing needs updating.
    /// </summary>
    private static void UpdateGroupedMarks(Bucket group)
    {
        try
        {
            bool allChecked = true;
            bool noneChecked = true;
            bool noneLinked = true;
            foreach (ResultEntry item in group)
            {
                bool isChecked = item.IsChecked;
                allChecked &= isChecked;
                noneChecked &= !isChecked;
                noneLinked &= !item.IsKeeperCandidate;
                if (!allChecked && !noneChecked)
                    break;
            }
            if ((allChecked | noneChecked) & noneLinked)
                return;
            // Only real items (not virtual) are grouped, by their parent folder, and folders that
            // AccessEntryBuilder reports as unusable are skipped, so their items keep their
            // current marks.
            List<IGrouping<PathNode, ResultEntry>> folderGroups = group
                .Where(x => !x.IsVirtual)
                .ToLookup(x => x.TargetNode.GetParent())
                .Where(g => AccessEntryBuilder.IsFolderUsable(g.Key))
                .ToList();
            foreach (IGrouping<PathNode, ResultEntry> folderGroup in folderGroups)
            {
                List<ResultEntry> checkedItems = EnumerableUtil.ToList<ResultEntry>(folderGroup.Where(x => x.IsChecked), group.Count);
                // Unchecked items that are hard links of a checked item in the same folder, but
                // not the same file entry, lose candidacy together with the checked items, because
                // keeping them would keep the data that the checked item is meant to remove.
                List<ResultEntry> siblings = folderGroup
                    .Where(x => !x.IsChecked && checkedItems.Any(c => c.IsHardLinkOf(x) && !c.IsSameFileInFolder(x)))
                    .ToList();
                foreach (ResultEntry item in checkedItems.Concat(siblings))
                    item.IsKeeperCandidate = false;
                // Companions are the unchecked items that are unlinked or not a hard link of any
                // checked item. They become candidates only when the folder has something checked;
                // in a folder with nothing checked they are set to non-candidates.
                List<ResultEntry> companions = EnumerableUtil.ToList<ResultEntry>(folderGroup
                    .Where(x => !x.IsChecked)
                    .Where(x => x.LinkGroup == 0U || checkedItems.All(c => !c.IsHardLinkOf(x) || c.IsSameFileInFolder(x))), group.Count);
                bool hasChecked = checkedItems.Count > 0;
                companions.ForEach(x => x.IsKeeperCandidate = hasChecked);
                // When no companion is keeper yet, the first one in sorted order becomes keeper,
                // so each folder with companions ends up with at least one keeper.
                if (companions.Count > 0 && !companions.Any(x => x.IsKeeper))
                    companions.First().IsKeeper = true;
            }
        }
        catch (Exception ex)
        {
            // Errors are logged and not rethrown, so a failure partway leaves the marks of the
            // folders already processed as they are.
            ErrorReporter.Log(ex, StringTable.Get(395));
        }
    }

    /// <summary>
    /// Group-wide keeper marking. Related items are the unchecked, non-virtual entries that are the
    /// same file in a folder as a checked item, tested in both directions; they lose candidacy
    /// together with the checked items. Example: in a group of three with item 0 checked and no
    /// relations, items 1 and 2 become candidates and item 1 becomes keeper.
    /// </summary>
    private static void UpdateFlatMarks(Bucket group)
    {
        ResultEntry[] checkedItems = group.Where(x => x.IsChecked).ToArray();
        List<ResultEntry> related = EnumerableUtil.ToList<ResultEntry>(group.Where(candidate => !candidate.IsVirtual && !candidate.IsChecked && checkedItems.Any(checkedItem => checkedItem.IsSameFileInFolder(candidate) || candidate.IsSameFileInFolder(checkedItem))), group.Count);
        EnumerableUtil.ForEach<ResultEntry>(checkedItems.Concat(related), x => x.IsKeeperCandidate = false);
        bool hasChecked = checkedItems.Length != 0;
        // Candidates exclude offline items and items whose parent folder is unusable; when nothing
        // is checked they are marked non-candidates but can still receive the keeper flag below.
        List<ResultEntry> others = EnumerableUtil.ToList<ResultEntry>(group.Except(checkedItems).Except(related).Where(x => !x.IsOffline && AccessEntryBuilder.IsParentFolderUsable(x.TargetNode)), group.Count);
        others.ForEach(x => x.IsKeeperCandidate = hasChecked);
        ResultEntry marked = others.FirstOrDefault(x => x.IsKeeper);
        // An existing keeper wins: every other candidate becomes keeper only if it is the same
        // file as that keeper. So one physical file stays marked and the others are cleared.
        if (marked != null)
        {
            foreach (ResultEntry item in others)
                item.IsKeeper = item.IsSameFileAs(marked);
        }
        else if (others.Count > 0 && !others.Any(x => x.IsKeeper))
            others.First().IsKeeper = true;
    }

    /// <summary>
    /// No reordering happens here. This only recomputes keeper marks, per folder when Idle and
    /// across the whole group otherwise.
    /// </summary>
    public void ResortGroup(Bucket group)
    {
        if (IsIdle)
        {
            UpdateGroupedMarks(group);
            return;
        }
        UpdateFlatMarks(group);
    }

    /// <summary>
    /// Looks the item up in the sorted groups, which can trigger a rebuild if the cache is dirty.
    /// </summary>
    private Bucket FindGroup(ResultEntry item) => GroupLookup.FindGroup(GetSortedGroups(), item);

    /// <summary>
    /// The same bucket is returned when nothing needs dropping, so unchanged groups keep their
    /// identity and parent.
    /// </summary>
    private static Bucket ExcludeFlagged(Bucket group, bool hideFlagged)
    {
        if (hideFlagged && group.Any(a => a.Folder.IsLinked))
            return EnumerableUtil.ToBucket(group.Where(c => !c.Folder.IsLinked), group);
        return group;
    }

    /// <summary>
    /// Copies the source's check state to every other entry that is the same file as the source; an
    /// unlinked source (LinkGroup 0) changes nothing, and AreSame keeps the source itself out.
    /// </summary>
    private static void PropagateToLinked(ResultEntry source, Bucket group)
    {
        if (source == null || source.LinkGroup <= 0U)
            return;
        EnumerableUtil.ForEach<ResultEntry>(group.Where(x => !VersionFormatter.AreSame(source, x) && x.IsSameFileAs(source)), x => x.IsChecked = source.IsChecked);
    }

    /// <summary>
    /// Same as PropagateToLinked but follows hard-link relations instead of same-file relations.
    /// </summary>
    private static void PropagateToRelated(ResultEntry source, Bucket group)
    {
        if (source == null || source.LinkGroup <= 0U)
            return;
        EnumerableUtil.ForEach<ResultEntry>(group.Where(x => !VersionFormatter.AreSame(source, x) && x.IsHardLinkOf(source)), x => x.IsChecked = source.IsChecked);
    }

    /// <summary>
    /// Only a keeper candidate propagates. Among unchecked candidates, and only those in the item's
    /// folder when Idle, each becomes keeper exactly when markupRelated is true and it is the item
    /// itself or tied to it. Every other one has its keeper flag cleared, so passing false clears
    /// them all.
    /// </summary>
    public void ApplyCheckToRelated(ResultEntry item, bool markupRelated)
    {
        if (item == null || !item.IsKeeperCandidate)
            return;
        PathNode folder = item.TargetNode.GetParent();
        Bucket group = FindGroup(item);
        if (group == null)
            return;
        if (IsIdle)
        {
            foreach (ResultEntry other in group.Where(x => !x.IsChecked && x.IsKeeperCandidate && PathNode.AreSame(x.TargetNode.GetParent(), folder)).ToArray())
                other.IsKeeper = other.IsKeeperCandidate & markupRelated && (VersionFormatter.AreSame(other, item) || item.IsHardLinkOf(other));
            return;
        }
        foreach (ResultEntry other in group.Where(x => !x.IsChecked && x.IsKeeperCandidate).ToArray())
            other.IsKeeper = other.IsKeeperCandidate & markupRelated && (VersionFormatter.AreSame(other, item) || item.IsSameFileAs(other));
    }

    /// <summary>
    /// Core of the bulk check commands: the predicate returns the wanted state of each item, only
    /// groups that changed have their marks recomputed, and listeners are told once at the end.
    /// Progress is reported in thousandths at most every 100 ms, so 250 of 1000 items processed
    /// reports 250.
    /// </summary>
    public void SetCheckedWhere(Func<ResultEntry, bool> predicate)
    {
        bool changed = false;
        List<Bucket> groups = GetSortedGroups();
        int total = EnumerableUtil.Flatten<ResultEntry>(groups).Count();
        ProgressTimer timer = ProgressTimer.StartNew();
        int processed = 0;
        try
        {
            BeginProgress();
            for (int index = 0; index < groups.Count; ++index)
            {
                Bucket group = groups[index];
                if (group != null)
                {
                    bool groupChanged = false;
                    for (int itemIndex = 0; itemIndex < group.Count; ++itemIndex)
                    {
                        ResultEntry item = group[itemIndex];
                        ++processed;
                        bool status = predicate(item);
                        if (status != item.IsChecked)
                        {
                            item.IsChecked = status;
                            groupChanged = true;
                        }
                    }
                    // The timer is tested once per group, not per item, so one very large group
                    // delays the next progress report until it is done.
                    if (timer.ElapsedMilliseconds > 100.0)
                    {
                        ReportProgress(processed * 1000 / total);
                        timer = ProgressTimer.StartNew();
                    }
                    if (groupChanged)
                    {
                        ResortGroup(group);
                        changed = true;
                    }
                }
            }
            if (changed)
                NotifyChecksChanged();
        }
        catch (Exception ex)
        {
            // A failing predicate is logged and stops the loop; the finally block still closes the
            // progress display.
            ErrorReporter.Log(ex, StringTable.Get(396));
        }
        finally
        {
            EndProgress();
        }
    }

    /// <summary>
    /// Public single-item entry point: it logs, applies the change with partner propagation, and
    /// then notifies listeners.
    /// </summary>
    public void SetItemChecked(bool status, ResultEntry item, Bucket group, bool force = false)
    {
        LogFlagKind(StringTable.Get(397), status, item.Node);
        SetItemCheckedCore(status, item, group, force);
        NotifyChecksChanged();
    }

    private void SetItemCheckedCore(bool status, ResultEntry item, Bucket group, bool force)
    {
        // Nothing happens when the state already matches, unless force is set and the item is
        // linked; force reapplies the state to the partners.
        if (status == item.IsChecked && (!force || item.LinkGroup == 0U))
            return;
        if (group == null)
        {
            // With no group given, the item is searched in the sorted groups; an item that is not
            // shown is left untouched.
            group = GroupLookup.FindGroup(GetSortedGroups(), item);
            if (group == null)
                return;
        }
        item.IsChecked = status;
        if (item.LinkGroup > 0U)
        {
            foreach (ResultEntry other in group)
            {
                // Same-file entries always follow the item; with force, hard links follow as well.
                if (!VersionFormatter.AreSame(item, other) && (force && item.IsHardLinkOf(other) || other.IsSameFileAs(item)))
                    other.IsChecked = status;
            }
        }
        ResortGroup(group);
    }

    public void CheckAll(bool status)
    {
        LogFlag(StringTable.Get(398), status);
        SetCheckedWhere(item => status);
    }

    /// <summary>
    /// The pattern is split into a file-name part and a folder part; the folder part is compared
    /// with the item's Folder text. A name part containing '*' or '?' becomes a lowercased regex in
    /// which '?' matches any single character; otherwise the name must match exactly, ignoring
    /// case.
    /// </summary>
    public void CheckByPattern(string pattern, bool status)
    {
        string namePart = PathHelper.GetFileName(pattern);
        string extensionPart = PathHelper.GetFolderName(pattern, false);
        Regex nameRegex = null;
        if (namePart.Contains('*') || namePart.Contains('?'))
        {
            string input = Regex.Escape(namePart).Replace(@"\*", StringTable.Get(399)).Replace(@"\?", ".");
            nameRegex = new Regex(input.ToLower());
        }
        SetCheckedWhere(item =>
        {
            // An item already in the target state returns the same state, so it costs no matching
            // and causes no change.
            if (item.IsChecked == status)
                return status;
            if (nameRegex == null)
            {
                if (!StringUtil.EqualsIgnoreCase(namePart, item.Name))
                    return item.IsChecked;
            }
            else if (!nameRegex.IsMatch(item.Name.ToLower()))
                return item.IsChecked;
            // An empty folder part means the name match alone decides.
            if (StringUtil.IsNullOrWhiteSpace(extensionPart))
                return status;
            return StringUtil.EqualsIgnoreCase(extensionPart, item.Folder.ToString()) ? status : item.IsChecked;
        });
    }

    /// <summary>
    /// Sets every item of this one group directly, with no partner propagation, because every item
    /// of the group is covered anyway.
    /// </summary>
    public void CheckGroup(Bucket group, bool status)
    {
        if (group == null)
            return;
        EnumerableUtil.ForEach<ResultEntry>(group, item => item.IsChecked = status);
        ResortGroup(group);
        NotifyChecksChanged();
    }

    /// <summary>
    /// Each item flips on its own; partners are not synchronized, so a checked entry and its
    /// unchecked partner simply swap states.
    /// </summary>
    public void InvertChecks()
    {
        Log(StringTable.Get(400));
        SetCheckedWhere(item => !item.IsChecked);
    }

    /// <summary>
    /// Contains is called for every shown item, so a hash-based collection keeps large selections
    /// fast, while a list costs a linear search per item.
    /// </summary>
    public void CheckItems(ICollection<ResultEntry> items, bool status)
    {
        CheckWhere(item => items.Contains(item), status);
    }

    public void ApplyCheckModeItems(ICollection<ResultEntry> items, CheckMode mode)
    {
        ApplyCheckModeWhere(item => items.Contains(item), mode);
    }

    public void CheckWhere(Func<ResultEntry, bool> predicate, bool status) => ApplyCheckModeWhere(predicate, status ? CheckMode.Check : CheckMode.Uncheck);

    /// <summary>
    /// Items the predicate rejects keep their state, and an unknown mode also leaves matching items
    /// unchanged.
    /// </summary>
    public void ApplyCheckModeWhere(Func<ResultEntry, bool> predicate, CheckMode mode)
    {
        SetCheckedWhere(item =>
        {
            if (!predicate(item))
                return item.IsChecked;
            switch (mode)
            {
                case CheckMode.Check:
                    return true;
                case CheckMode.Uncheck:
                    return false;
                case CheckMode.Toggle:
                    return !item.IsChecked;
                default:
                    return item.IsChecked;
            }
        });
    }

    public void CheckByKind(bool status, PathNode kind)
    {
        LogFlagKind(StringTable.Get(401), status, kind);
        SetCheckedWhere(item => MatchKind(status, kind, item));
    }

    public void CheckByName(bool status, string pattern)
    {
        LogFlagArgument(StringTable.Get(402), status, pattern);
        SetCheckedWhere(item => MatchQuery(status, pattern, item));
    }

    /// <summary>
    /// A blank extension is ignored. A missing dot is added, so "txt" becomes ".txt", which is then
    /// matched with a case-insensitive EndsWith on the item name.
    /// </summary>
    public void CheckByExtension(bool status, string extension)
    {
        if (StringUtil.IsNullOrWhiteSpace(extension))
            return;
        if (!extension.StartsWith("."))
            extension = "." + extension;
        LogFlagArgument(StringTable.Get(403), status, extension);
        SetCheckedWhere(item => MatchSuffix(status, extension, item));
    }

    public void CheckFirstOfEach(bool status)
    {
        LogFlag(StringTable.Get(404), status);
        CheckAtEdge(status, false);
    }

    public void CheckLastOfEach(bool status)
    {
        LogFlag(StringTable.Get(405), status);
        CheckAtEdge(status, true);
    }

    /// <summary>
    /// Works on the first or last item of each sorted group; since GetSortedGroups drops empty
    /// groups, both indexes exist. Only items in the opposite state are changed, and their
    /// same-file entries follow them.
    /// </summary>
    private void CheckAtEdge(bool status, bool last)
    {
        foreach (Bucket group in GetSortedGroups())
        {
            if (group == null)
                continue;
            int index = 0;
            if (last)
                index = group.Count - 1;
            if (group[index].IsChecked == !status)
            {
                group[index].IsChecked = status;
                PropagateToLinked(group[index], group);
                ResortGroup(group);
            }
        }
        NotifyChecksChanged();
    }

    /// <summary>
    /// In groups whose highest FolderRank is above 1, the first item with that rank is unchecked,
    /// along with its hard links. Example: ranks 1, 3, 3 uncheck the item at index 1; a group where
    /// every rank is 1 is left alone.
    /// </summary>
    public void CheckTopRankInGroups()
    {
        Log(StringTable.Get(406));
        foreach (Bucket group in GetSortedGroups())
        {
            int topRank = group.Max(item => item.FolderRank);
            if (topRank > 1)
            {
                for (int index = 0; index < group.Count; ++index)
                {
                    if (group[index].FolderRank == topRank)
                    {
                        group[index].IsChecked = false;
                        PropagateToRelated(group[index], group);
                        ResortGroup(group);
                        break;
                    }
                }
            }
        }
        NotifyChecksChanged();
    }

    /// <summary>
    /// selected stays 0 until the loop breaks, so each item is compared with item 0. The first
    /// checked, online item with a smaller PathDepth than item 0 is chosen; otherwise item 0 is.
    /// Example: depths 4, 2, 3 with items 1 and 2 checked selects item 1.
    /// </summary>
    public void CheckNonPreferred()
    {
        Log(StringTable.Get(407));
        foreach (Bucket group in GetSortedGroups())
        {
            int selected = 0;
            for (int index = 1; index < group.Count; ++index)
            {
                if (group[index].IsChecked && !group[index].IsOffline && group[selected].PathDepth > group[index].PathDepth)
                {
                    selected = index;
                    break;
                }
            }
            if (group[selected].IsChecked)
            {
                group[selected].IsChecked = false;
                PropagateToLinked(group[selected], group);
                if (group[selected].LinkGroup > 0U)
                {
                    // Only the contiguous run of hard links on each side of the selected item is
                    // cleared; walking stops at the first neighbor that is not a partner.
                    for (int index = selected - 1; index >= 0 && group[index].IsHardLinkOf(group[selected]); --index)
                        group[index].IsChecked = false;
                    for (int index = selected + 1; index < group.Count && group[index].IsHardLinkOf(group[selected]); ++index)
                        group[index].IsChecked = false;
                }
                ResortGroup(group);
            }
            // Runs even if nothing was unchecked, so an already unchecked candidate still marks
            // its related entries as keepers.
            if (group[selected].IsKeeperCandidate)
                ApplyCheckToRelated(group[selected], true);
        }
        NotifyChecksChanged();
    }

    public void CheckNewest(bool status)
    {
        Log(StringTable.Get(408));
        CheckByDate(status, group => group.Max(item => item.Modified));
    }

    public void CheckOldest(bool status)
    {
        Log(StringTable.Get(409));
        CheckByDate(status, group => group.Min(item => item.Modified));
    }

    /// <summary>
    /// In each group, the first item carrying the picked date gets the status, followed by its
    /// same-file and hard-link partners; the marks are recomputed for every group, changed or not.
    /// </summary>
    private void CheckByDate(bool status, Func<Bucket, DateTime> pickDate)
    {
        foreach (Bucket group in GetSortedGroups())
        {
            if (group == null)
                continue;
            DateTime date = pickDate(group);
            ResultEntry item = group.First(m => m.Modified == date);
            item.IsChecked = status;
            PropagateToLinked(item, group);
            PropagateToRelated(item, group);
            ResortGroup(group);
        }
        NotifyChecksChanged();
    }

    public void CheckRunsOfSelected(bool status)
    {
        LogFlag(StringTable.Get(410), status);
        foreach (Bucket group in GetSortedGroups())
            ExtendRuns(status, group);
        NotifyChecksChanged();
    }

    /// <summary>
    /// Every linked item already in the target state pulls its contiguous hard-link neighbors into
    /// that state. The index jumps to the end of the forward run: if items 2 to 4 are linked and
    /// item 3 is checked, items 2 and 4 get checked and the loop resumes at 5.
    /// </summary>
    private void ExtendRuns(bool status, Bucket group)
    {
        if (group == null)
            return;
        for (int index = 0; index < group.Count; ++index)
        {
            ResultEntry item = group[index];
            if (item.IsChecked == status && item.LinkGroup > 0U)
            {
                for (int before = index - 1; before >= 0 && item.IsHardLinkOf(group[before]); --before)
                    group[before].IsChecked = status;
                for (int after = index + 1; after < group.Count && item.IsHardLinkOf(group[after]); ++after)
                {
                    group[after].IsChecked = status;
                    index = after;
                }
                ResortGroup(group);
            }
        }
    }

    /// <summary>
    /// Nothing becomes checked here: checked items stay checked unless IsSystem is set, in which
    /// case they are unchecked.
    /// </summary>
    public void CheckUnprotected()
    {
        Log(StringTable.Get(411));
        SetCheckedWhere(item => item.IsChecked && !item.IsSystem);
    }

    /// <summary>
    /// Only IsReadOnly items are set to the status; all other items keep their current state.
    /// </summary>
    public void CheckNonLocked(bool status)
    {
        LogFlag(StringTable.Get(412), status);
        SetCheckedWhere(item => item.IsReadOnly ? status : item.IsChecked);
    }

    /// <summary>
    /// A group with nothing checked gets every item checked; groups with any check keep theirs.
    /// Items are set directly and listeners are notified once at the end.
    /// </summary>
    public void CheckWholeGroups()
    {
        Log(StringTable.Get(413));
        foreach (Bucket group in GetSortedGroups())
        {
            if (group.All(item => !item.IsChecked))
                EnumerableUtil.ForEach<ResultEntry>(group, item => item.IsChecked = true);
        }
        NotifyChecksChanged();
    }

    /// <summary>
    /// The mirror of CheckWholeGroups: only fully checked groups are cleared.
    /// </summary>
    public void UncheckWholeGroups()
    {
        Log(StringTable.Get(414));
        foreach (Bucket group in GetSortedGroups())
        {
            if (group.All(item => item.IsChecked))
                EnumerableUtil.ForEach<ResultEntry>(group, item => item.IsChecked = false);
        }
        NotifyChecksChanged();
    }

    /// <summary>
    /// For each group, pick chooses the item to keep; a null pick skips the group. In a group with
    /// nothing checked, everything is checked and keeper flags are cleared first, so the pick ends
    /// up as the only unchecked item. The pick and its partners are then unchecked with force, and
    /// its related entries are marked keeper.
    /// </summary>
    public void CheckPicked(Func<Bucket, ResultEntry> pick)
    {
        foreach (Bucket group in GetSortedGroups())
        {
            ResultEntry keep = pick(group);
            if (keep == null)
                continue;
            if (group.All(m => !m.IsChecked))
            {
                foreach (ResultEntry item in group)
                {
                    item.IsKeeper = false;
                    item.IsChecked = true;
                }
            }
            SetItemCheckedCore(false, keep, group, true);
            ApplyCheckToRelated(keep, true);
        }
        NotifyChecksChanged();
    }

    public void CheckFirstInGroups()
    {
        Log(StringTable.Get(415));
        CheckPicked(group => group.FirstOrDefault());
    }

    public void CheckLastInGroups()
    {
        Log(StringTable.Get(416));
        CheckPicked(group => group.LastOrDefault());
    }

    public void CheckTopRankPicked()
    {
        Log(StringTable.Get(417));
        // OrderByDescending is a stable sort, so among items sharing the highest FolderRank the
        // earliest in sorted order is kept.
        CheckPicked(group => group.OrderByDescending(item => item.FolderRank).FirstOrDefault());
    }

    public void CheckByKindInGroups(PathNode kind)
    {
        LogKind(StringTable.Get(418), kind);
        CheckPicked(group => group.FirstOrDefault(item => PathNode.AreSame(item.Folder, kind)));
    }

    public void CheckByNameInGroups(string name)
    {
        LogArgument(StringTable.Get(418), name);
        CheckPicked(group => group.FirstOrDefault(item => PathNode.IsInFolder(item.Folder, name)));
    }

    public void CheckByPrefixInGroups(string prefix)
    {
        LogArgument(StringTable.Get(419), prefix);
        // StartsWith with one string argument uses current-culture comparison, and it tests the
        // Folder text against the prefix.
        CheckPicked(group => group.FirstOrDefault(item => item.Folder.ToString().StartsWith(prefix)));
    }

    /// <summary>
    /// The shortest PathDepth is taken over online items only; when every item is offline, the
    /// group's first item is kept.
    /// </summary>
    public void CheckShortestPath()
    {
        Log(StringTable.Get(420));
        CheckPicked(group =>
        {
            IEnumerable<ResultEntry> present = group.Where(item => !item.IsOffline);
            if (present.Any())
            {
                int shortest = present.Min(item => item.PathDepth);
                return group.FirstOrDefault(item => item.PathDepth == shortest);
            }
            return group.First();
        });
    }

    public void CheckFlaggedInGroups()
    {
        Log(StringTable.Get(421));
        CheckPicked(group => group.FirstOrDefault(item => item.IsReadOnly));
    }

    public void CheckProtectedInGroups()
    {
        Log(StringTable.Get(422));
        CheckPicked(group => group.FirstOrDefault(item => item.IsSystem));
    }

    public void CheckNewestInGroups()
    {
        Log(StringTable.Get(423));
        CheckPicked(group =>
        {
            // Max finds the newest time and FirstOrDefault takes the earliest item with it, so
            // ties go to sorted order.
            DateTime newest = group.Max(item => item.Modified);
            return group.FirstOrDefault(item => item.Modified == newest);
        });
    }

    public void CheckOldestInGroups()
    {
        Log(StringTable.Get(424));
        CheckPicked(group =>
        {
            DateTime oldest = group.Min(item => item.Modified);
            return group.FirstOrDefault(item => item.Modified == oldest);
        });
    }

    /// <summary>
    /// Keeps the first item the predicate accepts; groups with no match are skipped by CheckPicked.
    /// </summary>
    public void CheckMatchingInGroups(Func<ResultEntry, bool> predicate)
    {
        CheckPicked(group => group.FirstOrDefault(predicate));
    }

    /// <summary>
    /// Walks the sorted groups once, refilling AllItems with the checked items and building
    /// counters for the view. CheckedCount drops an item that is the same file as its predecessor,
    /// so consecutive same-file entries count once. CheckedSize counts each hard-link run once, and
    /// only when all its online members are checked.
    /// </summary>
    public CheckStats GetCheckStats()
    {
        AllItems.Clear();
        CheckStats stats = default(CheckStats);
        stats.CheckedCount = 0;
        stats.CheckedSize = 0L;
        stats.AllChecked = true;
        stats.HasPartialLinks = false;
        stats.AnyLocked = false;
        // Each group adds 1 when its first (or last) item is checked and subtracts 1 when it is
        // not, so the sum equals the group count only when every group agrees. Example: three
        // groups with first items checked, checked and unchecked give 1, which is Indeterminate.
        int firstBalance = 0;
        int lastBalance = 0;
        stats.AnyGroupUnchecked = false;
        stats.AnyGroupFullyChecked = false;
        List<Bucket> groups = GetSortedGroups();
        foreach (Bucket group in groups.Where(g => g != null))
        {
            int checkedInGroup = 0;
            for (int index = 0; index < group.Count; ++index)
            {
                ResultEntry item = group[index];
                stats.AnyLocked |= item.IsReadOnly;
                if (item.IsChecked)
                {
                    AllItems.Add(item);
                    ++stats.CheckedCount;
                    ++checkedInGroup;
                    // A one-item group counts toward the first-item balance only, because the
                    // else-if skips the last-item test at index 0.
                    if (index == 0)
                        ++firstBalance;
                    else if (index == group.Count - 1)
                        ++lastBalance;
                    // An unlinked item adds its Size directly; a linked item adds it only at the
                    // start of its run, that is, at index 0 or when the previous item is not a
                    // hard link of it.
                    if (item.LinkGroup <= 0U)
                        stats.CheckedSize += item.Size;
                    else if (index == 0 || !group[index - 1].IsHardLinkOf(item))
                    {
                        bool wholeRunChecked = true;
                        for (int next = index + 1; next < group.Count; ++next)
                        {
                            ResultEntry other = group[next];
                            // One unchecked online partner later in the group leaves the run's
                            // size out and records a partial link; offline partners are ignored.
                            if (!other.IsOffline && other.IsHardLinkOf(item) && !other.IsChecked)
                            {
                                wholeRunChecked = false;
                                stats.HasPartialLinks = true;
                                break;
                            }
                        }
                        if (wholeRunChecked)
                            stats.CheckedSize += item.Size;
                    }
                    if (index > 0 && group[index].IsSameFileAs(group[index - 1]))
                        --stats.CheckedCount;
                }
                else
                {
                    stats.AllChecked = false;
                    if (index == 0)
                        --firstBalance;
                    else if (index == group.Count - 1)
                        --lastBalance;
                    // An unchecked run start with a checked partner later in the group is also a
                    // partial link; the scan is skipped once a partial link has been found.
                    if (!stats.HasPartialLinks && item.LinkGroup > 0U && (index == 0 || !group[index - 1].IsHardLinkOf(item)))
                    {
                        for (int next = index + 1; next < group.Count; ++next)
                        {
                            ResultEntry other = group[next];
                            if (other.IsHardLinkOf(item) && other.IsChecked)
                            {
                                stats.HasPartialLinks = true;
                                break;
                            }
                        }
                    }
                }
            }
            // A group counts as unchecked when none of its items is checked and as fully checked
            // when all are; these are independent, so both flags can be set.
            stats.AnyGroupUnchecked |= checkedInGroup == 0;
            stats.AnyGroupFullyChecked |= checkedInGroup == group.Count;
        }
        if (firstBalance == groups.Count)
            stats.FirstItemsState = CheckState.Checked;
        else if (-firstBalance == groups.Count)
            stats.FirstItemsState = CheckState.Unchecked;
        else
            stats.FirstItemsState = CheckState.Indeterminate;
        if (lastBalance == groups.Count)
            stats.LastItemsState = CheckState.Checked;
        else if (-lastBalance == groups.Count)
            stats.LastItemsState = CheckState.Unchecked;
        else
            stats.LastItemsState = CheckState.Indeterminate;
        return stats;
    }

    /// <summary>
    /// Virtual folders get a prefix from the string table, so in type order they sort apart from
    /// real folders with the same text.
    /// </summary>
    private static string KindText(PathNode kind)
    {
        string label = kind.ToString();
        if (kind.IsVirtualFolder)
            label = StringTable.Get(425) + label;
        return label;
    }

    /// <summary>
    /// Sorts items inside one group by the current field, always breaking ties by name (ignoring
    /// case) and then by folder text. The result is a new bucket parented to the original root
    /// (group.Parent ?? group), so split parts stay tied to their root group. Each sorted bucket
    /// then has its sort keys and hard-link grouping refreshed.
    /// </summary>
    private Bucket SortGroup(Bucket group)
    {
        ValueTuple<SortField, SortOrder> order = SortSpec;
        if (order.Item1 == SortField.Count || order.Item1 == SortField.Size)
        {
            // Count and Size both sort items by Size; for Descending the ascending ordering is
            // replaced, not reversed.
            IOrderedEnumerable<ResultEntry> ordered = group.OrderBy(x => x.Size);
            if (order.Item2 == SortOrder.Descending)
                ordered = group.OrderByDescending(x => x.Size);
            ordered = ordered.ThenBy(x => x.Name, StringComparer.CurrentCultureIgnoreCase);
            group = EnumerableUtil.ToBucket(ordered.ThenBy(x => KindText(x.Folder), StringComparer.CurrentCultureIgnoreCase), group.Parent ?? group);
            ItemStore.UpdateSortKey(group);
            ItemStore.GatherHardLinks(group);
            return group;
        }
        if (order.Item1 == SortField.Name)
        {
            IOrderedEnumerable<ResultEntry> ordered = group.OrderBy(x => x.Name, StringComparer.CurrentCultureIgnoreCase);
            if (order.Item2 == SortOrder.Descending)
                ordered = group.OrderByDescending(x => x.Name, StringComparer.CurrentCultureIgnoreCase);
            group = EnumerableUtil.ToBucket(ordered.ThenBy(x => KindText(x.Folder), StringComparer.CurrentCultureIgnoreCase), group.Parent ?? group);
            ItemStore.UpdateSortKey(group);
            ItemStore.GatherHardLinks(group);
            return group;
        }
        if (order.Item1 == SortField.Folder)
        {
            IOrderedEnumerable<ResultEntry> ordered = group.OrderBy(x => x.FolderSortKey);
            if (order.Item2 == SortOrder.Descending)
                ordered = group.OrderByDescending(x => x.FolderSortKey);
            group = EnumerableUtil.ToBucket(ordered
                .ThenBy(x => x.Name, StringComparer.CurrentCultureIgnoreCase)
                .ThenBy(x => KindText(x.Folder), StringComparer.CurrentCultureIgnoreCase), group.Parent ?? group);
            ItemStore.UpdateSortKey(group);
            ItemStore.GatherHardLinks(group);
            return group;
        }
        if (order.Item1 == SortField.Type)
        {
            IOrderedEnumerable<ResultEntry> ordered = group.OrderBy(x => KindText(x.Folder), StringComparer.CurrentCultureIgnoreCase);
            if (order.Item2 == SortOrder.Descending)
                ordered = group.OrderByDescending(x => KindText(x.Folder), StringComparer.CurrentCultureIgnoreCase);
            group = EnumerableUtil.ToBucket(ordered.ThenBy(x => x.Name, StringComparer.CurrentCultureIgnoreCase), group.Parent ?? group);
            ItemStore.UpdateSortKey(group);
            ItemStore.GatherHardLinks(group);
            return group;
        }
        if (order.Item1 == SortField.Modified)
        {
            // When every item has the same time, the bucket is returned as it is, without a new
            // bucket or sort-key refresh.
            if (group.All(x => x.Modified == group[0].Modified))
                return group;
            IOrderedEnumerable<ResultEntry> ordered = group.OrderBy(x => x.Modified);
            if (order.Item2 == SortOrder.Descending)
                ordered = group.OrderByDescending(x => x.Modified);
            group = EnumerableUtil.ToBucket(ordered
                .ThenBy(x => x.Name, StringComparer.CurrentCultureIgnoreCase)
                .ThenBy(x => KindText(x.Folder), StringComparer.CurrentCultureIgnoreCase), group.Parent ?? group);
            ItemStore.UpdateSortKey(group);
            ItemStore.GatherHardLinks(group);
            return group;
        }
        if (order.Item1 == SortField.Rank)
        {
            if (group.All(x => x.FolderRank == group[0].FolderRank))
                return group;
            // ToLookup keeps the first-appearance order inside each rank, and multiplying by
            // direction reverses the key order. Ranks 3, 1, 2 give keys -3, -1, -2 under
            // Descending, which yields ranks 3, 2, 1.
            int direction = order.Item2 == SortOrder.Ascending ? 1 : -1;
            Bucket sorted = EnumerableUtil.ToBucket(EnumerableUtil.Flatten<ResultEntry>(group.ToLookup(x => x.FolderRank).OrderBy(g => direction * g.Key)), group.Parent ?? group);
            ItemStore.UpdateSortKey(sorted);
            ItemStore.GatherHardLinks(sorted);
            return sorted;
        }
        if (order.Item1 == SortField.PathLength)
        {
            if (group.All(x => x.PathDepth == group[0].PathDepth))
                return group;
            int direction = order.Item2 == SortOrder.Ascending ? 1 : -1;
            Bucket sorted = EnumerableUtil.ToBucket(EnumerableUtil.Flatten<ResultEntry>(group.ToLookup(x => x.PathDepth).OrderBy(g => direction * g.Key)), group.Parent ?? group);
            ItemStore.UpdateSortKey(sorted);
            ItemStore.GatherHardLinks(sorted);
            return sorted;
        }
        // An unrecognized field returns the group unchanged.
        return group;
    }

    private List<Bucket> SortGroups(List<Bucket> groups)
    {
        if (SortSpec.Item1 == SortField.Size)
        {
            groups = groups.OrderBy(group => group.DuplicateSize).ThenBy(group => group[0].Folder).ThenBy(group => group[0].Name).ToList();
            if (SortSpec.Item2 == SortOrder.Ascending)
                groups.Reverse();
        }
        else if (SortSpec.Item1 == SortField.Folder)
        {
            // Folder order uses the first item's FolderSortKey, with larger DuplicateSize first
            // among groups with equal keys.
            if (SortSpec.Item2 == SortOrder.Ascending)
                groups = EnumerableUtil.ToList<Bucket>(groups.OrderBy(group => group[0].FolderSortKey).ThenByDescending(group => group.DuplicateSize), groups.Count);
            else if (SortSpec.Item2 == SortOrder.Descending)
                groups = EnumerableUtil.ToList<Bucket>(groups.OrderByDescending(group => group[0].FolderSortKey).ThenByDescending(group => group.DuplicateSize), groups.Count);
        }
        else if (SortSpec.Item1 == SortField.Count)
        {
            // Counts are multiplied by direction, so Descending with counts 2 and 5 orders by keys
            // -2 and -5 and puts the five-item group first; equal counts fall back to larger
            // DuplicateSize. Fields with no case here keep the visible order.
            int direction = SortSpec.Item2 == SortOrder.Ascending ? 1 : -1;
            groups = EnumerableUtil.ToList<Bucket>(groups.OrderBy(group => group.Count * direction).ThenByDescending(group => group.DuplicateSize), groups.Count);
        }
        return groups;
    }

    /// <summary>
    /// With rules off or empty, only items marked removed are dropped. With rules on, an item must
    /// pass every rule and must not be removed. The original bucket is returned when nothing was
    /// dropped, which keeps its identity.
    /// </summary>
    private Bucket FilterGroup(Bucket group, IList<CellItem> rules)
    {
        if (group.Count == 0)
            return group;
        if (!RulesEnabled || rules.Count == 0)
        {
            if (group.Any(item => item.IsRemoved))
                return EnumerableUtil.ToBucket(group.Where(item => !item.IsRemoved), group);
            return group;
        }
        Bucket filtered = EnumerableUtil.ToBucket(group.Where(item => MatchesRules(item, rules)).Where(item => !item.IsRemoved), group);
        return filtered.Count != group.Count ? filtered : group;
    }

    private static bool MatchesRules(ResultEntry item, IEnumerable<CellItem> rules)
    {
        return rules.All(rule => rule.Accepts(item));
    }

    /// <summary>
    /// Starts a background pass that flags items whose file no longer exists as removed and sets
    /// NeedsRefresh, looking only at checked items when onlyChecked is set. The group list is
    /// copied on the calling thread before the task starts.
    /// </summary>
    public void RunPendingScan(bool onlyChecked)
    {
        if (isMarkingPending)
            return;
        List<Bucket> groups = GetSortedGroups().ToList();
        RunInBackground(() =>
        {
            // TryEnter makes an overlapping pass exit at once instead of waiting behind the
            // running one.
            if (!Monitor.TryEnter(markLock))
                return;
            try
            {
                isMarkingPending = true;
                try
                {
                    bool changed = true;
                    List<ResultEntry> buffer = new List<ResultEntry>(16);
                    ProgressTimer timer = default(ProgressTimer);
                    foreach (Bucket group in groups)
                    {
                        foreach (ResultEntry item in group.ToList(buffer))
                        {
                            if ((!onlyChecked || item.IsChecked) && !item.IsRemoved && !item.Exists)
                            {
                                item.IsRemoved = true;
                                changed = true;
                                // The timer starts at the first removal; after 2 seconds
                                // NeedsRefresh is raised and the timer is reset to its default,
                                // unstarted value until the next removal, so refresh requests come
                                // in batches.
                                timer.Start();
                            }
                        }
                        if (timer.ElapsedMilliseconds > 2000.0)
                        {
                            NeedsRefresh |= changed;
                            changed = false;
                            timer = default(ProgressTimer);
                        }
                    }
                    NeedsRefresh |= changed;
                }
                finally
                {
                    // The lock is released and the flag cleared even when a file check throws.
                    Monitor.Exit(markLock);
                    isMarkingPending = false;
                }
            }
            catch
            {
            }
        });
    }

    public GroupStats GetStats() => ComputeStats(GetSortedGroups());

    /// <summary>
    /// Per group: offline items count as offline only. The first item adds to FirstSize and
    /// TotalSize. A later item that is the same file as its predecessor is left out of sizes and of
    /// ItemCount, one that is only similar counts as similar, and the rest add to TotalSize and
    /// DuplicateCount. Example: A, duplicate B and C (same file as B), each 100 bytes, give
    /// FirstSize 100, TotalSize 200, DuplicateCount 1 and ItemCount 2.
    /// </summary>
    public static GroupStats ComputeStats(IEnumerable<Bucket> groups)
    {
        long firstSize = 0;
        long totalSize = 0;
        int itemCount = 0;
        int similarCount = 0;
        int missingCount = 0;
        int duplicateCount = 0;
        foreach (Bucket group in groups)
        {
            int linkedCount = 0;
            for (int index = 0; index < group.Count; ++index)
            {
                ResultEntry item = group[index];
                if (item.IsOffline)
                    ++missingCount;
                else if (index > 0)
                {
                    if (item.LinkGroup != 0U && item.IsSameFileAs(group[index - 1]))
                        ++linkedCount;
                    else if (item.IsOnlySimilarTo(group[index - 1]))
                        ++similarCount;
                    else
                    {
                        totalSize += item.Size;
                        ++duplicateCount;
                    }
                }
                else
                {
                    totalSize += item.Size;
                    firstSize += item.Size;
                }
            }
            itemCount += group.Count - linkedCount;
        }
        GroupStats stats = default(GroupStats);
        stats.FirstSize = firstSize;
        stats.TotalSize = totalSize;
        stats.ItemCount = itemCount;
        stats.DuplicateCount = duplicateCount;
        stats.SimilarCount = similarCount;
        stats.OfflineCount = missingCount;
        return stats;
    }

    /// <summary>
    /// A missing file is not opened; instead a background pass marks missing items and a refresh is
    /// requested.
    /// </summary>
    public void OpenItem(ResultEntry item)
    {
        if (item == null)
            return;
        if (item.Exists)
        {
            KeyFileReader.OpenWithShell(PathHelper.GetPath(item.FullPath));
            return;
        }
        RunPendingScan(false);
        NeedsRefresh = true;
    }

    /// <summary>
    /// A real item is shown through a process started with string-table arguments, and a virtual
    /// one opens its archive container. If that fails, the folder text with a trailing backslash is
    /// opened instead.
    /// </summary>
    public void OpenContainer(ResultEntry item)
    {
        if (item == null)
            return;
        if (item.Exists)
        {
            try
            {
                if (!item.IsVirtual)
                    Process.Start(StringTable.Get(426), string.Format(StringTable.Get(427), item.FullPath));
                else
                    KeyFileReader.OpenWithShell(((ArchiveItem)item).ContainerPath);
            }
            catch (Exception ex)
            {
                ErrorReporter.Log(ex, string.Format(StringTable.Get(428), item.FullPath));
                KeyFileReader.OpenWithShell(item.Folder?.ToString() + "\\");
            }
        }
        else
            RunPendingScan(false);
    }

    /// <summary>
    /// The predicate is IsChecked, so this drops every checked item from the visible groups without
    /// refreshing hard-link partners.
    /// </summary>
    public void RemoveUnchecked()
    {
        Log(StringTable.Get(429));
        RemoveMatching(GetVisibleGroups(), item => item.IsChecked, false);
    }

    /// <summary>
    /// Drops items marked removed from every stored group, not only the visible ones, and refreshes
    /// their link partners.
    /// </summary>
    public void RemoveMarked() => RemoveMatching(Groups.ToList(), item => item.IsRemoved, true);

    /// <summary>
    /// The chosen profile is cloned, so changes made during the scan do not reach the stored
    /// profile. If refreshing the drive information fails, the error is logged and the scan runs
    /// with the cache as it is.
    /// </summary>
    public void ScanFolders(string[] folders, string profileName, string searchRoot)
    {
        ScanSettings settings = new ScanSettings
        {
            ActiveProfile = Settings.MatchRules.Profiles.FindProfileOrDefault(profileName).Clone(),
            SearchRoot = searchRoot,
            SsdOverrides = Settings.MatchRules.SsdOverrides,
            IncludeFiles = Array.Empty<string>(),
            DriveInfoCache = Settings.MatchRules.DriveInfoCache,
            ExcludeExtensions = Settings.MatchRules.ExcludeExtensions,
            IncludeExtensions = Settings.MatchRules.IncludeExtensions,
            SkipExtensions = Settings.MatchRules.SkipExtensions
        };
        try
        {
            WmiDiskDriveInfo[] diskDriveInfo = WmiDriveInfoLoader.Singleton.GetWmiDiskDriveInfo();
            ScanDriver driver = new ScanDriver(WmiDriveInfoLoader.Singleton, settings);
            ScanResult[] results = driver.ListVolumes();
            settings.RefreshDriveCache(diskDriveInfo, results);
        }
        catch (Exception ex)
        {
            ErrorReporter.Log(ex, StringTable.Get(430));
        }
        StartScan(settings, folders);
    }

    /// <summary>
    /// Resets lists, history and results; both result fields point to the same new set until an
    /// operation starts. Must be called on a thread with a synchronization context, because
    /// FinishScan is scheduled on it through FromCurrentSynchronizationContext.
    /// </summary>
    public void StartScan(ScanSettings settings, string[] folders)
    {
        LogMessages.Clear();
        ClearAll();
        viewCallback?.OnScanStarting();
        OperationHistory.Clear();
        CommittedResult = new ResultSet();
        PendingResult = CommittedResult;
        if (!settings.IsQuiet)
            Store.PrepareScan();
        else
            Store.PrepareQuietScan();
        // A forced collection before the scan frees memory held by the previous result set, which
        // was just released.
        GC.Collect();
        Task.Run(() => RunScan(settings, folders)).ContinueWith(task => FinishScan(settings), TaskScheduler.FromCurrentSynchronizationContext());
        viewCallback?.ShowProgress(string.Empty, Store.LoadProgress);
    }

    /// <summary>
    /// Failures are logged and recorded in the store rather than thrown, so FinishScan always finds
    /// a task that completed normally.
    /// </summary>
    private void RunScan(ScanSettings settings, string[] folders)
    {
        IsRunning = true;
        try
        {
            UpdateManager.ValidateSignature();
            Store.Scan(settings, folders);
        }
        catch (Exception ex)
        {
            ErrorReporter.Log(ex, StringTable.Get(431));
            Store.RecordFailure(ex);
        }
    }

    /// <summary>
    /// Runs on the UI context. The store's group list is copied while its lock is held, and the
    /// startup script runs under that same lock.
    /// </summary>
    private void FinishScan(ScanSettings settings)
    {
        try
        {
            IsRunning = false;
            viewCallback?.OnWorkFinished();
            using (var locked = Store.LockGroups())
            {
                LoadGroups(locked.List);
                viewCallback?.OnGroupsLoaded();
                RunStartupScript(settings.SearchRoot);
            }
        }
        catch (Exception ex)
        {
            ErrorReporter.Log(ex, StringTable.Get(432));
            MessageBox.Show(ex.Message, StringTable.Get(433), MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
    }

    /// <summary>
    /// Only an existing file up to 65536 bytes is run; a larger one is reported with its size in
    /// KiB, so 100000 bytes shows as 97. Script output and errors go to the view one message at a
    /// time.
    /// </summary>
    private void RunStartupScript(string path)
    {
        if (!File.Exists(path))
            return;
        try
        {
            FileAttributes attributes;
            DateTime creationTime;
            long size = KeyFileReader.GetSizeAndAttributes(path, out attributes, out creationTime);
            if (size > 65536L)
            {
                string message = string.Format(StringTable.Get(434), path, size / 1024L);
                ErrorReporter.Log(message);
                viewCallback?.ReportMessage(message);
                return;
            }
            string script = File.ReadAllText(path);
            RunScript(script, false, line => viewCallback?.ReportMessage(line));
        }
        catch (Exception ex)
        {
            ErrorReporter.Log(ex, StringTable.Get(435));
            viewCallback?.ReportMessage(ex.Message);
        }
    }

    /// <summary>
    /// Works on groups that hold a checked, non-virtual item. The job's delete, access-state and
    /// view-state options are set only when FeatureFlags.IsExportAllowed allows them. The caller
    /// blocks in WaitTask until the task ends.
    /// </summary>
    public void StartDedupe(Dictionary<string, AccessState> missingFiles, bool isDuplicateDetector)
    {
        viewCallback?.OnOperationStarting();
        Log(StringTable.Get(436));
        if (missingFiles == null)
            missingFiles = new Dictionary<string, AccessState>();
        try
        {
            PendingResult = new ResultSet();
            OperationRunner runner = new OperationRunner();
            runner.Progress.Result = PendingResult;
            List<Bucket> sorted = GetSortedGroups();
            List<Bucket> groups = sorted.Where(group => group.Any(item => item.IsChecked && !item.IsVirtual)).ToList();
            OperationRunner.GroupJob job = new OperationRunner.GroupJob(groups, Store, OperationHistory, PendingResult);
            if (FeatureFlags.IsExportAllowed(AppSettings))
            {
                job.DeleteDuplicates = isDuplicateDetector;
                job.AccessStates = missingFiles;
                job.ViewState = viewState;
            }
            string caption = IsIdle ? Messages.RemovingDuplicates : Messages.RemovingDuplicatesBusy;
            Task task = Task.Run(() =>
            {
                try
                {
                    runner.RemoveDuplicates(job, Settings.MatchRules);
                }
                finally
                {
                    // Runs even when the removal throws: marks and sort keys are refreshed for
                    // each touched group and every ancestor, removed items are dropped, and the
                    // results are merged.
                    foreach (Bucket group in groups)
                    {
                        ResortGroup(group);
                        ItemStore.UpdateSortKey(group);
                        ItemStore.GatherHardLinks(group);
                        for (Bucket parent = group.Parent; parent != null; parent = parent.Parent)
                        {
                            ItemStore.UpdateSortKey(parent);
                            ItemStore.GatherHardLinks(parent);
                        }
                    }
                    RemoveMarked();
                    CommittedResult = ResultSet.Combine(CommittedResult, PendingResult);
                    viewCallback?.OnWorkFinished();
                }
            });
            viewCallback?.ShowProgress(caption, runner.Progress);
            WaitTask(task);
            // Marks the cache dirty without a redraw request; the job notification sent next lets
            // the view update.
            needsRebuild = true;
            NotifyJobStarted(job);
        }
        catch (Exception ex)
        {
            ErrorReporter.Log(ex, StringTable.Get(437));
        }
    }

    /// <summary>
    /// Same flow as StartDedupe for groups with any checked item, but nothing is removed from the
    /// lists afterwards; only marks are recomputed.
    /// </summary>
    public void StartMove()
    {
        viewCallback?.OnOperationStarting();
        Log(StringTable.Get(438));
        try
        {
            PendingResult = new ResultSet();
            OperationRunner runner = new OperationRunner();
            runner.Progress.Result = PendingResult;
            List<Bucket> sorted = GetSortedGroups();
            List<Bucket> groups = sorted.Where(group => group.Any(item => item.IsChecked)).ToList();
            OperationRunner.GroupJob job = new OperationRunner.GroupJob(groups, Store, OperationHistory, PendingResult);
            Task task = Task.Run(() =>
            {
                try
                {
                    runner.MoveCheckedFiles(job);
                }
                finally
                {
                    foreach (Bucket group in groups)
                        ResortGroup(group);
                    CommittedResult = ResultSet.Combine(CommittedResult, PendingResult);
                    viewCallback?.OnWorkFinished();
                }
            });
            viewCallback?.ShowProgress(Messages.MovingFiles, runner.Progress);
            WaitTask(task);
            needsRebuild = true;
            NotifyJobStarted(job);
        }
        catch (Exception ex)
        {
            ErrorReporter.Log(ex, StringTable.Get(439));
        }
    }

    /// <summary>
    /// With no list given, every checked item in the sorted groups is used. fastMode deletes
    /// permanently and hides the summary and path display; otherwise the items are recycled.
    /// secondaryOption sets RemoveEmptyFolders on the job.
    /// </summary>
    public void StartFolderCompare(List<ResultEntry> items, bool fastMode, bool secondaryOption)
    {
        viewCallback?.OnOperationStarting();
        LogFlags(StringTable.Get(440), fastMode, secondaryOption);
        if (items == null)
            items = EnumerableUtil.Flatten<ResultEntry>(GetSortedGroups()).Where(item => item.IsChecked).ToList();
        try
        {
            PendingResult = new ResultSet();
            OperationRunner.ItemJob job = new OperationRunner.ItemJob(items, OperationHistory, PendingResult, Store);
            job.RemoveEmptyFolders = secondaryOption;
            OperationRunner runner = new OperationRunner();
            runner.Progress.Result = PendingResult;
            if (fastMode)
            {
                runner.Progress.FastRun = true;
                runner.Progress.ShowSummary = false;
                runner.Progress.ShowPaths = false;
            }
            Task task = Task.Run(() =>
            {
                try
                {
                    if (fastMode)
                    {
                        runner.Progress.Result.Counters.AddOperation();
                        runner.DeleteItemsPermanently(job);
                        runner.Progress.Result.Counters.AddItems(job.DoneItems.Count);
                    }
                    else
                        runner.RecycleItems(job);
                }
                catch (Exception ex)
                {
                    // Errors from the job are recorded on the job and logged instead of failing
                    // the task, so the results are still merged in finally.
                    job.Errors.Add(ex.Message);
                    ErrorReporter.Log(ex, StringTable.Get(441));
                }
                finally
                {
                    CommittedResult = ResultSet.Combine(CommittedResult, PendingResult);
                    viewCallback?.OnWorkFinished();
                }
                // After the work, checked items whose files are gone get marked removed in a
                // background pass.
                RunPendingScan(true);
            });
            viewCallback?.ShowProgress(Messages.ProcessingCheckedFiles, runner.Progress);
            WaitTask(task);
            RemoveMarked();
            NotifyJobFinished(job);
        }
        catch (Exception ex)
        {
            ErrorReporter.Log(ex, StringTable.Get(441));
        }
    }

    /// <summary>
    /// markDuplicates maps to NumberTakenNames and reMarkDuplicates to NumberBeforeExtension.
    /// Unlike the other operations there is no outer try, so only task failures are caught, inside
    /// WaitTask.
    /// </summary>
    public void StartRenameMatch(List<KeyValuePair<ResultEntry, string>> newNames, string target, bool markDuplicates, bool reMarkDuplicates)
    {
        viewCallback?.OnOperationStarting();
        PendingResult = new ResultSet();
        OperationRunner runner = new OperationRunner();
        runner.Progress.Result = PendingResult;
        OperationRunner.RenameJob job = new OperationRunner.RenameJob(newNames, target, OperationHistory, PendingResult, Store);
        job.NumberTakenNames = markDuplicates;
        job.NumberBeforeExtension = reMarkDuplicates;
        Task task = Task.Run(() =>
        {
            try
            {
                runner.RenameItems(job);
            }
            finally
            {
                CommittedResult = ResultSet.Combine(CommittedResult, PendingResult);
                viewCallback?.OnWorkFinished();
            }
        });
        viewCallback?.ShowProgress(Messages.RenamingFiles, runner.Progress);
        WaitTask(task);
        RemoveMarked();
        Invalidate(false);
        NotifyJobFinished(job);
    }

    /// <summary>
    /// The sorted groups are read inside the task, on the worker thread. status and lastItems go
    /// straight to MergeGroups.
    /// </summary>
    public void StartMerge(bool status, bool lastItems = false)
    {
        viewCallback?.OnOperationStarting();
        LogFlags(StringTable.Get(442), status, lastItems);
        PendingResult = new ResultSet();
        OperationRunner runner = new OperationRunner();
        runner.Progress.Result = PendingResult;
        Task task = Task.Run(() =>
        {
            try
            {
                runner.MergeGroups(GetSortedGroups(), status, lastItems, Store, OperationHistory, PendingResult, Settings.MatchRules);
            }
            finally
            {
                CommittedResult = ResultSet.Combine(CommittedResult, PendingResult);
                viewCallback?.OnWorkFinished();
            }
        });
        viewCallback?.ShowProgress(Messages.Merging, runner.Progress);
        WaitTask(task);
        Invalidate(false);
    }

    public void OpenLocation(ResultEntry item)
    {
        if (item == null)
            return;
        if (item.Exists)
        {
            KeyFileReader.ShowInFolder(PathHelper.GetPath(item.FullPath));
            return;
        }
        RunPendingScan(false);
    }

    /// <summary>
    /// Existence is checked on disk here rather than through item.Exists; a missing virtual item
    /// leads to no action at all.
    /// </summary>
    public void OpenFile(ResultEntry item)
    {
        try
        {
            if (FileCleaner.PathExists(PathHelper.GetPath(item.FullPath)))
                KeyFileReader.OpenWithShell(PathHelper.GetPath(item.FullPath));
            else if (!item.IsVirtual)
                RunPendingScan(false);
        }
        catch (Exception ex)
        {
            ErrorReporter.Log(ex, StringTable.Get(443));
        }
    }

    /// <summary>
    /// program is only tested with AppLaunch.FolderExists to choose the branch; a virtual item
    /// opens its ReferenceEntry container through the shell.
    /// </summary>
    public void OpenWith(ResultEntry item, string program)
    {
        try
        {
            if (AppLaunch.FolderExists(program))
                Process.Start(StringTable.Get(426), string.Format(StringTable.Get(427), item.FullPath));
            else if (item.IsVirtual)
                Process.Start(new ProcessStartInfo(StringUtil.AsString((item as ReferenceEntry)?.ContainerPath))
                {
                    UseShellExecute = true
                });
            else
                RunPendingScan(false);
        }
        catch (Exception ex)
        {
            ErrorReporter.Log(ex, StringTable.Get(443));
        }
    }

    /// <summary>
    /// Moves the file to the new name in its own folder, then renames the item and every same-file
    /// entry in the group and records the rename in the history. It returns false for null
    /// arguments, an unchanged name, or a failed move, which is also reported to the view.
    /// </summary>
    public bool RenameItem(Bucket group, ResultEntry item, string newName)
    {
        if (newName == null || item == null || group == null)
            return false;
        if (newName == item.Name)
            return false;
        try
        {
            PathHelper oldPath = item.FullPath;
            string target = item.Folder.CreateChild(newName).ToString();
            FileCleaner.Move(PathHelper.GetPath(oldPath), target);
            if (item.LinkGroup != 0U)
            {
                foreach (ResultEntry other in group)
                {
                    if (!VersionFormatter.AreSame(item, other) && item.IsSameFileAs(other))
                        other.Name = newName;
                }
            }
            item.Name = newName;
            OperationLogExtensions.AddEntry(OperationHistory, LogCategory.Rename, PathHelper.GetPath(oldPath), newName);
            return true;
        }
        catch (Exception ex)
        {
            ErrorReporter.Log(ex, StringTable.Get(444));
            viewCallback?.ReportMessage(Messages.RenameFailed + StringTable.Get(24) + ex.Message);
        }
        return false;
    }

    /// <summary>
    /// AllAtOnce passes all checked items in one call, or CurrentItems when nothing is checked.
    /// PerGroup makes one call per group with that group's checked items, and groups with none are
    /// skipped by RunExternalCommand. PerItem makes one call per checked item.
    /// </summary>
    public void RunCommand(ExternalTool tool)
    {
        viewCallback?.OnOperationStarting();
        List<Bucket> groups = GetSortedGroups();
        if (tool.RunMode == CommandScope.AllAtOnce)
        {
            List<ResultEntry> selected = EnumerableUtil.Flatten<ResultEntry>(groups).Where(item => item.IsChecked).ToList();
            if (selected.Count == 0)
            {
                foreach (ResultEntry item in CurrentItems)
                    selected.Add(item);
            }
            RunExternalCommand(tool, selected);
            return;
        }
        if (tool.RunMode == CommandScope.PerGroup)
        {
            foreach (Bucket group in groups)
            {
                List<ResultEntry> selected = group.Where(item => item.IsChecked).ToList();
                RunExternalCommand(tool, selected);
            }
            return;
        }
        if (tool.RunMode == CommandScope.PerItem)
        {
            foreach (ResultEntry item in EnumerableUtil.Flatten<ResultEntry>(groups).Where(x => x.IsChecked).ToList())
                RunExternalCommand(tool, new List<ResultEntry>(1) { item });
        }
    }

    /// <summary>
    /// Numbered placeholders starting at 1 are replaced with the paths of the matching items, so
    /// with three items placeholders 1 to 3 are filled and higher numbers stay as written. Folder
    /// placeholders are replaced only when the argument text contains the table marker. The tool
    /// starts through the shell, and failures are logged and shown.
    /// </summary>
    public static void RunExternalCommand(ExternalTool tool, IList<ResultEntry> items)
    {
        if (items.Count == 0)
            return;
        string arguments = tool.Arguments;
        for (int index = 0; index < items.Count; ++index)
            arguments = arguments.Replace(string.Format(StringTable.Get(445), index + 1), PathHelper.GetPath(items[index].TargetPath));
        if (arguments.Contains(StringTable.Get(446)))
        {
            for (int index = 0; index < items.Count; ++index)
                arguments = arguments.Replace(string.Format(StringTable.Get(447), index + 1), items[index].Folder.ToString());
        }
        try
        {
            ErrorReporter.LogInfo(StringTable.Get(448) + tool.Path + StringTable.Get(449) + arguments);
            Process.Start(new ProcessStartInfo(tool.Path, arguments)
            {
                UseShellExecute = true
            });
        }
        catch (Exception ex)
        {
            ErrorReporter.Log(StringTable.Get(450) + tool.Path + StringTable.Get(449) + arguments + StringTable.Get(24) + ex.Message);
            MessageBox.Show(ex.Message);
        }
    }

    /// <summary>
    /// Clears Groups, then loads a saved index on a worker thread and checks each entry against the
    /// disk in parallel. Entries that still match are added to Store.Index, and the rest are marked
    /// removed. The continuation on the UI context loads the surviving groups into the store and
    /// this model.
    /// </summary>
    public bool StartFileSearch(string indexPath, OperationRunner runner)
    {
        Groups.Clear();
        bool completed = false;
        BucketList loaded = null;
        bool hasMarked = false;
        Exception error = null;
        Task.Run(() =>
        {
            try
            {
                string[] ssdLetters = WmiDriveInfoLoader.Singleton.GetKnownSsdDriveLetters();
                ILoadProgress progress = runner.Progress;
                IndexFileCodec codec = new IndexFileCodec(Store.PathBuilder);
                loaded = codec.LoadIndex(indexPath, progress, ssdLetters);
                if (loaded == null)
                    return;
                long total = loaded.Sum(group => (long)group.Count);
                if (progress.IsCancelled)
                    return;
                // Percent per processed item: with 400 items each one adds 0.25.
                double step = 100.0 / total;
                Counter verified = new Counter();
                Counter missing = new Counter();
                Counter changed = new Counter();
                object sync = new object();
                List<ResultEntry> items = EnumerableUtil.ToList<ResultEntry>(loaded.SelectMany(group => (IEnumerable<ResultEntry>)group), loaded.Sum(group => group.Count));
                ErrorReporter.LogInfo(string.Format(StringTable.Get(2231), items.Count));
                bool anyLocal = items.Any(item => item.DiskNode.IsOnSolidState);
                // All cores are used when any item sits on a solid-state disk; otherwise the loop
                // runs one item at a time.
                int parallelism = anyLocal ? Environment.ProcessorCount : 1;
                ParallelOptions options = new ParallelOptions
                {
                    MaxDegreeOfParallelism = parallelism
                };
                Parallel.ForEach(items, options, (item, loopState) =>
                {
                    if (progress.IsCancelled)
                    {
                        loopState.Stop();
                        return;
                    }
                    bool lockTaken = false;
                    try
                    {
                        // With several workers, items not on a solid-state folder take the shared
                        // lock, so they are checked one at a time while solid-state items run
                        // concurrently.
                        if (parallelism > 1 && !item.Folder.IsOnSolidState)
                            Monitor.Enter(sync, ref lockTaken);
                        if (item.IsVirtual)
                        {
                            ArchiveItem archive = item as ArchiveItem;
                            // A virtual entry whose archive still exists is accepted after a
                            // refresh; other virtual entries fall through to the ordinary path
                            // check.
                            if (archive != null && FileCleaner.PathExists(archive.ContainerPath))
                            {
                                item.Refresh(true);
                                Store.Index.Add(item);
                                item.VersionLink?.SetChanged(false);
                                verified.Increment();
                                return;
                            }
                        }
                        PathHelper path = item.TargetPath;
                        progress.ReportPath(PathHelper.GetPath(path));
                        FileAttributes attributes = KeyFileReader.GetAttributes(PathHelper.GetPath(path), true);
                        // An attribute value of -1 from GetAttributes means the path could not be
                        // read, and the item is counted as missing.
                        if (attributes != (FileAttributes)(-1))
                        {
                            if (FileAttributeUtil.IsOffline(attributes))
                                item.IsOffline = true;
                            long oldSize = item.Size;
                            DateTime oldTime = item.Modified;
                            item.Refresh(true);
                            // A size change marks the item removed unless it is offline; a changed
                            // time counts only for non-empty files, so an empty file whose time
                            // changed is still accepted.
                            if (item.Size != oldSize && !item.IsOffline)
                            {
                                ErrorReporter.LogDebug(string.Format(StringTable.Get(2235), item, item.Size, oldSize));
                                item.IsRemoved = true;
                                changed.Increment();
                                return;
                            }
                            if (item.Modified != oldTime && item.Size > 0L)
                            {
                                ErrorReporter.LogDebug(string.Format(StringTable.Get(2236), item, item.Modified, oldTime));
                                item.IsRemoved = true;
                                changed.Increment();
                                return;
                            }
                            Store.Index.Add(item);
                            item.VersionLink?.SetChanged(false);
                            verified.Increment();
                        }
                        else
                        {
                            ErrorReporter.LogDebug(string.Format(StringTable.Get(2237), item));
                            item.IsRemoved = true;
                            missing.Increment();
                        }
                    }
                    catch (Exception ex)
                    {
                        ErrorReporter.Log(ex, string.Format(StringTable.Get(2238), item));
                    }
                    finally
                    {
                        // Runs for every item, including early returns and errors, so the lock is
                        // released and progress always advances.
                        if (lockTaken)
                            Monitor.Exit(sync);
                        long done = progress.Processed.Increment();
                        progress.Percent = done * step;
                        progress.UpdatePercent();
                    }
                });
                hasMarked = items.Any(item => item.IsRemoved);
                ErrorReporter.LogInfo(string.Format(StringTable.Get(2232), verified, missing, changed));
            }
            catch (InvalidDataException ex)
            {
                // A malformed index is shown to the user directly; other errors are only logged.
                // Both are passed to the continuation through error.
                MessageBox.Show(ex.Message);
                error = ex;
            }
            catch (Exception ex)
            {
                ErrorReporter.Log(ex, StringTable.Get(2233));
                error = ex;
            }
        }).ContinueWith(task =>
        {
            if (error != null)
                HandleTaskError(error);
            ErrorReporter.LogDebug(StringTable.Get(2234));
            // A cancelled or empty load only redraws from scratch; otherwise marked entries are
            // dropped right after the groups are loaded.
            if (runner.Progress.IsCancelled || loaded == null)
                Invalidate(true);
            else
            {
                Store.LoadGroups(loaded);
                using (var locked = Store.LockGroups())
                {
                    LoadGroups(locked.List);
                    if (hasMarked)
                        RemoveMarked();
                    completed = true;
                }
            }
            viewCallback?.OnWorkFinished();
        }, TaskScheduler.FromCurrentSynchronizationContext());
        runner.Progress.ShowSummary = false;
        viewCallback?.ShowProgress(Messages.LoadingResults, runner.Progress);
        return completed;
    }

    /// <summary>
    /// Blocks the calling thread; Task.Wait wraps task failures in an AggregateException, which
    /// HandleTaskError splits into one message per inner exception.
    /// </summary>
    private void WaitTask(Task task)
    {
        try
        {
            task.Wait();
        }
        catch (Exception ex)
        {
            HandleTaskError(ex);
        }
    }

    /// <summary>
    /// The continuation runs whether or not the action failed; reading task.Exception observes the
    /// failure, and each inner exception is reported on its own, with reporting errors logged
    /// instead of thrown.
    /// </summary>
    public Task RunInBackground(Action action) => Task.Run(action).ContinueWith(task =>
    {
        AggregateException exception = task.Exception;
        if (exception == null)
            return;
        ErrorReporter.Log(exception, StringTable.Get(493));
        foreach (Exception innerException in exception.InnerExceptions)
        {
            try
            {
                HandleTaskError(innerException);
            }
            catch (Exception ex)
            {
                ErrorReporter.Log(ex, StringTable.Get(493));
            }
        }
    }, TaskContinuationOptions.None);

    /// <summary>
    /// A plain exception gives one message; an aggregate gives one message per inner exception, and
    /// a failure to report one does not stop the rest.
    /// </summary>
    private void HandleTaskError(Exception exception)
    {
        ErrorReporter.Log(exception, StringTable.Get(451));
        AggregateException aggregateException = exception as AggregateException;
        if (aggregateException == null)
        {
            viewCallback?.ReportMessage(exception.Message);
            return;
        }
        foreach (Exception innerException in aggregateException.InnerExceptions)
        {
            try
            {
                viewCallback?.ReportMessage(innerException.Message);
            }
            catch (Exception ex)
            {
                ErrorReporter.Log(ex, StringTable.Get(451));
            }
        }
    }

    public static string BoolText(bool value) => value ? StringTable.Get(253) : StringTable.Get(254);

    /// <summary>
    /// Null or blank text, or any word in neither list, gives null, which callers turn into an
    /// argument error.
    /// </summary>
    private static bool? ParseBool(string text)
    {
        if (StringUtil.IsNullOrWhiteSpace(text))
            return null;
        if (VersionFormatter.Contains<string>(TrueWords, text.ToLowerInvariant()))
            return true;
        if (VersionFormatter.Contains<string>(FalseWords, text.ToLowerInvariant()))
            return false;
        return null;
    }

    /// <summary>
    /// Both ends must carry the same quote character, so 'a" is not quoted; a single " character
    /// counts as quoted because it starts and ends the string.
    /// </summary>
    private static bool IsQuoted(string text)
    {
        return text.StartsWith("\"") && text.EndsWith("\"") || text.StartsWith("'") && text.EndsWith("'");
    }

    /// <summary>
    /// Trims whitespace, then any mix of quote characters from both ends: " 'a\"b' " becomes a"b.
    /// </summary>
    private static string Unquote(string text)
    {
        return text.Trim().Trim('\'', '"');
    }

    private PathNode ResolveKind(string text)
    {
        return Store.PathBuilder.GetNode(StringUtil.Trim(text, '\''));
    }

    /// <summary>
    /// Splits on line feeds, skips blank and comment lines, and parses and runs each line at once.
    /// The first parse error or exception stops the script and is reported with its 1-based line
    /// number, or as bare text when plainErrors is set. isRunningScript silences the Log helpers
    /// and is reset even on failure.
    /// </summary>
    public bool RunScript(string script, bool plainErrors, Action<string> output)
    {
        isRunningScript = true;
        bool success = true;
        try
        {
            string[] lines = script.Split('\n');
            for (int index = 0; index < lines.Length; ++index)
            {
                string line = lines[index];
                string trimmed = line.Trim();
                if (StringUtil.IsNullOrWhiteSpace(trimmed) || trimmed.StartsWith(StringTable.Get(452)))
                    continue;
                try
                {
                    string error;
                    // A line that is empty after its semicolons are stripped gives a null action
                    // and no error, so it is skipped.
                    ParseCommand(line, out error)?.Invoke();
                    if (StringUtil.HasText(error))
                    {
                        string message = !plainErrors ? string.Format(StringTable.Get(453), index + 1, error) : error;
                        output(message);
                        output(Messages.ScriptStopped);
                        success = false;
                        break;
                    }
                }
                catch (Exception ex)
                {
                    output(string.Format(StringTable.Get(453), index + 1, ex.Message));
                    success = false;
                    break;
                }
            }
        }
        finally
        {
            isRunningScript = false;
        }
        return success;
    }

    /// <summary>
    /// Parses every line without running it and keeps going after errors, so all bad lines are
    /// reported in one pass.
    /// </summary>
    public bool ValidateScript(string script, Action<string> output)
    {
        bool success = true;
        string[] lines = script.Split('\n');
        for (int index = 0; index < lines.Length; ++index)
        {
            string line = lines[index];
            string trimmed = line.Trim();
            if (StringUtil.IsNullOrWhiteSpace(trimmed) || trimmed.StartsWith(StringTable.Get(452)))
                continue;
            try
            {
                string error;
                ParseCommand(line, out error);
                if (StringUtil.HasText(error))
                {
                    output(string.Format(StringTable.Get(453), index + 1, error));
                    success = false;
                }
            }
            catch (Exception ex)
            {
                output(string.Format(StringTable.Get(453), index + 1, ex.Message));
                success = false;
            }
        }
        return success;
    }

    /// <summary>
    /// The argument is parsed once, at parse time, and the captured value is used when the action
    /// runs, so a bad argument is reported before anything executes.
    /// </summary>
    private static Action FlagCommand(string args, string name, Action<bool> run, out string error)
    {
        error = string.Empty;
        bool? parsed = ParseBool(args);
        if (!parsed.HasValue)
        {
            error = StringUtil.Format(Messages.ArgumentMustBeFormat, StringTable.Get(477), StringTable.Get(478), name);
            return null;
        }
        bool value = parsed.Value;
        return () => run(value);
    }

    /// <summary>
    /// Trims the command, strips every trailing semicolon, and splits it with the table regex into
    /// named name and argument groups. Arguments are validated now, and an action is returned to
    /// run later, or null with error set. Names are compared exactly, so case matters.
    /// </summary>
    public Action ParseCommand(string command, out string error)
    {
        error = string.Empty;
        command = command.Trim().TrimEnd(';');
        if (command.Length == 0)
            return null;
        Match match = Regex.Match(command, StringTable.Get(454));
        if (!match.Success)
        {
            error = StringUtil.Format(Messages.InvalidCommandSyntaxFormat, command);
            return null;
        }
        string name = match.Groups[StringTable.Get(455)].Value;
        string args = match.Groups[StringTable.Get(456)].Value;

        if (name == StringTable.Get(398))
            return FlagCommand(args, name, CheckAll, out error);
        if (name == StringTable.Get(457))
            return InvertChecks;
        if (name == StringTable.Get(397))
        {
            string[] parts = SplitArguments(args, 2);
            if (parts.Length < 2)
            {
                error = StringUtil.Format(Messages.ArgumentCountFormat, 2, name, parts.Length);
                return null;
            }
            bool? parsed = ParseBool(parts[0]);
            if (!parsed.HasValue)
            {
                error = StringUtil.Format(Messages.ArgumentMustBeFormat, StringTable.Get(477), StringTable.Get(478), name);
                return null;
            }
            // The second argument must start with a single quote; Unquote then removes the quotes
            // when the action runs.
            if (!parts[1].StartsWith("'"))
            {
                error = StringUtil.Format(Messages.ArgumentMustBeFormat, StringTable.Get(479), StringTable.Get(480), name);
                return null;
            }
            bool status = parsed.Value;
            return () => CheckByPattern(Unquote(parts[1]), status);
        }
        if (name == StringTable.Get(401))
        {
            string[] parts = SplitArguments(args, 2);
            if (parts.Length < 2)
            {
                error = StringUtil.Format(Messages.ArgumentCountFormat, 2, name, parts.Length);
                return null;
            }
            bool? parsed = ParseBool(parts[0]);
            if (!parsed.HasValue)
            {
                error = StringUtil.Format(Messages.ArgumentMustBeFormat, StringTable.Get(477), StringTable.Get(478), name);
                return null;
            }
            if (!parts[1].StartsWith("'"))
            {
                error = StringUtil.Format(Messages.ArgumentMustBeFormat, StringTable.Get(479), StringTable.Get(480), name);
                return null;
            }
            bool status = parsed.Value;
            return () => CheckByKind(status, ResolveKind(parts[1]));
        }
        if (name == StringTable.Get(402))
        {
            string[] parts = SplitArguments(args, 2);
            if (parts.Length < 2)
            {
                error = string.Format(StringTable.Get(481), 2, name, parts.Length);
                return null;
            }
            bool? parsed = ParseBool(parts[0]);
            if (!parsed.HasValue)
            {
                error = StringUtil.Format(Messages.ArgumentMustBeFormat, StringTable.Get(477), StringTable.Get(478), name);
                return null;
            }
            bool status = parsed.Value;
            return () => CheckByName(status, Unquote(parts[1]));
        }
        if (name == StringTable.Get(403))
        {
            string[] parts = SplitArguments(args, 2);
            if (parts.Length < 2)
            {
                error = StringUtil.Format(Messages.ArgumentCountFormat, 2, name, parts.Length);
                return null;
            }
            bool? parsed = ParseBool(parts[0]);
            if (!parsed.HasValue)
            {
                error = StringUtil.Format(Messages.ArgumentMustBeFormat, StringTable.Get(477), StringTable.Get(478), name);
                return null;
            }
            bool status = parsed.Value;
            return () => CheckByExtension(status, Unquote(parts[1]));
        }
        if (name == StringTable.Get(404))
            return FlagCommand(args, name, CheckFirstOfEach, out error);
        if (name == StringTable.Get(405))
            return FlagCommand(args, name, CheckLastOfEach, out error);
        if (name == StringTable.Get(459))
            return CheckTopRankInGroups;
        if (name == StringTable.Get(458))
            return CheckNonPreferred;
        if (name == StringTable.Get(460))
            return FlagCommand(args, name, CheckNewest, out error);
        if (name == StringTable.Get(461))
            return FlagCommand(args, name, CheckOldest, out error);
        if (name == StringTable.Get(410))
            return FlagCommand(args, name, CheckRunsOfSelected, out error);
        if (name == StringTable.Get(462))
            return CheckUnprotected;
        if (name == StringTable.Get(412))
            return FlagCommand(args, name, CheckNonLocked, out error);
        if (name == StringTable.Get(463))
            return CheckWholeGroups;
        if (name == StringTable.Get(464))
            return UncheckWholeGroups;
        if (name == StringTable.Get(465))
            return CheckFirstInGroups;
        if (name == StringTable.Get(466))
            return CheckLastInGroups;
        if (name == StringTable.Get(467))
            return CheckTopRankPicked;
        // The whole argument text, unquoted, is the single value for this command and the next.
        if (name == StringTable.Get(418))
            return () => CheckByNameInGroups(Unquote(args));
        if (name == StringTable.Get(419))
            return () => CheckByPrefixInGroups(Unquote(args));
        if (name == StringTable.Get(468))
            return CheckShortestPath;
        if (name == StringTable.Get(471))
            return CheckFlaggedInGroups;
        if (name == StringTable.Get(472))
            return CheckProtectedInGroups;
        if (name == StringTable.Get(469))
            return CheckNewestInGroups;
        if (name == StringTable.Get(470))
            return CheckOldestInGroups;
        if (name == StringTable.Get(473))
            return RemoveUnchecked;
        if (name == StringTable.Get(430))
        {
            string[] parts = SplitArguments(args, 2);
            if (parts.Length < 2)
            {
                error = StringUtil.Format(Messages.ArgumentCountFormat, 2, name, parts.Length);
                return null;
            }
            if (!IsQuoted(parts[0]))
            {
                error = StringUtil.Format(Messages.ArgumentMustBeFormat, StringTable.Get(479), StringTable.Get(482), name);
                return null;
            }
            if (!IsQuoted(parts[1]))
            {
                error = StringUtil.Format(Messages.ArgumentMustBeFormat, StringTable.Get(479), StringTable.Get(483), name);
                return null;
            }
            string profile = Unquote(parts[0]);
            // The folder list may be separated by ';', '|' or '?', so 'A;B' gives two folders. The
            // empty search root makes RunStartupScript find no file, so a script-started scan
            // never runs a startup script.
            string[] folders = Unquote(parts[1]).Split(';', '|', '?');
            return () => ScanFolders(folders, profile, string.Empty);
        }
        // Script dedupe runs with no access states and with the duplicate-detector option off.
        if (name == StringTable.Get(436))
            return () => StartDedupe(new Dictionary<string, AccessState>(), false);
        if (name == StringTable.Get(474))
            return StartMove;
        if (name == StringTable.Get(440))
        {
            string[] parts = SplitArguments(args, 2);
            if (parts.Length < 2)
            {
                error = StringUtil.Format(Messages.ArgumentCountFormat, 2, name, parts.Length);
                return null;
            }
            bool? first = ParseBool(parts[0]);
            if (!first.HasValue)
            {
                error = StringUtil.Format(Messages.ArgumentMustBeFormat, StringTable.Get(477), StringTable.Get(484), name);
                return null;
            }
            bool? second = ParseBool(parts[1]);
            if (!second.HasValue)
            {
                error = StringUtil.Format(Messages.ArgumentMustBeFormat, StringTable.Get(477), StringTable.Get(485), name);
                return null;
            }
            bool fastMode = first.Value;
            bool secondaryOption = second.Value;
            return () => StartFolderCompare(null, fastMode, secondaryOption);
        }
        if (name == StringTable.Get(442))
        {
            string[] parts = SplitArguments(args, 2);
            bool? first = ParseBool(parts[0]);
            bool lastItems = false;
            // Merge parsing is lenient: a missing or unreadable value becomes false instead of an
            // error.
            if (parts.Length > 1)
                lastItems = ParseBool(parts[1]).GetValueOrDefault();
            bool status = first.GetValueOrDefault();
            return () => StartMerge(status, lastItems);
        }
        if (name == StringTable.Get(475))
        {
            string caption = Unquote(args);
            // The tool is found by exact caption match; the first tool with that caption wins.
            ExternalTool tool = ExternalTools.Tools.FirstOrDefault(t => t.Caption == caption);
            if (tool != null)
                return () => RunCommand(tool);
            error = StringUtil.Format(Messages.NoExternalToolFormat, caption);
            return null;
        }
        if (name == StringTable.Get(476))
        {
            bool? parsed = ParseBool(args);
            if (!parsed.HasValue)
            {
                error = StringUtil.Format(Messages.ArgumentMustBeFormat, StringTable.Get(486), StringTable.Get(487), name);
                return null;
            }
            // The state is converted now, but SetState can still throw when the action runs if
            // Busy is not supported on this system.
            ViewState state = (ViewState)ViewStateUtil.FromBusy(parsed.Value);
            return () => SetState(state);
        }
        error = StringUtil.Format(Messages.UnknownCommandFormat, name);
        return null;
    }

    /// <summary>
    /// Tries '|' first, then the table separator, then ','; the first separator that yields at
    /// least count pieces is used. If none does, the comma split is returned even when it is short,
    /// and callers check its length.
    /// </summary>
    private static string[] SplitArguments(string arguments, int count)
    {
        if (count < 2)
            return new string[] { arguments };
        string[] parts = StringUtil.Split(arguments, "|", count, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length < count)
            parts = StringUtil.Split(arguments, StringTable.Get(236), count, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length < count)
            parts = StringUtil.Split(arguments, ",", count, StringSplitOptions.RemoveEmptyEntries);
        return parts.ToArray();
    }

    /// <summary>
    /// Every other logging helper ends here; each recorded message raises LogChanged once.
    /// </summary>
    private void Log(string message)
    {
        if (isRunningScript || !LoggingEnabled)
            return;
        LogMessages.Add(message);
        LogChanged?.Invoke();
    }

    private void LogFlag(string name, bool status)
    {
        if (isRunningScript || !LoggingEnabled)
            return;
        Log(name + "(" + BoolText(status) + ")");
    }

    private void LogFlags(string name, bool first, bool second)
    {
        if (isRunningScript || !LoggingEnabled)
            return;
        Log(name + "(" + BoolText(first) + StringTable.Get(236) + BoolText(second) + ")");
    }

    private void LogKind(string name, PathNode kind)
    {
        if (isRunningScript || !LoggingEnabled)
            return;
        Log(string.Format(StringTable.Get(488), name, kind));
    }

    private void LogArgument(string name, string value)
    {
        if (isRunningScript || !LoggingEnabled)
            return;
        Log(name + StringTable.Get(489) + value + StringTable.Get(490));
    }

    private void LogFlagArgument(string name, bool status, string value)
    {
        if (isRunningScript || !LoggingEnabled)
            return;
        Log(name + "(" + BoolText(status) + StringTable.Get(491) + value + StringTable.Get(490));
    }

    /// <summary>
    /// Formats the kind as text and reuses LogFlagArgument; the early return repeats the check only
    /// to skip that formatting.
    /// </summary>
    private void LogFlagKind(string name, bool status, PathNode kind)
    {
        if (isRunningScript || !LoggingEnabled)
            return;
        LogFlagArgument(name, status, kind.ToString());
    }

    /// <summary>
    /// Raises LogChanged even when logging is disabled, so the view always clears its copy.
    /// </summary>
    public void ClearLog()
    {
        LogMessages.Clear();
        LogChanged?.Invoke();
    }

    /// <summary>
    /// A null dictionary is ignored and the previous options are kept.
    /// </summary>
    public static void SetGlobalOptions(IDictionary<string, string> options)
    {
        if (options != null)
            globalOptions = new SessionDictionary(options);
    }

    public static SessionDictionary GetGlobalOptions() => globalOptions;

    /// <summary>
    /// These three return the wanted state for matching items and the current state otherwise,
    /// which is the form SetCheckedWhere expects, so items that do not match stay unchanged.
    /// </summary>
    internal static bool MatchKind(bool status, PathNode kind, ResultEntry item)
    {
        return kind.Contains(item.TargetNode) ? status : item.IsChecked;
    }

    internal static bool MatchQuery(bool status, string query, ResultEntry item)
    {
        return item.TargetNode.ToPath().ContainsText(query, false) ? status : item.IsChecked;
    }

    internal static bool MatchSuffix(bool status, string suffix, ResultEntry item)
    {
        return item.Name.EndsWith(suffix, StringComparison.OrdinalIgnoreCase) ? status : item.IsChecked;
    }

    public struct CheckStats
    {
        /// <summary>
        /// Each run of consecutive same-file entries counts once.
        /// </summary>
        public int CheckedCount;
        /// <summary>
        /// Unlinked items add their full size; a hard-link run adds one size, and only when all its
        /// online members are checked.
        /// </summary>
        public long CheckedSize;
        public bool AllChecked;
        /// <summary>
        /// True when a hard-link run is only partly checked.
        /// </summary>
        public bool HasPartialLinks;
        public bool AnyLocked;
        public bool AnyGroupUnchecked;
        public bool AnyGroupFullyChecked;
        /// <summary>
        /// Checked or Unchecked only when every group's first item agrees; otherwise Indeterminate.
        /// </summary>
        public CheckState FirstItemsState;
        public CheckState LastItemsState;
    }
}
