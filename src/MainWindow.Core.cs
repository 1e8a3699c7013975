/*
 * The main window's core: it builds the window and its menus, wires it to a FileListModel, and
 * carries out the callbacks through which the model reports scans, loads and operations. The
 * callbacks may arrive on worker threads. Each goes through RunOnUiThread, which runs the action
 * directly on the UI thread or queues it there, and then lays out rows, refreshes the status
 * counts and updates command states. The status bar follows one BackgroundLoader at a time, which
 * UpdateProgress reads. The rest handles translation of menu items and labels keyed by their
 * string Tag, restoring saved window and column state, loading key bindings, starting searches,
 * saving results and updates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

internal sealed partial class MainWindow
{
    internal readonly FileListModel fileList;
    private readonly SearchSettings settings;
    private readonly UpdateManager updater;
    private readonly ItemStore scanner;
    private readonly FeatureFlags featureFlags;
    private readonly string applicationId;
    private BackgroundLoader backgroundLoader;
    private Form currentDialog;
    private readonly List<string> logMessages = new List<string>();
    private int logPanelHeight = 50;
    private int lastGcCount;
    /// <summary>
    /// Restarted by BackgroundLoader.Start each time a job's progress begins.
    /// </summary>
    private readonly Stopwatch tickWatch = Stopwatch.StartNew();
    /// <summary>
    /// UpdateProgress prefixes the percentage; OnWorkFinished resets it to the plain program title.
    /// </summary>
    private string windowTitle = AboutForm.ProgramTitle;
    private bool wasMinimized;
    /// <summary>
    /// Starts empty and is replaced as a whole by ApplyKeyBindings.
    /// </summary>
    private IEnumerable<KeyBinding> keyBindings = new List<KeyBinding>();
    private string keyBindingsFile;
    private MethodInfo performClickMethod;
    private readonly List<string> recentFiles = new List<string>();
    private ToolStripMenuItem selectedLanguageItem;
    private readonly string lineBreak = Environment.NewLine;
    private bool busy;
    private bool stateUpdatesEnabled = true;
    private EventHandler forwardClickHandler;
    /// <summary>
    /// The form's font at three sizes, from FontSizes.
    /// </summary>
    private readonly Font[] fonts;
    private readonly Font[] menuFonts;
    private Font menuFont;
    private Font boldFont;
    private readonly ToolStripMenuItem[] fontSizeMenuItems;
    private Form optionsForm;
    private Form statisticsForm;
    private LogViewerForm logViewer;
    private SearchForm searchForm;
    private OwnedToolWindow toolWindow;
    private FilterDialog filterDialog;
    private bool updateAccepted;
    private bool hideDisabledToolItems;
    private readonly StringBuilder typedKeys = new StringBuilder();
    private int keyboardRowIndex;
    private int headerRowCount;
    /// <summary>
    /// Maps a column to the field it sorts by. Both count columns map to SortField.Count.
    /// </summary>
    private readonly Dictionary<DataGridViewColumn, SortField> columnSortFields;
    private DataGridViewRow contextRow;
    /// <summary>
    /// The model's AllItems list itself, taken once. The menu states and the checked summary read
    /// its count and first items.
    /// </summary>
    private readonly List<ResultEntry> checkedEntries;
    private bool showCheckedImage;
    private readonly ToolTip statusTip = new ToolTip();
    /// <summary>
    /// Captured in the constructor, which runs on the UI thread. RunOnUiThread compares the calling
    /// thread against it.
    /// </summary>
    private readonly Thread uiThread = Thread.CurrentThread;

    public MainWindow()
    {
        InitializeComponent();
        optionsPanel.SuspendLayout();
        completeGroupsCheckBox.Anchor = hideFlaggedCheckBox.Anchor = AnchorStyles.Top | AnchorStyles.Left;
        optionsPanel.ResumeLayout();
        resultsGrid.CellFormatting += OnInfoCellFormatting;
        // The filter editors, including the controls inside the size filter, get key handlers.
        foreach (Control editor in new Control[] { filterTextBox, dateFilterPicker, attributeFilterComboBox }.Concat(sizeFilterValue.Controls.Cast<Control>()))
        {
            // Every key but Tab and Escape is made an input key and switches the form's KeyPreview
            // off, so the form's shortcuts do not take keys typed into the editor. Tab and Escape
            // leave KeyPreview on.
            editor.PreviewKeyDown += (sender, e) => KeyPreview = !(e.IsInputKey = e.KeyCode != Keys.Tab && e.KeyCode != Keys.Escape);
            // KeyDown switches KeyPreview back on once the editor has the key.
            editor.KeyDown += (sender, e) => KeyPreview = true;
        }
        // Instance is set before the model and the other parts are created.
        Instance = this;
        settings = SearchSettings.Current;
        fileList = new FileListModel(this);
        scanner = fileList.Store;
        // The same list object as the model's, not a copy.
        checkedEntries = fileList.AllItems;
        fileList.SetRuleSource(this);
        updater = new UpdateManager();
        featureFlags = FileListModel.AppSettings;
        // The assembly's GuidAttribute value; empty when there is none.
        applicationId = (typeof(MainWindow).Assembly.GetCustomAttributes(typeof(GuidAttribute), false).FirstOrDefault() as GuidAttribute)?.Value ?? string.Empty;
        Text = windowTitle;
        // The log panel (Panel2) starts collapsed. The update button stays hidden until
        // OnUpdateInfo finds a newer version.
        mainSplit.Panel2Collapsed = true;
        updateButton.Visible = false;

        fonts = FontSizes(Font);
        menuFonts = FontSizes(mainMenu.Font);
        menuFont = mainMenu.Font;
        fontSizeMenuItems = new[] { fontSmallMenuItem, fontMediumMenuItem, fontLargeMenuItem };
        columnSortFields = new Dictionary<DataGridViewColumn, SortField>
        {
            [nameColumn] = SortField.Name,
            [extensionColumn] = SortField.Type,
            [folderColumn] = SortField.Folder,
            [sizeColumn] = SortField.Size,
            [itemCountColumn] = SortField.Count,
            [linkCountColumn] = SortField.Rank,
            [dateColumn] = SortField.Modified,
            [groupCountColumn] = SortField.Count
        };
        // Index 0 (Messages.NoKind) is followed by the folder, kind and name headers. Index 0 is
        // selected further down.
        groupModeComboBox.Items.AddRange(new object[] { Messages.NoKind, folderColumn.HeaderText, kindColumn.HeaderText, nameColumn.HeaderText });

        ToolStripItem[] toolbarSources = { openMenuItem, openFolderMenuItem, checkMenu, uncheckMenu, groupMenu };
        // Clones of the menus are inserted at the start of the toolbar in this order.
        for (int index = 0; index < toolbarSources.Length; index++)
            mainToolStrip.Items.Insert(index, CloneMenuForToolbar(toolbarSources[index]));
        viewDropDown.DropDownItems.Add(CopyMenuItem(fontSizeMenuItem));
        viewDropDown.DropDownItems.Add(CopyMenuItem(showSizesMenuItem));
        viewDropDown.DropDownItems.Add(new ToolStripSeparator());
        // One check item per column other than the mark, name and size columns, each bound to its
        // column's Visible.
        foreach (DataGridViewColumn column in resultsGrid.Columns.Cast<DataGridViewColumn>().Where(column => column != markColumn && column != nameColumn && column != sizeColumn))
        {
            ToolStripMenuItem item = new ToolStripMenuItem(column.HeaderText) { CheckOnClick = true, Checked = column.Visible };
            item.CheckedChanged += (sender, e) => column.Visible = item.Checked;
            viewDropDown.DropDownItems.Add(item);
        }
        // The size column is shown or hidden only through this item.
        showSizesMenuItem.CheckedChanged += (sender, e) => sizeColumn.Visible = showSizesMenuItem.Checked;

        foreach (string language in LanguageManager.GetAvailableLanguages())
            languageMenuItem.DropDownItems.Add(new ToolStripMenuItem(language, null, SelectLanguageMenuItem));
        LoadKeyBindings();
        LoadExternalTools();
        // Made here rather than later, for the keyboard reason given on this line.
        PreviewPopup.GetInstance(); // made (shown and hidden) before this window shows: on Mono, made later it takes the keyboard from this window

        SetFontSize(settings.ZoomLevel);
        RestoreWindowState();
        showSizesMenuItem.Checked = settings.ShowFileSizes;
        portableMenuItem.Checked = SearchSettings.PortableMarker;
        recentFiles.AddRange(settings.RecentFolders);
        RebuildRecentMenu();
        groupModeComboBox.SelectedIndex = 0;
        statusTimer.Start();
        etaTimer.Start();
        // Selects the language item that matches the saved setting; the default item is never
        // picked here. A failure while applying it is logged, and the window opens anyway.
        ToolStripMenuItem languageItem = languageMenuItem.DropDownItems.OfType<ToolStripMenuItem>().FirstOrDefault(item => item != defaultLanguageMenuItem && EncodingNames.FromMenuText(item.Text) == settings.LastOutputPath);
        try
        {
            if (languageItem != null)
                SelectLanguageMenuItem(languageItem, EventArgs.Empty);
        }
        catch (Exception ex)
        {
            ErrorReporter.Log(ex, settings.LastOutputPath);
        }
        RefreshCommandStates();
    }

    // ---- statics that other classes use ----

    public static MainWindow Instance { get; private set; }

    /// <summary>Gives a dialog the main window's font.</summary>
    public static void PrepareDialog(Form form)
    {
        MainWindow window = Instance;
        // Does nothing when there is no form, no window, or the window is disposed.
        if (form != null && window != null && !window.IsDisposed)
            form.Font = window.Font;
    }

    /// <summary>The licence's values become the session options.</summary>
    public static void dxj(Dictionary<string, string> customValues)
    {
        FileListModel.SetGlobalOptions(customValues);
    }

    /// <summary>A translated text for a menu or toolbar item (its Tag is the key).</summary>
    public static void SetValueToComponent(Dictionary<string, string> values, ToolStripItem item)
    {
        // The item's Tag is the lookup key. Without a translation, the item keeps its text.
        FluentString text = LanguageManager.LookupString(values, item?.Tag as string, null, null);
        if (FieldValueHelper.HasValue(text))
            item.Text = FluentString.ToPlainString(text);
    }

    [DllImport("user32.dll")]
    private static extern int GetGuiResources(IntPtr process, int flags);

    /// <summary>The GDI handles the process holds (0 where Windows cannot tell).</summary>
    public int GetGdiHandleCount()
    {
        // Returns 0 off Windows, and also when the process handle or the call throws.
        if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            return 0;
        try
        {
            using (Process process = Process.GetCurrentProcess())
                return GetGuiResources(process.Handle, 0);
        }
        catch (Exception)
        {
            return 0;
        }
    }

    internal ItemStore Store
    {
        get { return scanner; }
    }

    /// <summary>The search dialog of the current search.</summary>
    internal NewSearchDialog CurrentSearchDialog
    {
        get { return currentDialog as NewSearchDialog; }
    }

    internal IFilterDialog SearchFormIfOpen
    {
        get { return OpenOrNull(searchForm); }
    }

    internal IFilterDialog LogViewerIfOpen
    {
        get { return OpenOrNull(logViewer); }
    }

    internal IFilterDialog FilterDialogIfOpen
    {
        get { return OpenOrNull(filterDialog); }
    }

    internal IFilterDialog ToolWindowIfOpen
    {
        get { return OpenOrNull(toolWindow); }
    }

    private static IFilterDialog OpenOrNull(Form form)
    {
        // Gives null for a form never opened, one that was closed and disposed, or one that is not
        // an IFilterDialog.
        return form != null && !form.IsDisposed ? form as IFilterDialog : null;
    }

    public Image GetIcon(string fileName)
    {
        try
        {
            // Returns null when the loader gives no icon. Failures are logged and also give null.
            return IconLoader.LoadIcon(fileName)?.ToBitmap();
        }
        catch (Exception ex)
        {
            ErrorReporter.Log(ex, StringTable.Get(754));
            return null;
        }
    }

    public void AddMessage(string message)
    {
        if (StringUtil.IsEmpty(message))
            return;
        // Both the list and the text box are updated on the UI thread, so callers on worker
        // threads are allowed and the two stay in step.
        RunOnUiThread(() =>
        {
            logMessages.Add(message);
            logTextBox.AppendText(message + lineBreak);
        });
    }

    // ---- translation (IFilterDialog) ----

    public void ExportTexts(StringTableLogger logger)
    {
        // Each entry is the item's string Tag with its current text.
        foreach (ToolStripItem item in GetLocalizableItems())
            logger.AddEntry(item.Tag as string, item.Text);
        foreach (Control control in GetLocalizableControls(this))
            logger.AddEntry(control.Tag as string, control.Text);
    }

    public void ApplyTexts(Dictionary<string, string> strings)
    {
        foreach (ToolStripItem item in GetLocalizableItems())
            SetValueToComponent(strings, item);
        foreach (Control control in GetLocalizableControls(this))
        {
            FluentString text = LanguageManager.LookupString(strings, control.Tag as string, null, null);
            if (FieldValueHelper.HasValue(text))
                control.Text = FluentString.ToPlainString(text);
        }
    }

    private IEnumerable<ToolStripItem> GetLocalizableItems()
    {
        // The strips whose items can be translated.
        ToolStrip[] strips = { mainMenu, mainToolStrip, sideToolStrip, statusStrip, gridContextMenu, filterContextMenu, toolbarContextMenu, copyTextContextMenu, folderContextMenu, clearLogContextMenu };
        // Nested drop-down items are included through WithSubItems. Only items with a string Tag
        // are kept.
        return strips.SelectMany(strip => strip.Items.Cast<ToolStripItem>()).SelectMany(WithSubItems).Where(item => item.Tag is string);
    }

    private static IEnumerable<ToolStripItem> WithSubItems(ToolStripItem item)
    {
        yield return item;
        if (item is ToolStripDropDownItem dropDown)
            foreach (ToolStripItem child in dropDown.DropDownItems.Cast<ToolStripItem>().SelectMany(WithSubItems))
                yield return child;
    }

    private static IEnumerable<Control> GetLocalizableControls(Control parent)
    {
        foreach (Control control in parent.Controls)
        {
            // Only labels and ButtonBase controls (buttons, check boxes, radio buttons) with a
            // string Tag are returned. The children of every control are searched, whether or not
            // the parent matched.
            if ((control is Label || control is ButtonBase) && control.Tag is string)
                yield return control;
            foreach (Control child in GetLocalizableControls(control))
                yield return child;
        }
    }

    // ---- what FileListModel reports (ViewCallback) ----

    /// <summary>Runs the action on the window's thread: at once there, else queued (never waited for: the UI thread may be waiting for the caller).</summary>
    private void RunOnUiThread(Action action)
    {
        // After disposal the action is dropped.
        if (IsDisposed || Disposing)
            return;
        if (Thread.CurrentThread == uiThread)
        {
            action();
            return;
        }
        try
        {
            // BeginInvoke throws InvalidOperationException when the window has no handle; the
            // action is then dropped.
            BeginInvoke(action);
        }
        catch (InvalidOperationException)
        {
        }
    }

    public void OnScanStarting()
    {
        RunOnUiThread(ClearResults);
    }

    public void ShowProgress(string caption, ILoadProgress progress)
    {
        RunOnUiThread(() =>
        {
            // Replaces the loader the status bar follows. Start shows the caption and resets the
            // progress bar.
            backgroundLoader = new BackgroundLoader(this, caption, progress);
            backgroundLoader.Start();
        });
    }

    public void OnWorkFinished()
    {
        RunOnUiThread(() =>
        {
            // The loader is marked done rather than cleared, so OnProgressEnded and UpdateProgress
            // see that it has finished.
            if (backgroundLoader != null)
                backgroundLoader.IsDone = true;
            progressBar.Visible = false;
            remainingLabel.Visible = false;
            hintLabel.Text = string.Empty;
            windowTitle = AboutForm.ProgramTitle;
            Cursor = Cursors.Default;
            UpdateStatusCounts();
            RefreshCommandStates();
        });
    }

    public void OnGroupsLoaded()
    {
        RunOnUiThread(() =>
        {
            LayoutRows();
            // The empty label is shown only when there are no groups, and is brought in front of
            // the grid.
            emptyLabel.Visible = fileList.Groups.Count == 0;
            if (emptyLabel.Visible)
                emptyLabel.BringToFront();
            UpdateStatusCounts();
            RefreshCommandStates();
        });
    }

    public void ReportMessage(string message)
    {
        AddMessage(message);
    }

    public void OnOperationStarting()
    {
        RunOnUiThread(() =>
        {
            CommitEdit();
            PreviewPopup.GetInstance().HidePreview();
            Cursor = Cursors.WaitCursor;
        });
    }

    public void RedrawList(bool reset)
    {
        RunOnUiThread(() =>
        {
            // With reset, the grid's rows are dropped first and then laid out anew.
            if (reset)
                resultsGrid.RowCount = 0;
            LayoutRows();
            UpdateStatusCounts();
        });
    }

    public void OnChecksChanged()
    {
        RunOnUiThread(() =>
        {
            UpdateStatusCounts();
            // When the checked image is shown, check changes lead to a full layout; otherwise only
            // a repaint.
            if (showCheckedImage)
                LayoutRows();
            else
                resultsGrid.Invalidate();
            RefreshCommandStates();
        });
    }

    public void OnProgressStarted()
    {
        RunOnUiThread(() =>
        {
            progressBar.Value = 0;
            progressBar.Visible = true;
        });
    }

    public void SetProgressValue(int value)
    {
        // The value is kept within 0 and the bar's Maximum.
        RunOnUiThread(() => progressBar.Value = MathUtil.Clamp(0, value, progressBar.Maximum));
    }

    public void OnProgressEnded()
    {
        // The bar stays visible while a loader is still running.
        RunOnUiThread(() => progressBar.Visible = backgroundLoader != null && !backgroundLoader.IsDone);
    }

    public void OnViewStateRebuilt()
    {
        RunOnUiThread(() =>
        {
            resultsGrid.Invalidate();
            RefreshCommandStates();
        });
    }

    /// <summary>The scan has messages (folders it could not read): into the log panel.</summary>
    public void OnScanMessages()
    {
        // Hands each taken message to AddMessage.
        foreach (string message in scanner.TakeMessages())
            AddMessage(message);
    }

    public void OnJobStarted(OperationRunner.GroupJob job)
    {
        ShowJobResult(job);
    }

    public void OnJobFinished(OperationRunner.Job job)
    {
        ShowJobResult(job);
    }

    /// <summary>The files a job could not touch go to the log panel; the list shows what is left.</summary>
    private void ShowJobResult(OperationRunner.Job job)
    {
        // Errors is copied to an array before the messages are added.
        foreach (string message in job.Errors.ToArray())
            AddMessage(message);
        RunOnUiThread(() =>
        {
            LayoutRows();
            UpdateStatusCounts();
            RefreshCommandStates();
        });
    }

    // ---- status bar and progress ----

    private void UpdateStatusCounts()
    {
        List<Bucket> groups = fileList.GetSortedGroups();
        GroupStats stats = FileListModel.ComputeStats(groups);
        FileListModel.CheckStats checks = fileList.GetCheckStats();
        groupsLabel.Text = FormatNumber(groups.Count);
        filesLabel.Text = FormatNumber(stats.ItemCount);
        // The size label shows TotalSize minus FirstSize: a total of 300 MB with a FirstSize of
        // 100 MB shows 200 MB.
        sizeLabel.Text = FormatSize(stats.TotalSize - stats.FirstSize, false);
        // Counts the current items, the model's selection.
        selectedLabel.Text = FormatNumber(fileList.CurrentItems.Count);
        checkedLabel.Text = FormatNumber(checks.CheckedCount) + " (" + FormatSize(checks.CheckedSize, false) + ")";
    }

    private void UpdateProgress()
    {
        // The field is read once into a local. Nothing happens without a running loader or its
        // source.
        BackgroundLoader loader = backgroundLoader;
        if (loader == null || loader.IsDone || loader.Source == null)
            return;
        // Percent is scaled to tenths: 45.6 gives 456 on the bar, and integer division by 10 puts
        // "45% " in the title.
        int value = MathUtil.Clamp(0, (int)(loader.Source.Percent * 10), progressBar.Maximum);
        progressBar.Value = value;
        windowTitle = (value / 10) + "% " + AboutForm.ProgramTitle;
        // Only jobs that are not scans show their elapsed time, in whole seconds.
        if (loader.Progress == null)
            elapsedLabel.Text = TimeSpan.FromSeconds((int)loader.Watch.Elapsed.TotalSeconds).ToString();
        // A finished scan marks the loader done.
        if (loader.Progress != null && loader.Progress.IsFinished)
            loader.IsDone = true;
    }

    /// <summary>Repaints the rows (their files may have changed).</summary>
    private void RefreshRows()
    {
        resultsGrid.Invalidate();
    }

    /// <summary>Lays the rows out anew (after a font change their height changes).</summary>
    private void RefreshGrid()
    {
        // Setting RowCount to 0 drops every row before LayoutRows builds them again.
        resultsGrid.RowCount = 0;
        LayoutRows();
    }

    private void ShowCheckedSummary(int ms)
    {
        FileListModel.CheckStats checks = fileList.GetCheckStats();
        StringBuilder text = new StringBuilder(checkedCaptionLabel.Text + " " + FormatNumber(checks.CheckedCount) + " (" + FormatSize(checks.CheckedSize, false) + ")");
        // Lists at most the first 20 paths, then table text 799 when there are more.
        foreach (ResultEntry entry in checkedEntries.Take(20))
            text.Append(lineBreak).Append(PathHelper.GetPath(entry.FullPath));
        if (checkedEntries.Count > 20)
            text.Append(lineBreak).Append(StringTable.Get(799));
        ShowStatusTip(text.ToString(), checkedLabel, ms);
    }

    private void OnCountLabelHover(object sender, EventArgs e)
    {
        List<Bucket> groups = fileList.GetSortedGroups();
        GroupStats stats = FileListModel.ComputeStats(groups);
        // The hover tip shows the full TotalSize, unlike the size label, which subtracts
        // FirstSize.
        string text = StringUtil.AsString(groupsCaptionLabel.Tag) + StringTable.Get(24) + FormatNumber(groups.Count) + lineBreak
            + StringTable.Get(34) + " " + FormatNumber(stats.ItemCount) + lineBreak
            + sizeCaptionLabel.Text + " " + FormatSize(stats.TotalSize, false);
        ShowStatusTip(text, sender as ToolStripItem ?? groupsLabel, 6000);
    }

    private void ShowStatusTip(string text, ToolStripItem item, int ms)
    {
        // The tip appears at the item's position within the status strip.
        statusTip.Show(text, statusStrip, item.Bounds.Left, item.Bounds.Top, ms);
    }

    public static int RoundTo(int value, int step)
    {
        // Rounds to the nearest multiple, with halves rounding up: RoundTo(37, 10) = (37 + 5) / 10
        // * 10 = 40, and RoundTo(34, 10) = 30. A step of 0 throws DivideByZeroException.
        return (value + step / 2) / step * step;
    }

    /// <summary>Runs the action once the window has handled what is waiting (after it has been shown).</summary>
    private void RunDeferred(Action action)
    {
        // BeginInvoke queues the action behind the messages already waiting.
        BeginInvoke(action);
    }

    /// <summary>Runs a job with the wait cursor; nothing runs while another job does or after the window has closed.</summary>
    private void RunBusy(Action action)
    {
        // A call made while another runs is dropped, not queued.
        if (IsBusy)
            return;
        IsBusy = true;
        Cursor = Cursors.WaitCursor;
        try
        {
            action();
        }
        catch (Exception ex)
        {
            // A failure is logged and shown. finally restores the cursor and the busy flag in
            // either case.
            ErrorReporter.Log(ex, StringTable.Get(780));
            MessageBox.Show(ex.Message);
        }
        finally
        {
            Cursor = Cursors.Default;
            IsBusy = false;
        }
    }

    private void ShowWarning(string text)
    {
        MessageBox.Show(this, text, AboutForm.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }

    /// <summary>Commands on the checked files only while there are some; the hide-flagged option while there is something to hide.</summary>
    private void UpdateMenuItemStates()
    {
        // Depends only on whether the list has any entries.
        bool anyChecked = checkedEntries.Count > 0;
        foreach (ToolStripItem item in new ToolStripItem[] { removeUncheckedMenuItem, copyFilesMenuItem, copyFilesAltMenuItem, moveLinkedMenuItem, moveFlaggedMenuItem, deleteMenuItem, deleteAltMenuItem, renameMatchMenuItem, actionDropDown })
            item.Enabled = anyChecked;
        // The hide-flagged box stays enabled while it is ticked, so it can still be cleared when
        // nothing is flagged any more.
        hideFlaggedCheckBox.Enabled = hideFlaggedCheckBox.Checked || fileList.AnyFlagged;
    }

    private void ClearResults()
    {
        // Empties the model, the log list and the log box, then lays out the empty grid.
        fileList.ClearAll();
        logMessages.Clear();
        logTextBox.Text = string.Empty;
        emptyLabel.Visible = false;
        LayoutRows();
        UpdateStatusCounts();
    }

    private void ApplyFontLayout()
    {
        mainMenu.Font = menuFont;
        resultsGrid.DefaultCellStyle.Font = Font;
        resultsGrid.ColumnHeadersDefaultCellStyle.Font = Font;
        // Rows are the font height plus 5 pixels, and headers the font height plus 9.
        resultsGrid.RowTemplate.Height = Font.Height + 5;
        resultsGrid.ColumnHeadersHeight = Font.Height + 9;
        UpdateFilterBarLayout();
    }

    // ---- jobs ----

    private void StartBatchSearch(string[] patterns, string hashType, string settingsFile)
    {
        // Nothing starts while the model is running or when there are no patterns.
        if (fileList.IsRunning || patterns == null || patterns.Length == 0)
            return;
        fileList.ScanFolders(patterns, hashType, settingsFile);
    }

    /// <summary>Folders dropped on the grid are searched.</summary>
    private void AddSearchPaths(string[] paths, string hashType, string settingsFile)
    {
        // Paths that are not existing folders, such as dropped files, are dropped. With none left,
        // nothing starts.
        StartBatchSearch(paths.Where(Directory.Exists).ToArray(), hashType, settingsFile);
    }

    /// <summary>Asks for the folders and the profile (the last search's folders, else one chosen with the folder browser) and searches them.</summary>
    private void OnNewSearchClicked(object sender, EventArgs e)
    {
        NewSearchDialog previous = CurrentSearchDialog;
        // The last search's folders are reused. The folder browser is asked only when there are
        // none.
        string[] folders = previous != null ? previous.Folders : new string[0];
        if (folders.Length == 0)
        {
            string folder = BrowseForFolder();
            if (StringUtil.IsEmpty(folder))
                return;
            folders = new[] { folder };
        }
        NewSearchDialog dialog = new NewSearchDialog(folders) { ProfileName = previous?.ProfileName };
        if (dialog.ShowDialog(this) != DialogResult.OK)
        {
            // A cancelled dialog is disposed, and the previous one stays current.
            dialog.Dispose();
            return;
        }
        // The previous dialog is disposed only once the new one has been accepted.
        previous?.Dispose();
        currentDialog = dialog;
        StartBatchSearch(dialog.Folders, dialog.ProfileName, string.Empty);
    }

    private string BrowseForFolder()
    {
        using (FolderBrowserDialog dialog = new FolderBrowserDialog { Description = newSearchButton.Text, ShowNewFolderButton = false })
        {
            try
            {
                // When the dialog fails for a missing DLL or entry point, the Windows Forms dialog
                // is shown in its place with the same caption.
                return dialog.ShowDialog(this) == DialogResult.OK ? dialog.SelectedPath : null;
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
                using (System.Windows.Forms.FolderBrowserDialog framework = new System.Windows.Forms.FolderBrowserDialog { Description = dialog.Description, ShowNewFolderButton = false })
                    return framework.ShowDialog(this) == DialogResult.OK ? framework.SelectedPath : null;
            }
        }
    }

    internal void SaveResults(string path, IList<Bucket> groups)
    {
        // The extension in table text 787 is appended when missing, compared without case. The
        // folder is created if needed, and the file joins the recent list.
        if (!path.EndsWith(StringTable.Get(787), StringComparison.OrdinalIgnoreCase))
            path += StringTable.Get(787);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        new IndexFileCodec(scanner.PathBuilder).SaveIndex(path, groups.ToList());
        AddRecentFile(path);
    }

    /// <summary>After a licence file was dropped on the grid: the licence is read again.</summary>
    private void ReloadRules()
    {
        // The object is not kept. Its construction reads the licence, after which the File menu is
        // shown only when the options allow it.
        new LicenseInfo();
        fileMenu.Available = OptionChecks.AllowsFileMenu(FileListModel.GetGlobalOptions());
        RefreshCommandStates();
    }

    private void OnUpdateInfo(object state)
    {
        RunOnUiThread(() =>
        {
            // The menu item is enabled whether or not an update was found.
            backgroundLoadMenuItem.Enabled = true;
            if (updater.LatestVersion == null)
                return;
            updateButton.Text = Messages.UpdateAvailable;
            updateButton.Visible = true;
        });
    }

    private void InstallUpdate()
    {
        try
        {
            // The window closes only when the launch reports success.
            if (updater.LaunchDownloadedUpdate())
                Close();
        }
        catch (Exception ex)
        {
            ErrorReporter.Log(ex, StringTable.Get(906));
            MessageBox.Show(ex.Message);
        }
    }

    /// <summary>Downloads the new version and installs it once it is there.</summary>
    private void DownloadAndInstallUpdate(bool quiet)
    {
        // The button stays disabled until the download callback, which runs on the UI thread. The
        // install starts only when the file was saved.
        updateButton.Enabled = false;
        updater.DownloadNewVersion(saved => RunOnUiThread(() =>
        {
            updateButton.Enabled = true;
            if (saved)
                InstallUpdate();
        }));
    }

    private void OnOptionCheckChanged(object sender, EventArgs e)
    {
        // The complete-groups box sets KeepOriginals and the hide-flagged box sets UseSizeRule.
        if (sender == completeGroupsCheckBox)
            fileList.KeepOriginals = completeGroupsCheckBox.Checked;
        else if (sender == hideFlaggedCheckBox)
            fileList.UseSizeRule = hideFlaggedCheckBox.Checked;
    }

    // ---- key bindings ----

    /// <summary>Every command of the context and toolbar menus with its key (none where it has none).</summary>
    private IEnumerable<KeyBinding> GetKeyBindings()
    {
        // One binding per distinct command tag. The shortcut comes from the loaded bindings, and
        // stays Keys.None where there is none.
        return GetCommandItems().Select(item => (string)item.Tag).Distinct().Select(command => new KeyBinding
        {
            Command = command,
            Shortcut = keyBindings.Where(binding => binding.Command == command).Select(binding => binding.Shortcut).FirstOrDefault()
        }).ToList();
    }

    private void ApplyKeyBindings(IEnumerable<KeyBinding> bindings)
    {
        keyBindings = bindings.ToList();
    }

    private IEnumerable<ToolStripMenuItem> GetCommandItems()
    {
        // The toolbar menu's items come before the grid menu's. Only items with a non-empty string
        // Tag count.
        return toolbarContextMenu.Items.OfType<ToolStripMenuItem>().Concat(gridContextMenu.Items.OfType<ToolStripMenuItem>()).Where(item => StringUtil.HasText(item.Tag as string));
    }

    /// <summary>The key bindings file ("command = key" lines); without one, the menu items' own keys.</summary>
    private void LoadKeyBindings()
    {
        // A portable install keeps the file in the application folder; otherwise it goes in the
        // data folder.
        PathHelper folder = SearchSettings.DetectPortableInstall() ? AppDirectories.ApplicationFolder : SearchSettings.DataFolder;
        keyBindingsFile = Path.Combine(PathHelper.GetPath(folder), StringTable.Get(723));
        if (!File.Exists(keyBindingsFile))
        {
            // Without the file, the defaults are the menu items' own shortcut keys.
            ApplyKeyBindings(GetCommandItems().Where(item => item.ShortcutKeys != Keys.None).Select(item => new KeyBinding { Command = (string)item.Tag, Shortcut = item.ShortcutKeys }));
            return;
        }
        TypeConverter converter = TypeDescriptor.GetConverter(typeof(Keys));
        List<KeyBinding> bindings = new List<KeyBinding>();
        try
        {
            foreach (string line in File.ReadAllLines(keyBindingsFile))
            {
                // The separator is table text 2242. An index above 0 requires a non-empty command,
                // and lines without the separator are skipped.
                int index = line.IndexOf(StringTable.Get(2242), StringComparison.Ordinal);
                if (index > 0)
                    bindings.Add(new KeyBinding { Command = line.Substring(0, index), Shortcut = (Keys)converter.ConvertFromInvariantString(line.Substring(index + StringTable.Get(2242).Length)) });
            }
        }
        catch (Exception ex)
        {
            ErrorReporter.Log(ex, keyBindingsFile);
        }
        // When the file exists, the menu items' own keys are not used at all.
        ApplyKeyBindings(bindings);
    }

    // ---- saved window state ----

    private void RestoreWindowState()
    {
        try
        {
            Rectangle? bounds = settings.WindowBounds;
            // The bounds are restored only when they overlap some screen's working area, so the
            // window does not open where no screen shows it.
            if (bounds.HasValue && Screen.AllScreens.Any(screen => screen.WorkingArea.IntersectsWith(bounds.Value)))
            {
                StartPosition = FormStartPosition.Manual;
                Bounds = bounds.Value;
            }
            if (settings.WindowState == FormWindowState.Maximized)
                WindowState = FormWindowState.Maximized;
            DataGridViewColumn[] columns = resultsGrid.Columns.Cast<DataGridViewColumn>().ToArray();
            int[] order = SplitNumbers(settings.LastFolderOne);
            // The saved order is used only when it has one number per column.
            if (order.Length == columns.Length)
            {
                // Display indexes are assigned in ascending target order. byPlace is a deferred
                // query and is evaluated again by each loop.
                IEnumerable<int> byPlace = Enumerable.Range(0, columns.Length).OrderBy(index => order[index]);
                foreach (int index in byPlace)
                    columns[index].DisplayIndex = order[index];
                // Mono renumbers the columns without shifting the others: there each column goes to the end in turn
                if (columns.Any(column => column.DisplayIndex != order[column.Index]))
                    foreach (int index in byPlace)
                        columns[index].DisplayIndex = columns.Length;
            }
            int[] widths = SplitNumbers(settings.LastFolderTwo);
            // Zero or unreadable widths and auto-sized columns are skipped. A saved 20 with a
            // MinimumWidth of 40 gives 40.
            if (widths.Length == columns.Length)
                for (int index = 0; index < columns.Length; index++)
                    if (widths[index] > 0 && columns[index].AutoSizeMode == DataGridViewAutoSizeColumnMode.NotSet)
                        columns[index].Width = Math.Max(widths[index], columns[index].MinimumWidth);
            // The saved value is "panel tag,x,y". Any other count of parts finds no panel, and the
            // strip stays where it is.
            string[] place = settings.LastFolderThree.Split(',');
            ToolStripPanel panel = new[] { gridContainer.TopToolStripPanel, gridContainer.BottomToolStripPanel, gridContainer.LeftToolStripPanel, gridContainer.RightToolStripPanel }
                .FirstOrDefault(candidate => place.Length == 3 && StringUtil.AsString(candidate.Tag) == place[0]);
            panel?.Join(sideToolStrip, new Point(SearchSettings.ParseIntOrZero(place[1]), SearchSettings.ParseIntOrZero(place[2])));
        }
        catch (Exception ex)
        {
            // Any failure in the restore is logged, and the rest of the defaults stay.
            ErrorReporter.Log(ex, StringTable.Get(770));
        }
    }

    /// <summary>The font at the small, medium and large size.</summary>
    private static Font[] FontSizes(Font font)
    {
        // The font at 1, 1.2 and 1.45 times its size: 10 pt gives 10, 12 and 14.5 pt. The first
        // entry is the font passed in.
        return new[] { font, new Font(font.FontFamily, font.SizeInPoints * 1.2f), new Font(font.FontFamily, font.SizeInPoints * 1.45f) };
    }

    private static int[] SplitNumbers(string text)
    {
        // Empty text gives an empty array. Each part is parsed with ParseIntOrZero.
        return StringUtil.IsEmpty(text) ? new int[0] : text.Split(',').Select(SearchSettings.ParseIntOrZero).ToArray();
    }

    /// <summary>The running scan, load or operation that the status bar follows.</summary>
    private sealed class BackgroundLoader
    {
        private readonly MainWindow window;

        public readonly string Caption;

        public readonly ILoadProgress Source;

        public readonly Stopwatch Watch;

        /// <summary>
        /// Set by the window when the job ends or a scan reports that it has finished.
        /// </summary>
        public bool IsDone;

        public BackgroundLoader(MainWindow window, string caption, ILoadProgress source, Stopwatch watch = null)
        {
            this.window = window;
            Caption = caption ?? string.Empty;
            Source = source;
            // Restart passes the existing stopwatch on, so the elapsed time keeps counting.
            Watch = watch ?? Stopwatch.StartNew();
        }

        /// <summary>A scan's progress (items, total, time) for the time-left estimate; null for other jobs.</summary>
        public ScanProgress Progress
        {
            get { return Source as ScanProgress; }
        }

        /// <summary>The same job, followed anew (after the window was minimised).</summary>
        public BackgroundLoader Restart()
        {
            return new BackgroundLoader(window, Caption, Source, Watch);
        }

        public void Start()
        {
            // Shows the caption, resets the bar, shows "-" as the time left, restarts tickWatch,
            // and takes a first reading at once.
            window.hintLabel.Text = Caption;
            window.progressBar.Value = 0;
            window.progressBar.Visible = true;
            window.remainingLabel.Text = "-";
            window.remainingLabel.Visible = true;
            window.tickWatch.Restart();
            window.UpdateProgress();
        }
    }
}
