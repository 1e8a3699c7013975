/*
 * Menu, toolbar and key handlers of the main window that turn clicks into calls on the
 * FileListModel: checking or unchecking rows by selection, position, folder, location, name,
 * filter or date, and starting delete, copy, move, dedupe and external-tool jobs on the checked
 * entries. Many handlers serve several menu items and tell them apart by the clicked item's Tag
 * text or by comparing the sender with a known item. Row helpers map a grid row index to its entry
 * or its group. Operations first commit the grid's open edit, then gather the checked entries and
 * ask for confirmation before handing them to the model or to an OperationRunner.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

internal sealed partial class MainWindow
{
    /// <summary>
    /// The items UpdateToolMenuItems put at the top of the extras drop-down: one per tool, plus a
    /// trailing separator. They are kept so that the next rebuild removes and disposes exactly
    /// these items and leaves the drop-down's fixed items alone.
    /// </summary>
    private readonly List<ToolStripItem> toolMenuItems = new List<ToolStripItem>();

    /// <summary>
    /// The shared handlers compare this text with table strings to choose a mode. A sender that is
    /// not a ToolStripItem passes null to AsString.
    /// </summary>
    private static string TagOf(object sender)
    {
        return StringUtil.AsString((sender as ToolStripItem)?.Tag);
    }

    /// <summary>
    /// A row for which GetEntryAt gives null, such as a group row, reads as unchecked.
    /// </summary>
    private bool IsRowChecked(int row)
    {
        ResultEntry entry = GetEntryAt(row);
        return entry != null && entry.IsChecked;
    }

    /// <summary>
    /// The bucket is looked up through the row's group header row, so the model gets both the entry
    /// and the group that holds it. Rows without an entry are ignored.
    /// </summary>
    private void SetRowChecked(int row, bool value)
    {
        ResultEntry entry = GetEntryAt(row);
        if (entry != null)
            fileList.SetItemChecked(value, entry, GetBucketAt(GetGroupHeaderIndex(row)));
    }

    /// <summary>
    /// Only entries that are keeper candidates can take the mark.
    /// </summary>
    private bool CanMarkRow(int row)
    {
        ResultEntry entry = GetEntryAt(row);
        return entry != null && entry.IsKeeperCandidate;
    }

    private bool IsRowMarked(int row)
    {
        ResultEntry entry = GetEntryAt(row);
        return entry != null && entry.IsKeeper;
    }

    /// <summary>
    /// A row without an entry is ignored. The whole grid is repainted after the model call, not
    /// just this row.
    /// </summary>
    private void SetRowMarked(int row, bool value)
    {
        ResultEntry entry = GetEntryAt(row);
        if (entry == null)
            return;
        fileList.ApplyCheckToRelated(entry, value);
        resultsGrid.Invalidate();
    }

    /// <summary>
    /// The row is passed straight to GetBucketAt, so it is expected to be a group row.
    /// </summary>
    private void SetBucketChecked(int row, bool value)
    {
        fileList.CheckGroup(GetBucketAt(row), value);
    }

    /// <summary>The entries of the selected rows in row order; withGroups: a selected group row gives all its entries.</summary>
    private IEnumerable<ResultEntry> GetSelectedEntries(bool withGroups)
    {
        // SelectedRows does not come in row order, so the rows are sorted by Index to yield
        // entries from top to bottom.
        foreach (DataGridViewRow row in resultsGrid.SelectedRows.Cast<DataGridViewRow>().OrderBy(r => r.Index))
        {
            ResultEntry entry = GetEntryAt(row.Index);
            if (entry != null)
            {
                yield return entry;
                continue;
            }
            // A row without an entry is treated as a group row. It adds its entries only when
            // withGroups is set, and nothing otherwise.
            Bucket group = withGroups ? GetBucketAt(row.Index) : null;
            if (group == null)
                continue;
            foreach (ResultEntry item in group)
                yield return item;
        }
    }

    private List<Bucket> GetBuckets()
    {
        return fileList.GetSortedGroups().ToList();
    }

    private List<ResultEntry> GetCheckedEntries()
    {
        // Groups are walked in sorted order. Distinct keeps an entry that sits in more than one
        // group from being counted or processed twice.
        return GetBuckets().SelectMany(group => group).Where(entry => entry.IsChecked).Distinct().ToList();
    }

    private void OnCheckAllClicked(object sender, EventArgs e)
    {
        // Checks all when the tag equals table text 665; any other tag unchecks all.
        fileList.CheckAll(TagOf(sender) == StringTable.Get(665));
    }

    private void OnInvertCheckClicked(object sender, EventArgs e)
    {
        fileList.InvertChecks();
    }

    private void OnCheckCommandClicked(object sender, EventArgs e)
    {
        string tag = TagOf(sender);
        // Table text 592 selects Check and 598 selects Uncheck; any other tag toggles.
        CheckMode mode = tag == StringTable.Get(592) ? CheckMode.Check : tag == StringTable.Get(598) ? CheckMode.Uncheck : CheckMode.Toggle;
        // The set drops an entry given twice, for example a selected file row together with its
        // selected group row. With nothing selected, nothing is applied.
        HashSet<ResultEntry> entries = GetSelectedEntries(true).ToHashSet();
        if (entries.Count > 0)
            fileList.ApplyCheckModeItems(entries, mode);
    }

    private void OnCheckByPositionClicked(object sender, EventArgs e)
    {
        string tag = TagOf(sender);
        // The four items combine two choices: 929 checks the first entry of each group, 932 checks
        // the last, 856 unchecks the last, and any other tag unchecks the first.
        bool status = tag == StringTable.Get(929) || tag == StringTable.Get(932);
        if (tag == StringTable.Get(856) || tag == StringTable.Get(932))
            fileList.CheckLastOfEach(status);
        else
            fileList.CheckFirstOfEach(status);
    }

    private void OnCheckFolderClicked(object sender, EventArgs e)
    {
        // The folder comes from the model's FirstItem. With no item nothing happens. Only table
        // text 755 checks; other tags uncheck.
        PathNode folder = fileList.FirstItem?.Folder;
        if (folder != null)
            fileList.CheckWhere(entry => folder.Equals(entry.Folder), TagOf(sender) == StringTable.Get(755));
    }

    /// <summary>The tree of the selected file's folder, or of the folder a sub-item names ("+path" checks, "-path" unchecks).</summary>
    private void OnCheckFolderTreeClicked(object sender, EventArgs e)
    {
        string tag = TagOf(sender);
        PathNode folder;
        bool status;
        // A sub-item's tag carries its own folder. "+D:\Data" checks and "-D:\Data" unchecks that
        // tree. A lone "+" or "-" gives no folder, so nothing happens.
        if (tag.StartsWith("+") || tag.StartsWith("-"))
        {
            status = tag[0] == '+';
            folder = tag.Length > 1 ? new PathNode(null, tag.Substring(1)) : null;
        }
        else
        {
            // For the plain items, only table text 756 checks, and the folder is that of the
            // model's FirstItem.
            status = tag == StringTable.Get(756);
            folder = fileList.FirstItem?.Folder;
        }
        // A folder whose text is empty is skipped as well.
        if (folder != null && StringUtil.HasText(folder.ToString()))
            fileList.CheckByKind(status, folder);
    }

    private void OnCheckFlaggedClicked(object sender, EventArgs e)
    {
        // Tag "1" checks; any other tag unchecks.
        fileList.CheckNonLocked(TagOf(sender) == "1");
    }

    private void OnCheckByLocationClicked(object sender, EventArgs e)
    {
        // Only table text 936 checks. The folder is asked for before anything changes.
        bool status = TagOf(sender) == StringTable.Get(936);
        string location;
        // The full name selects the Windows Forms dialog.
        using (System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog())
        {
            // The menu text without its '&' accelerator marks becomes the dialog's caption.
            dialog.Description = StringUtil.AsString((sender as ToolStripItem)?.Text).Replace("&", string.Empty);
            dialog.ShowNewFolderButton = false;
            ResultEntry first = fileList.FirstItem;
            // The dialog starts in the first item's folder when there is one.
            if (first != null)
                dialog.SelectedPath = first.Folder.ToString();
            // Cancel or an empty choice leaves every check as it was.
            if (dialog.ShowDialog(this) != DialogResult.OK || StringUtil.IsEmpty(dialog.SelectedPath))
                return;
            location = dialog.SelectedPath;
        }
        char separator = System.IO.Path.DirectorySeparatorChar;
        // A separator is appended so that choosing "D:\Data" does not also match "D:\Database\x".
        // A path that already ends in one, such as a drive root, is kept as it is.
        string prefix = location.EndsWith(separator.ToString()) ? location : location + separator;
        // Paths are compared without case where the separator is '\\' (Windows) and exactly
        // elsewhere.
        StringComparison comparison = separator == '\\' ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
        fileList.CheckWhere(entry => PathHelper.GetPath(entry.FullPath).StartsWith(prefix, comparison), status);
    }

    private void OnCheckByFilterClicked(object sender, EventArgs e)
    {
        // The dialog is made once and then reused, so it keeps its settings between uses.
        if (filterDialog == null)
            filterDialog = new FilterDialog();
        filterDialog.SetMode(ViewMode.Normal);
        // The dialog gets the current groups and whether the kind column is shown.
        if (filterDialog.ShowFilterDialog(GetBuckets(), kindColumn.Visible) != DialogResult.OK)
            return;
        // The dialog's operation modes are reused as check modes: Delete means check, Move means
        // uncheck and Link means toggle. Any other result passes through unchanged.
        CheckMode mode = filterDialog.Result;
        if (mode == CheckMode.Delete)
            mode = CheckMode.Check;
        else if (mode == CheckMode.Move)
            mode = CheckMode.Uncheck;
        else if (mode == CheckMode.Link)
            mode = CheckMode.Toggle;
        fileList.ApplyCheckModeWhere(filterDialog.Matches, mode);
    }

    /// <summary>Files named as a selected file.</summary>
    private void OnCheckSameClicked(object sender, EventArgs e)
    {
        // The names of the current items are compared with PathNode.PathComparer.
        HashSet<string> names = new HashSet<string>(fileList.CurrentItems.Select(entry => entry.Name), PathNode.PathComparer);
        // uncheckMenuSameItem unchecks; any other sender checks. With no current item nothing
        // happens.
        if (names.Count > 0)
            fileList.CheckWhere(entry => names.Contains(entry.Name), sender != uncheckMenuSameItem);
    }

    /// <summary>The files that pass every rule of the filter bar.</summary>
    private void OnApplyMatchRulesClicked(object sender, EventArgs e)
    {
        // The rules are collected once, before the predicate runs over every entry.
        List<CellItem> rules = GetActiveFilterItems().ToList();
        // Skipped when there are no rules, because All over an empty list would hold for every
        // entry.
        if (rules.Count > 0)
            fileList.CheckWhere(entry => rules.All(rule => rule.Accepts(entry)), TagOf(sender) == StringTable.Get(945));
    }

    /// <summary>Rule 1: the newest file of each group.</summary>
    private void OnCheckRuleOneClicked(object sender, EventArgs e)
    {
        // Only table text 941 checks; other tags uncheck.
        fileList.CheckNewest(TagOf(sender) == StringTable.Get(941));
    }

    /// <summary>Rule 2: the oldest file of each group.</summary>
    private void OnCheckRuleTwoClicked(object sender, EventArgs e)
    {
        // Only table text 943 checks; other tags uncheck.
        fileList.CheckOldest(TagOf(sender) == StringTable.Get(943));
    }

    private bool ConfirmOperation(object sender, int count)
    {
        string text = StringUtil.AsString((sender as ToolStripItem)?.Text).Replace("&", string.Empty);
        // A menu text T and 12 entries give the question "T (12)?", with T as the box's caption
        // too.
        string question = string.Format(CultureInfo.CurrentCulture, "{0} ({1})?", text, count);
        return MessageBox.Show(this, question, text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes;
    }

    /// <summary>F8: the checked files to the recycle bin; Alt+F8: deleted permanently.</summary>
    private void OnDeleteClicked(object sender, EventArgs e)
    {
        // The grid's open edit is committed before the checked entries are read.
        CommitEdit();
        List<ResultEntry> items = GetCheckedEntries();
        if (items.Count == 0 || !ConfirmOperation(sender, items.Count))
            return;
        // The second argument is true only for deleteAltMenuItem.
        fileList.StartFolderCompare(items, sender == deleteAltMenuItem, false);
    }

    /// <summary>Asks for the folder the next copy or move goes to (and whether the files keep their folder paths below it).</summary>
    private bool AskTargetFolder(bool keepStructure)
    {
        // keepStructure sets the dialog's initial choice.
        using (CopyTargetDialog dialog = new CopyTargetDialog(keepStructure))
        {
            // The target folder and the keep-structure choice are static on OperationRunner, so
            // the dialog starts from the last copy or move's folder, and the job reads the values
            // from there.
            dialog.TargetFolder = OperationRunner.TargetFolder;
            if (dialog.ShowDialog(this) != DialogResult.OK)
                return false;
            OperationRunner.TargetFolder = dialog.TargetFolder;
            OperationRunner.KeepStructure = dialog.KeepStructure;
        }
        return true;
    }

    /// <summary>Move linked / move flagged: asks for the folder, then moves the checked files with more than one hard link / the checked read-only ones.</summary>
    private void MoveCheckedFiles(object sender)
    {
        if (!AskTargetFolder(false))
            return;
        // The filter is static and is set only around StartMove. Moving the linked files keeps
        // entries with LinkCount above 1; any other sender keeps the read-only ones.
        OperationRunner.MoveFilter = sender == moveLinkedMenuItem ? (Predicate<ResultEntry>)(entry => entry.LinkCount > 1) : entry => entry.IsReadOnly;
        try
        {
            fileList.StartMove();
        }
        finally
        {
            // The filter is cleared in finally, so it applies to this move only, even when
            // StartMove throws.
            OperationRunner.MoveFilter = null;
        }
    }

    /// <summary>Copies the checked files into a chosen folder (the alternative item keeps their folder paths).</summary>
    private async void OnCopyFilesClicked(object sender, EventArgs e)
    {
        CommitEdit();
        List<ResultEntry> items = GetCheckedEntries();
        // With nothing checked no dialog is shown. The alternative item starts the dialog with
        // keep-structure chosen.
        if (items.Count > 0 && AskTargetFolder(sender == copyFilesAltMenuItem))
            await CopyFiles(items);
    }

    /// <summary>Copies the items into OperationRunner.TargetFolder on a worker; the files it could not copy go to the log panel.</summary>
    internal async Task CopyFiles(List<ResultEntry> items)
    {
        // The window is called through its ViewCallback interface, as the model calls it.
        ViewCallback view = this;
        view.OnOperationStarting();
        OperationRunner runner = new OperationRunner();
        // The job is built on the UI thread from the model's history, the runner's progress result
        // and the store. It is handed to the model again when finished.
        OperationRunner.ItemJob job = new OperationRunner.ItemJob(items, fileList.OperationHistory, runner.Progress.Result, fileList.Store);
        // The worker calls OnWorkFinished in finally, so the progress display ends even when
        // copying throws.
        Task task = Task.Run(() =>
        {
            try
            {
                runner.CopyItems(job);
            }
            finally
            {
                view.OnWorkFinished();
            }
        });
        // Progress is shown after the worker has started. The loader follows runner.Progress.
        view.ShowProgress(Messages.ProcessingCheckedFiles, runner.Progress);
        try
        {
            // await rethrows a failure of the worker here, on the UI thread, where it is logged
            // and written to the log panel.
            await task;
        }
        catch (Exception ex)
        {
            ErrorReporter.Log(ex, StringTable.Get(691));
            view.ReportMessage(ex.Message);
        }
        // The model is told the job ended whether it failed or not.
        fileList.NotifyJobFinished(job);
    }

    /// <summary>Takes the selected file, or every file of its folder, off the list.</summary>
    private void OnExcludeClicked(object sender, EventArgs e)
    {
        // With no current item nothing is excluded.
        List<ResultEntry> items = fileList.CurrentItems.ToList();
        if (items.Count == 0)
            return;
        Predicate<ResultEntry> match;
        if (sender == excludeFolderMenuItem)
        {
            // The folder item removes every entry in any folder of the current items. The other
            // item removes exactly the current items.
            HashSet<PathNode> folders = new HashSet<PathNode>(items.Select(entry => entry.Folder));
            match = entry => folders.Contains(entry.Folder);
        }
        else
        {
            HashSet<ResultEntry> excluded = new HashSet<ResultEntry>(items);
            match = excluded.Contains;
        }
        // The groups are copied with ToList before RemoveMatching runs over them.
        fileList.RemoveMatching(fileList.Groups.ToList(), match, false);
    }

    private void OnCopyToClipboardClicked(object sender, EventArgs e)
    {
        // Selected group rows give all their entries. Distinct drops repeats.
        List<ResultEntry> items = GetSelectedEntries(true).Distinct().ToList();
        if (items.Count == 0)
            return;
        string separator = StringTable.Get(685);
        StringBuilder text = new StringBuilder();
        foreach (ResultEntry item in items)
        {
            // There are three formats: names only, full paths only, or a line holding name,
            // folder, size and modified date joined by table text 685.
            if (sender == copyNamesMenuItem)
                text.AppendLine(item.Name);
            else if (sender == copyPathsMenuItem)
                text.AppendLine(PathHelper.GetPath(item.FullPath));
            else
                text.Append(item.Name).Append(separator).Append(item.Folder).Append(separator)
                    .Append(FormatSize(item.Size, item.IsSizeEstimated)).Append(separator).AppendLine(FormatDate(item.Modified));
        }
        try
        {
            // SetText can throw when the clipboard cannot be opened. The error is logged and shown
            // instead of escaping the handler.
            Clipboard.SetText(text.ToString(), TextDataFormat.UnicodeText);
        }
        catch (Exception ex)
        {
            ErrorReporter.Log(ex, StringTable.Get(764));
            MessageBox.Show(ex.Message);
        }
    }

    /// <summary>Loads the external tools and lists them in the context menu's extras (once, when the window is made).</summary>
    private void LoadExternalTools()
    {
        fileList.ExternalTools.Load();
        UpdateToolMenuItems();
    }

    private void UpdateToolMenuItems()
    {
        // The previous tool items are removed from the drop-down and disposed before the list is
        // built again.
        foreach (ToolStripItem item in toolMenuItems)
        {
            extrasMenuItem.DropDownItems.Remove(item);
            item.Dispose();
        }
        toolMenuItems.Clear();
        foreach (ExternalTool tool in fileList.ExternalTools.Tools)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(tool.Caption) { Tag = tool };
            item.Click += OnExtrasClicked;
            toolMenuItems.Add(item);
        }
        // A separator is added only when there is at least one tool.
        if (toolMenuItems.Count > 0)
            toolMenuItems.Add(new ToolStripSeparator());
        // Insertion at indexes 0, 1, … keeps the tools in list order above the drop-down's fixed
        // items.
        for (int index = 0; index < toolMenuItems.Count; index++)
            extrasMenuItem.DropDownItems.Insert(index, toolMenuItems[index]);
    }

    /// <summary>A tool's item runs the tool on the checked files; the configure items edit the list of tools.</summary>
    private void OnExtrasClicked(object sender, EventArgs e)
    {
        // Tool items carry their ExternalTool as Tag. Any other item, such as a configure item,
        // opens the editor.
        ExternalTool tool = (sender as ToolStripItem)?.Tag as ExternalTool;
        if (tool != null)
        {
            fileList.RunCommand(tool);
            return;
        }
        using (ExtToolsForm form = new ExtToolsForm(fileList.ExternalTools.Tools))
        {
            if (form.ShowDialog(this) != DialogResult.OK)
                return;
            // The tools are replaced by a copy of the form's list, and only on OK.
            fileList.ExternalTools.Tools = new List<ExternalTool>(form.Commands);
        }
        try
        {
            // A failed save is logged and shown. The menu is still rebuilt from the list in
            // memory.
            fileList.ExternalTools.Save();
        }
        catch (Exception ex)
        {
            ErrorReporter.Log(ex, StringTable.Get(583));
            MessageBox.Show(ex.Message);
        }
        UpdateToolMenuItems();
    }

    /// <summary>
    /// The toolbar's Action: Run replaces the checked duplicates by hard links to a kept copy (where the access rights
    /// of the two differ, the rights editor asks what to do with them); the red item deletes them.
    /// </summary>
    private void ExecuteCommand(ToolStripMenuItem item)
    {
        CommitEdit();
        // Nothing checked, or a No answer, ends the action before any dialog.
        int count = GetCheckedEntries().Count;
        if (count == 0 || !ConfirmOperation(item, count))
            return;
        Dictionary<string, AccessState> rights = new Dictionary<string, AccessState>();
        // The danger item skips the rights check with an empty list. Run collects the pairs from
        // the sorted groups and the model's State.
        List<FilePair> pairs = item == actionDangerMenuItem ? new List<FilePair>() : OperationRunner.GetRightsPairs(GetBuckets(), fileList.State);
        if (pairs.Count > 0)
        {
            using (RightsEditorForm form = new RightsEditorForm(pairs))
            {
                // Cancelling the rights editor stops the whole action.
                if (form.ShowDialog(this) != DialogResult.OK)
                    return;
            }
            foreach (FilePair pair in pairs)
                rights[pair.Second.FullName] = pair.State;
        }
        // The second argument is true only for actionDangerMenuItem.
        fileList.StartDedupe(rights, item == actionDangerMenuItem);
    }

    /// <summary>F2 in the list renames the current file as the Rename item does (the grid starts no edit by itself).</summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        DataGridViewRow row = resultsGrid.CurrentRow;
        // Anything but F2 on an entry row of the focused grid goes through normal key handling.
        if (keyData != Keys.F2 || !resultsGrid.Focused || row == null || !IsEntryRow(row.Index))
            return base.ProcessCmdKey(ref msg, keyData);
        // The edit always starts in the name column, whichever cell was current.
        resultsGrid.CurrentCell = row.Cells[nameColumn.Index];
        // allowEdit is true only for the BeginEdit call and is reset at once after it.
        allowEdit = true;
        resultsGrid.BeginEdit(false);
        allowEdit = false;
        // Returning true marks F2 as handled, so it goes no further.
        return true;
    }
}
