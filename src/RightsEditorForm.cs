/*
 * Shows a dialog that compares the access control entries of the two files in each FilePair side
 * by side and lets the user pick a Keep, Replace or Merge state for each pair. The constructor
 * adds one top-level tree row per pair, and FillEntries hangs entry, access-type and per-right
 * rows under it, with markers in the third column that depend on the pair's state. The state lives
 * in FilePair.State. The adjust combo, the click menu and the apply-to-all menu all write it and
 * then call RefreshEntries, which rebuilds that pair's subtree. Column and control texts can be
 * replaced or exported through the IFilterDialog members.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Security.AccessControl;
using System.Windows.Forms;

internal sealed class RightsEditorForm : Form, IFilterDialog
{
    #region Данные класса
    /// <summary>
    /// Tree view layered over rightsGrid; rows are added to it and shown only after Rebuild is
    /// called.
    /// </summary>
    private readonly TreeGrid treeGrid;
    /// <summary>
    /// Right rows appear in exactly this order under each access type. The last entry uses the
    /// SpecialRights mask and gets its own handling in FillEntries. The labels are read once, when
    /// the type is first initialized.
    /// </summary>
    private static readonly RightsEntry<FileSystemRights, string>[] rightsLabels = new RightsEntry<FileSystemRights, string>[]
    {
        new RightsEntry<FileSystemRights, string>(FileSystemRights.FullControl,    StringTable.Get(651)),
        new RightsEntry<FileSystemRights, string>(FileSystemRights.Modify,         StringTable.Get(652)),
        new RightsEntry<FileSystemRights, string>(FileSystemRights.ReadAndExecute, StringTable.Get(653)),
        new RightsEntry<FileSystemRights, string>(FileSystemRights.Read,           StringTable.Get(654)),
        new RightsEntry<FileSystemRights, string>(FileSystemRights.Write,          StringTable.Get(655)),
        new RightsEntry<FileSystemRights, string>(SpecialRights, StringTable.Get(656)),
    };
    /// <summary>
    /// Used as a bit mask: HasAny tests whether any of these bits is set, and FillEntries compares
    /// the masked values of both files. Being const, it can be used in the static array above.
    /// </summary>
    private const FileSystemRights SpecialRights = unchecked((FileSystemRights)0xFFE10000);
    private List<FilePair> filePairs;
    /// <summary>
    /// The combo editor currently hooked to OnEditingTextChanged, kept so the CellEndEdit handler
    /// can unhook it and clear the field.
    /// </summary>
    private DataGridViewComboBoxEditingControl comboEditingControl;
    private readonly Color pairBaseColor;
    private readonly Color entryBaseColor;
    /// <summary>
    /// Two shades for entry rows, picked by entryIndex &amp; 1 so that neighbouring entries
    /// alternate.
    /// </summary>
    private readonly Color[] entryColors;
    private readonly Font boldFont;
    /// <summary>
    /// Parallel to accessTypeNames: index i of both arrays describes the same access type.
    /// </summary>
    private readonly AccessControlType[] accessTypes;
    private readonly string[] accessTypeNames;
    /// <summary>
    /// stateNames, stateHints and stateImages are parallel and indexed by (int)AccessState. The
    /// handlers cast a position in stateNames straight to AccessState, so the order Keep, Replace,
    /// Merge must match the enum.
    /// </summary>
    private readonly string[] stateNames;
    private readonly string[] stateHints;
    private readonly Image[] stateImages;
    /// <summary>
    /// Twenty dashes, shown in the column of the file that lacks a given entry.
    /// </summary>
    private readonly string missingText;
    private readonly Bitmap checkImage;
    private readonly Bitmap crossImage;
    private readonly Bitmap entryKeepImage;
    private readonly Bitmap rightKeepImage;
    private readonly Bitmap entryMissingImage;
    private readonly Bitmap entryReplaceImage;
    private readonly Bitmap rightReplaceImage;
    private readonly Bitmap entryMergeImage;
    private readonly Bitmap rightMergeImage;
    #endregion
    #region Компоненты конструктора визуального интерфейса
    private System.ComponentModel.IContainer components;
    private DataGridView rightsGrid;
    private ImageList imageList;
    private StatusStrip statusStrip;
    private ToolStripStatusLabel hintLabel;
    private Button cancelButton;
    private Button acceptButton;
    private Label descriptionLabel;
    private PictureBox iconPictureBox;
    private PictureBox hintPictureBox;
    private Panel confirmPanel;
    private ContextMenuStrip adjustMenu;
    private ContextMenuStrip cellMenu;
    private ToolStripMenuItem copyNameMenuItem;
    private Button strategiesButton;
    private ContextMenuStrip clickMenu;
    private ToolStripMenuItem applyMenuItem;
    private ToolStripMenuItem applyToAllMenuItem;
    private DataGridViewTextBoxColumn firstColumn;
    private DataGridViewTextBoxColumn secondColumn;
    private DataGridViewTextBoxColumn congruenceColumn;
    /// <summary>
    /// Combo column holding the pair's state name as text; the selected value is read back by name,
    /// not by index.
    /// </summary>
    private DataGridViewComboBoxColumn adjustColumn;
    private ToolTip toolTip;
    #endregion
    #region Конструкторы
    /// <param name="filesPairs">
    /// Список найденных файло-пар.
    /// </param>
    public RightsEditorForm(List<FilePair> filesPairs)
    {
        pairBaseColor = Color.LightSlateGray;
        entryBaseColor = Color.LightSteelBlue;
        accessTypes = new AccessControlType[] { AccessControlType.Allow, AccessControlType.Deny };
        accessTypeNames = new string[] { Messages.AccessAllow, Messages.AccessDeny };
        stateNames = new string[] { Messages.StateKeep, Messages.StateReplace, Messages.StateMerge };
        stateHints = new string[] { Messages.StateKeepHint, Messages.StateReplaceHint, Messages.StateMergeHint };
        stateImages = new Image[] { Images.view_refresh_Image, Images.application_x_executable_Image, Images.about_Image };
        missingText = new string('-', 20);
        checkImage = Images.button_star_11_Image;
        crossImage = Images.Preferences_desktop_theme_Image;
        entryKeepImage = Images.ToolsAlign_Arrange_SendBackwardsLS;
        rightKeepImage = Images.ToolsAlign_Arrange_SendToBackLS;
        entryMissingImage = Images.ToolsAlign_Arrange_SendBackwardsHS;
        entryReplaceImage = Images.Delete_Image;
        rightReplaceImage = Images.Document_Superscript_Image;
        entryMergeImage = Images.add_Image;
        rightMergeImage = Images.Document_Save_Image;
        InitializeComponent();
        SetupInterface();
        MainWindow.PrepareDialog(this);
        // A null list becomes empty, so filePairs is never null. The loop below still tests the
        // original argument.
        filePairs = filesPairs ?? new List<FilePair>();
        // Pair rows alternate between two lightened shades: pairIndex 0 gets pairColors[0], 1 gets
        // [1], 2 gets [0] again.
        var pairColors = new Color[] { ColorShading.Lighten(pairBaseColor, 30), ColorShading.Lighten(pairBaseColor, 20) };
        entryColors = new Color[] { ColorShading.Lighten(entryBaseColor, 20), ColorShading.Lighten(entryBaseColor, 7) };
        boldFont = new Font(rightsGrid.Font, FontStyle.Bold);
        // The TreeGrid must exist before any rows are added, so it is built after
        // InitializeComponent has created rightsGrid and imageList.
        treeGrid = new TreeGrid(rightsGrid)
        {
            PlusImage = imageList.Images["+"],
            MinusImage = imageList.Images["-"],
        };
        // Icons for tree depths 0, 1 and 2: pair rows, entry rows and the rows beneath entries.
        treeGrid.LevelCells[0].Image = imageList.Images["*"];
        treeGrid.LevelCells[1].Image = Images.IMG_20220809_125939;
        treeGrid.LevelCells[2].Image = Images.Preferences_desktop_theme_Image;
        if (filesPairs != null)
        {
            int pairIndex = 0;
            foreach (var pair in filesPairs)
            {
                // The FilePair is kept as row data. The handlers use it to tell pair rows from the
                // entry and right rows that have no data.
                var pairRow = new TreeRow()
                {
                    Data = pair,
                };
                treeGrid.Rows.Add(pairRow);
                // Every pair starts by showing the first state name, whatever pair.State holds.
                // The state image goes into cell 2, the congruence column.
                pairRow[3].Text = stateNames[0];
                pairRow[3].Tag = stateNames;
                pairRow[2].Image = stateImages[0];
                // First path cell
                pairRow[0].Text = PathHelper.ToDisplayPath(pair.First.FullName);
                // Both path cells show the icon looked up from the first file's name. If there is
                // no MainWindow instance the image is null.
                pairRow[0].Image = MainWindow.Instance?.GetIcon(pair.First.FileName);
                // Second path cell
                pairRow[1].Text = PathHelper.ToDisplayPath(pair.Second.FullName);
                pairRow[1].Image = pairRow[0].Image;
                pairRow.BackColor = pairColors[pairIndex & 1];
                // Children are filled right after the row is added, using the pair's current State
                // to choose the markers.
                FillEntries(pairRow);
                pairIndex++;
            }
            // Moves the congruence column to display position 1, between the two path columns,
            // without changing its Index.
            congruenceColumn.DisplayIndex = 1;
            adjustColumn.DataSource = stateNames;
            if (!KeyFileReader.HasPrivileges())
            {
                // Without privileges the combo offers only Keep and Replace, matching the Merge
                // menu items that SetupInterface disables.
                adjustColumn.DataSource = new string[] { Messages.StateKeep, Messages.StateReplace };
            }
            // A single Rebuild after all pairs are filled makes the rows visible. It then returns,
            // so the accept button stays enabled.
            treeGrid.Rebuild();
            return;
        }
        // Reached only when a null list was passed: the grid stays empty and the dialog cannot be
        // accepted.
        acceptButton.Enabled = false;
    }
    #endregion
    #region Настройка визуального интерфейса
    private void SetupInterface()
    {
        // Column tags serve as localization keys for ApplyLocalization and SaveLocalization.
        firstColumn.Tag = StringTable.Get(620);
        secondColumn.Tag = StringTable.Get(621);
        adjustColumn.Tag = StringTable.Get(622);
        if (LanguageManager.Overrides != null)
        {
            ApplyLocalization(LanguageManager.Overrides);
        }
        rightsGrid.BackgroundColor = Color.WhiteSmoke;
        adjustColumn.DefaultCellStyle.BackColor = SystemColors.Window;
        adjustColumn.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
        // Drops the single items made in InitializeComponent and rebuilds both menus with one item
        // per state. Each item's Name is set to the state name, which OnApply and OnApplyToAll
        // look up in stateNames.
        clickMenu.Items.Clear();
        adjustMenu.Items.Clear();
        for (int i = 0; i < stateNames.Length; i++)
        {
            string title = string.Format(System.Globalization.CultureInfo.CurrentCulture, Messages.ApplyToAllFormat, stateNames[i]);
            adjustMenu.Items.Add(new ToolStripMenuItem(title, stateImages[i], OnApplyToAll, stateNames[i]));
            clickMenu.Items.Add(new ToolStripMenuItem(stateNames[i], stateImages[i], OnApply, stateNames[i]));
            adjustMenu.Items[i].ToolTipText = clickMenu.Items[i].ToolTipText = stateHints[i];
            // Only the third item (Merge) depends on privileges. Without them it stays visible but
            // disabled, with a note added to its text and tooltip.
            if (i != 2 || KeyFileReader.HasPrivileges())
            {
                continue;
            }
            adjustMenu.Items[i].Enabled       = false;
            clickMenu.Items[i].Enabled        = false;
            string suffix                       = ' ' + Messages.RequiresPrivileges;
            adjustMenu.Items[i].Text         += suffix;
            clickMenu.Items[i].Text          += suffix;
            adjustMenu.Items[i].ToolTipText  += Environment.NewLine + Messages.RequiresPrivileges;
            clickMenu.Items[i].ToolTipText   += Environment.NewLine + Messages.RequiresPrivileges;
        }
        iconPictureBox.Image = SystemIcons.Information.ToBitmap();
        // Sizes headers and rows from the measured text height. For example, a height of 15.2
        // rounds up to 16, giving a header of max(22, 22) = 22 and rows of max(20, 18) = 20.
        int cellHeight;
        using (var graphics = CreateGraphics())
        {
            cellHeight = (int)Math.Ceiling(graphics.MeasureString(StringTable.Get(623), rightsGrid.DefaultCellStyle.Font ?? Font).Height);
        }
        rightsGrid.ColumnHeadersHeight = Math.Max(cellHeight + 6, 22);
        rightsGrid.RowTemplate.Height = Math.Max(cellHeight + 4, 18);
    }
    private IEnumerable<Control> LocalizableControls()
    {
        // The form itself is included, so its caption is localized through its own Tag like the
        // other controls.
        return new Control[] { this, descriptionLabel, strategiesButton, acceptButton, cancelButton };
    }
    public void ApplyLocalization(Dictionary<string, string> strings)
    {
        // Each column header is looked up by its Tag. A key with no usable translation leaves the
        // current header unchanged.
        for (int i = 0; i < rightsGrid.ColumnCount; i++)
        {
            string localizationKey = rightsGrid.Columns[i].Tag as string;
            FluentString translated = LanguageManager.LookupString(strings, localizationKey, null, null);
            if (FieldValueHelper.HasValue(translated))
            {
                rightsGrid.Columns[i].HeaderText = FluentString.ToPlainString(translated);
            }
        }
        foreach (Control control in LocalizableControls())
        {
            FluentString translated = LanguageManager.LookupString(strings, control.Tag as string, null, null);
            if (FieldValueHelper.HasValue(translated))
            {
                control.Text = FluentString.ToPlainString(translated);
            }
            // Tooltip
            translated = LanguageManager.LookupString(strings, StringUtil.EmptyIfNull(control.Tag as string), StringTable.Get(513), string.Empty);
            if (FieldValueHelper.HasValue(translated))
            {
                toolTip.SetToolTip(control, FluentString.ToPlainString(translated));
            }
        }
    }
    public void SaveLocalization(StringTableLogger logger)
    {
        // Writes the current texts under the same keys ApplyLocalization reads. A tooltip is
        // recorded under Tag plus suffix only when it has text.
        for (int i = 0; i < rightsGrid.ColumnCount; i++)
        {
            logger.AddEntry(rightsGrid.Columns[i].Tag as string, rightsGrid.Columns[i].HeaderText);
        }
        foreach (Control control in LocalizableControls())
        {
            logger.AddEntry(control.Tag as string, control.Text);
            // Tooltip
            string tooltip = toolTip.GetToolTip(control);
            if (StringUtil.HasText(tooltip))
            {
                logger.AddEntry((control.Tag as string) + StringTable.Get(513), tooltip);
            }
        }
    }
    #endregion
    #region Код, исполняющийся более 1 раза
    /// <summary>
    /// Builds the subtree for one pair. First come entries found in the first file (with their
    /// match in the second, if any), then entries found only in the second. Any exception is
    /// logged, and rows added before the failure remain.
    /// </summary>
    private void FillEntries(TreeRow pairRow)
    {
        FilePair pair = pairRow.Data as FilePair;
        if (pair == null)
        {
            return;
        }
        try
        {
            // Both lists are read up front, since each loop looks up entries in the other list.
            IList<AccessEntry> firstEntries = AccessEntryBuilder.Read(pair.First, false);
            IList<AccessEntry> secondEntries = AccessEntryBuilder.Read(pair.Second, false);
            int entryIndex = 0;
            foreach (var firstEntry in firstEntries)
            {
                // Null entries add no row but still advance entryIndex, so the colors follow list
                // position.
                if (firstEntry == null)
                {
                    entryIndex++;
                    continue;
                }
                var entryRow = pairRow.Add(new TreeRow());
                entryRow.BackColor = entryColors[entryIndex & 1];
                entryRow[0].Text = StringUtil.EmptyIfNull(firstEntry.Identity);
                entryRow[0].Image = imageList.Images[StringTable.Get(624)];
                AccessEntry secondEntry = AccessEntryBuilder.Find(secondEntries, firstEntry);
                if (secondEntry != null)
                {
                    entryRow[1].Text = entryRow[0].Text;
                    entryRow[1].Image = entryRow[0].Image;
                    // Marks an entry whose allow or deny rights differ. With Keep it gets the keep
                    // marker, otherwise the replace marker.
                    if (firstEntry.AllowRights != secondEntry.AllowRights || firstEntry.DenyRights != secondEntry.DenyRights)
                    {
                        if (pair.State == AccessState.Keep)
                        {
                            entryRow[2].Tag = StringTable.Get(625);
                            entryRow[2].Image = entryKeepImage;
                        }
                        else
                        {
                            entryRow[2].Tag = StringTable.Get(626);
                            entryRow[2].Image = entryReplaceImage;
                        }
                        // Under Merge, the merge marker replaces that one only if the second file
                        // has bits the first lacks. For example, first allow Read and second allow
                        // Read|Write gives Read & (Read|Write) = Read, which is not equal to
                        // Read|Write, so the merge marker applies.
                        if (((firstEntry.AllowRights & secondEntry.AllowRights) != secondEntry.AllowRights || (firstEntry.DenyRights & secondEntry.DenyRights) != secondEntry.DenyRights) && pair.State == AccessState.Merge)
                        {
                            entryRow[2].Tag = StringTable.Get(627);
                            entryRow[2].Image = entryMergeImage;
                        }
                    }
                }
                else
                {
                    entryRow[1].Text = missingText;
                    if (pair.State == AccessState.Keep)
                    {
                        entryRow[2].Tag = StringTable.Get(625);
                        entryRow[2].Image = entryMissingImage;
                    }
                    else
                    {
                        entryRow[2].Tag = StringTable.Get(626);
                        entryRow[2].Image = entryReplaceImage;
                    }
                }
                // An access type is listed only if at least one side has it. A missing second
                // entry counts as not having it.
                for (int i = 0; i < accessTypes.Length; i++)
                {
                    if (!firstEntry.Has(accessTypes[i]) && (secondEntry == null || !secondEntry.Has(accessTypes[i])))
                    {
                        continue;
                    }
                    string typeName = accessTypeNames[i];
                    // The heading row and the right rows below are all added as children of
                    // entryRow, so the rights follow the bold heading at the same depth.
                    var typeRow = entryRow.Add(new TreeRow());
                    typeRow[0].Text = typeName;
                    typeRow[1].Text = typeName;
                    typeRow.BackColor = entryRow.BackColor;
                    typeRow.Font = boldFont;
                    foreach (var rightLabel in rightsLabels)
                    {
                        bool firstHasSpecial = false;
                        bool secondHasSpecial = false;
                        // The special row is skipped unless either side has at least one of the
                        // masked bits.
                        if (rightLabel.Key == SpecialRights)
                        {
                            FileSystemRights rights = rightLabel.Key;
                            firstHasSpecial = RightsChecker.HasAny(firstEntry.GetRights(accessTypes[i]), rights);
                            secondHasSpecial = secondEntry != null && RightsChecker.HasAny(secondEntry.GetRights(accessTypes[i]), rights);
                            if (!firstHasSpecial && !secondHasSpecial)
                            {
                                continue;
                            }
                        }
                        TreeRow rightRow = entryRow.Add(new TreeRow());
                        rightRow[0].Text = rightLabel.Value;
                        bool firstHasRight = false;
                        // HasFlag needs every bit of the label. An entry with only Read shows a
                        // check on Read but a cross on ReadAndExecute. Any special bit alone
                        // checks the special row.
                        if (firstEntry.GetRights(accessTypes[i]).HasFlag(rightLabel.Key) || firstHasSpecial)
                        {
                            rightRow[0].Image = checkImage;
                            firstHasRight = true;
                        }
                        else
                        {
                            rightRow[0].Image = crossImage;
                        }
                        if (secondEntry != null)
                        {
                            bool secondHasRight = false;
                            rightRow[1].Text = rightRow[0].Text;
                            if (secondEntry.GetRights(accessTypes[i]).HasFlag(rightLabel.Key) || secondHasSpecial)
                            {
                                rightRow[1].Image = checkImage;
                                secondHasRight = true;
                            }
                            else
                            {
                                rightRow[1].Image = crossImage;
                            }
                            // A right is flagged when the second file has it and the first lacks
                            // it, or when both have special bits whose masked values differ. The
                            // marker then depends on the state.
                            if ((secondHasRight && !firstHasRight) || (firstHasSpecial && secondHasSpecial && (firstEntry.GetRights(accessTypes[i]) & SpecialRights) != (secondEntry.GetRights(accessTypes[i]) & SpecialRights)))
                            {
                                if (pair.State == AccessState.Merge)
                                {
                                    rightRow[2].Tag = StringTable.Get(627);
                                    rightRow[2].Image = rightMergeImage;
                                }
                                else if (pair.State == AccessState.Keep)
                                {
                                    rightRow[2].Tag = StringTable.Get(625);
                                    rightRow[2].Image = rightKeepImage;
                                }
                                else if (pair.State == AccessState.Replace)
                                {
                                    rightRow[2].Tag = StringTable.Get(626);
                                    rightRow[2].Image = rightReplaceImage;
                                }
                            }
                            else if (secondHasRight != firstHasRight)
                            {
                                if (pair.State == AccessState.Keep)
                                {
                                    rightRow[2].Tag = StringTable.Get(625);
                                    rightRow[2].Image = rightKeepImage;
                                }
                                else
                                {
                                    rightRow[2].Tag = StringTable.Get(626);
                                    rightRow[2].Image = rightReplaceImage;
                                }
                            }
                        }
                        else
                        {
                            // No matching entry in the second file: with Keep the right row
                            // carries no marker at all.
                            rightRow[1].Text = StringTable.Get(628);
                            if (pair.State == AccessState.Keep)
                            {
                                rightRow[2].Tag = null;
                                rightRow[2].Image = null;
                            }
                            else
                            {
                                rightRow[2].Tag = StringTable.Get(626);
                                rightRow[2].Image = rightReplaceImage;
                            }
                        }
                    }
                }
                entryIndex++;
            }
            // Entries present only in the second file. entryIndex carries on from the first loop,
            // so the colors keep alternating across both groups.
            foreach (var secondEntry in secondEntries)
            {
                if (AccessEntryBuilder.Find(firstEntries, secondEntry) != null)
                {
                    continue;
                }
                var entryRow = pairRow.Add(new TreeRow());
                entryRow.BackColor = entryColors[entryIndex & 1];
                entryRow[1].Text = StringUtil.EmptyIfNull(secondEntry.Identity);
                entryRow[1].Image = imageList.Images[StringTable.Get(624)];
                entryRow[0].Text = missingText;
                if (pair.State == AccessState.Merge)
                {
                    entryRow[2].Tag = StringTable.Get(627);
                    entryRow[2].Image = entryMergeImage;
                }
                else if (pair.State == AccessState.Keep)
                {
                    entryRow[2].Tag = StringTable.Get(625);
                    entryRow[2].Image = entryKeepImage;
                }
                else if (pair.State == AccessState.Replace)
                {
                    entryRow[2].Tag = StringTable.Get(626);
                    entryRow[2].Image = entryReplaceImage;
                }
                for (int i = 0; i < accessTypes.Length; i++)
                {
                    // Only access types the second entry actually has are listed, since there is
                    // no first entry to compare.
                    if (!secondEntry.Has(accessTypes[i]))
                    {
                        continue;
                    }
                    string typeName = accessTypeNames[i];
                    var typeRow = entryRow.Add(new TreeRow());
                    typeRow[1].Text = typeName;
                    typeRow[0].Text = typeName;
                    typeRow.BackColor = entryRow.BackColor;
                    typeRow.Font = boldFont;
                    foreach (var rightLabel in rightsLabels)
                    {
                        bool secondHasSpecial = false;
                        if (rightLabel.Key == SpecialRights)
                        {
                            secondHasSpecial = RightsChecker.HasAny(secondEntry.GetRights(accessTypes[i]), rightLabel.Key);
                            if (!secondHasSpecial)
                            {
                                continue;
                            }
                        }
                        TreeRow rightRow = entryRow.Add(new TreeRow());
                        rightRow[1].Text = rightLabel.Value;
                        // The first-file column always shows the placeholder text here, and only
                        // the second column gets a check or cross.
                        rightRow[0].Text = StringTable.Get(628);
                        if (secondEntry.GetRights(accessTypes[i]).HasFlag(rightLabel.Key) || secondHasSpecial)
                        {
                            rightRow[1].Image = checkImage;
                        }
                        else
                        {
                            rightRow[1].Image = crossImage;
                        }
                        if (pair.State == AccessState.Merge)
                        {
                            rightRow[2].Tag = StringTable.Get(627);
                            rightRow[2].Image = rightMergeImage;
                        }
                        else if (pair.State == AccessState.Keep)
                        {
                            rightRow[2].Tag = null;
                            rightRow[2].Image = null;
                        }
                        else if (pair.State == AccessState.Replace)
                        {
                            rightRow[2].Tag = StringTable.Get(626);
                            rightRow[2].Image = rightReplaceImage;
                        }
                    }
                }
                entryIndex++;
            }
        }
        catch (Exception ex)
        {
            ErrorReporter.Log(ex, StringTable.Get(629));
        }
    }
    /// <summary>
    /// Replaces a pair's children with freshly filled rows and copies the Expanded flag over by
    /// position. With 3 old children and 2 new ones, only the first 2 are restored. Callers
    /// updating many pairs pass false and rebuild once themselves.
    /// </summary>
    private void RefreshEntries(TreeRow pairRow, bool rebuild = true)
    {
        var rows = new List<TreeRow>();
        rows.AddRange(pairRow.Children);
        pairRow.Children.Clear();
        FillEntries(pairRow);
        for (int i = 0; i < rows.Count; i++)
        {
            if (pairRow.Children.Count > i)
            {
                pairRow.Children[i].Expanded = rows[i].Expanded;
            }
        }
        if (rebuild)
        {
            treeGrid.Rebuild();
        }
    }
    #endregion
    #region Обработчики событий
    private void OnCellValueChanged(object sender, DataGridViewCellEventArgs e)
    {
        // Reacts only to committed changes in the adjust column, and only on real rows, not the
        // header.
        if (e.ColumnIndex != adjustColumn.Index || e.RowIndex < 0)
        {
            return;
        }
        TreeRow gridRow = treeGrid.GetRow(e.RowIndex);
        if (gridRow == null)
        {
            return;
        }
        string stateName = rightsGrid[e.ColumnIndex, e.RowIndex].Value as string;
        // If the tree cell already holds this name (for example after OnEditingTextChanged handled
        // it), the refresh is not repeated.
        if (gridRow[e.ColumnIndex].Text == stateName)
        {
            return;
        }
        gridRow[e.ColumnIndex].Text = stateName;
        if (!(gridRow.Data is FilePair pair))
        {
            return;
        }
        // An unknown name leaves the state unchanged, but the subtree is still refreshed below.
        int index = VersionFormatter.IndexOf<string>(stateNames, stateName);
        if (index >= 0)
        {
            pair.State = (AccessState)index;
            gridRow[2].Image = stateImages[index];
            if (rightsGrid[e.ColumnIndex, e.RowIndex] is DataGridViewComboBoxCell cell)
            {
                cell.ToolTipText = stateHints[index];
            }
        }
        RefreshEntries(gridRow, true);
    }
    /// <summary>
    /// Fires on every text change while the combo editor is open, so the state and markers update
    /// before the edit is committed.
    /// </summary>
    private void OnEditingTextChanged(object sender, EventArgs e)
    {
        if (rightsGrid.CurrentCell == null)
        {
            return;
        }
        TreeRow gridRow = treeGrid.GetRow(rightsGrid.CurrentCell.RowIndex);
        if (gridRow == null)
        {
            return;
        }
        // EditedFormattedValue is the text being edited, not the committed Value.
        string stateName = rightsGrid.CurrentCell.EditedFormattedValue as string;
        if (gridRow[rightsGrid.CurrentCell.ColumnIndex].Text == stateName)
        {
            return;
        }
        gridRow[rightsGrid.CurrentCell.ColumnIndex].Text = stateName;
        if (!(gridRow.Data is FilePair pair))
        {
            return;
        }
        int index = VersionFormatter.IndexOf<string>(stateNames, stateName);
        if (index >= 0)
        {
            pair.State = (AccessState)index;
            gridRow[2].Image = stateImages[index];
        }
        RefreshEntries(gridRow, true);
    }
    private void OnApplyToAll(object sender, EventArgs e)
    {
        if (!(sender is ToolStripMenuItem item))
        {
            return;
        }
        int index = VersionFormatter.IndexOf<string>(stateNames, item.Name);
        if (index < 0)
        {
            return;
        }
        var state = (AccessState)index;
        // Runs over every grid row with FilePair data. Pairs already in the target state are
        // skipped, and the grid is rebuilt once after the loop.
        for (int i = 0; i < rightsGrid.RowCount; i++)
        {
            TreeRow gridRow = treeGrid.GetRow(i);
            FilePair pair = gridRow?.Data as FilePair;
            if (pair != null && pair.State != state)
            {
                pair.State = state;
                // Cell 3 holds the state text and cell 2 the state image, matching what the
                // constructor sets.
                gridRow[3].Text = item.Name;
                gridRow[2].Image = stateImages[index];
                RefreshEntries(gridRow, false);
            }
        }
        treeGrid.Rebuild();
    }
    private void OnApply(object sender, EventArgs e)
    {
        if (!(sender is ToolStripMenuItem item))
        {
            return;
        }
        int index = VersionFormatter.IndexOf<string>(stateNames, item.Name);
        if (index < 0)
        {
            return;
        }
        var selectedRows = rightsGrid.SelectedRows;
        // Acts only when exactly one row is selected; with MultiSelect off, that is the normal
        // case.
        if (selectedRows.Count != 1)
        {
            return;
        }
        var state = (AccessState)index;
        var gridRow = treeGrid.GetRow(selectedRows[0].Index);
        var pair = gridRow?.Data as FilePair;
        if (pair == null || pair.State == state)
        {
            return;
        }
        pair.State = state;
        gridRow[3].Text = item.Name;
        gridRow[2].Image = stateImages[index];
        RefreshEntries(gridRow, true);
    }
    /// <summary>
    /// The menu stays cancelled unless a pair row is selected. In that case the item matching the
    /// current state is checked, which relies on the item order matching AccessState.
    /// </summary>
    private void OnClickMenuOpening(object sender, CancelEventArgs e)
    {
        e.Cancel = true;
        var selectedRows = rightsGrid.SelectedRows;
        if (selectedRows.Count != 1)
        {
            return;
        }
        var gridRow = treeGrid.GetRow(selectedRows[0].Index);
        if (gridRow != null)
        {
            var pair = gridRow.Data as FilePair;
            if (pair != null)
            {
                e.Cancel = false;
                int index = (int)pair.State;
                for (int i = 0; i < clickMenu.Items.Count; i++)
                {
                    ((ToolStripMenuItem)clickMenu.Items[i]).Checked = i == index;
                }
                return;
            }
            else if (gridRow[2].Tag != null)
            {
                var location = PointToClient(Cursor.Position);
                toolTip.Show(Messages.StateNotApplicable, this, location, 3000);
                return;
            }
        }
    }
    #endregion
    #region Код конструктора визуального интерфейса
    /// <inheritdoc cref="Dispose(bool)"/>
    protected override void Dispose(bool disposing)
    {
        // The container disposes the menus, image list and tooltip. boldFont is not in it, so it
        // is disposed separately.
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
        if (disposing)
        {
            boldFont.Dispose();
        }
    }
    /// <summary>
    /// Метод необходим для работы конструктора. Не изменяйте содержимое данного метода при помощи редактора кода.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        System.Windows.Forms.DataGridViewCellStyle congruenceStyle = new System.Windows.Forms.DataGridViewCellStyle();
        System.Windows.Forms.DataGridViewCellStyle adjustStyle = new System.Windows.Forms.DataGridViewCellStyle();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RightsEditorForm));
        // 
        // rightsGrid
        // 
        rightsGrid = new System.Windows.Forms.DataGridView();
        firstColumn = new DataGridViewTextBoxColumn();
        secondColumn = new DataGridViewTextBoxColumn();
        congruenceColumn = new DataGridViewTextBoxColumn();
        adjustColumn = new DataGridViewComboBoxColumn();
        adjustMenu = new ContextMenuStrip(components);
        applyToAllMenuItem = new ToolStripMenuItem();
        clickMenu = new ContextMenuStrip(components);
        applyMenuItem = new ToolStripMenuItem();
        imageList = new ImageList(components);
        statusStrip = new StatusStrip();
        hintLabel = new ToolStripStatusLabel();
        cancelButton = new Button();
        acceptButton = new Button();
        descriptionLabel = new Label();
        iconPictureBox = new PictureBox();
        hintPictureBox = new PictureBox();
        confirmPanel = new Panel();
        cellMenu = new ContextMenuStrip(components);
        copyNameMenuItem = new ToolStripMenuItem();
        strategiesButton = new Button();
        toolTip = new ToolTip(components);
        ((System.ComponentModel.ISupportInitialize)(rightsGrid)).BeginInit();
        adjustMenu.SuspendLayout();
        clickMenu.SuspendLayout();
        statusStrip.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(iconPictureBox)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(hintPictureBox)).BeginInit();
        confirmPanel.SuspendLayout();
        cellMenu.SuspendLayout();
        SuspendLayout();
        rightsGrid.AllowUserToAddRows = false;
        rightsGrid.AllowUserToDeleteRows = false;
        rightsGrid.AllowUserToResizeRows = false;
        rightsGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        rightsGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        rightsGrid.BackgroundColor = System.Drawing.SystemColors.Window;
        rightsGrid.CellBorderStyle = DataGridViewCellBorderStyle.SingleVertical;
        rightsGrid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
        rightsGrid.ColumnHeadersHeight = 22;
        rightsGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
        rightsGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { firstColumn, secondColumn, congruenceColumn, adjustColumn });
        rightsGrid.Location = new System.Drawing.Point(8, 88);
        rightsGrid.MultiSelect = false;
        rightsGrid.RowHeadersVisible = false;
        rightsGrid.RowTemplate.Height = 18;
        rightsGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        rightsGrid.Size = new System.Drawing.Size(657, 204);
        rightsGrid.StandardTab = true;
        rightsGrid.TabIndex = 0;
        rightsGrid.CellEndEdit += (object sender, DataGridViewCellEventArgs e) =>
        {
            if (e.ColumnIndex == adjustColumn.Index && e.RowIndex >= 0 && comboEditingControl != null)
            {
                comboEditingControl.TextChanged -= OnEditingTextChanged;
                comboEditingControl = null;
            }
        };
        rightsGrid.CellEnter += (object sender, DataGridViewCellEventArgs e) =>
        {
            if (e.ColumnIndex == adjustColumn.Index && e.RowIndex >= 0)
            {
                rightsGrid.BeginEdit(false);
                if (rightsGrid.EditingControl is DataGridViewComboBoxEditingControl editingControl)
                {
                    comboEditingControl = editingControl;
                    editingControl.TextChanged += OnEditingTextChanged;
                }
            }
        };
        rightsGrid.CellMouseClick += (object sender, DataGridViewCellMouseEventArgs e) =>
        {
            if (e != null && e.RowIndex >= 0 && e.Button == MouseButtons.Right && e.ColumnIndex < 2)
            {
                rightsGrid.CurrentCell = rightsGrid[e.ColumnIndex, e.RowIndex];
                if (rightsGrid.CurrentCell != null && treeGrid.GetRow(rightsGrid.CurrentCell.RowIndex)?.Data is FilePair)
                {
                    var rect = rightsGrid.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
                    cellMenu.Show(rightsGrid, e.X + rect.Left, e.Y + rect.Top);
                }
            }
            else if (e != null && e.RowIndex >= 0 && e.Button == MouseButtons.Left && e.ColumnIndex == 2)
            {
                var rect = rightsGrid.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
                clickMenu.Show(rightsGrid, e.X + rect.Left, e.Y + rect.Top);
            }
        };
        rightsGrid.CellMouseMove += (object sender, DataGridViewCellMouseEventArgs e) =>
        {
            string hint = string.Empty;
            if (e.ColumnIndex == adjustColumn.Index && e.RowIndex >= 0)
            {
                if (rightsGrid[e.ColumnIndex, e.RowIndex].EditedFormattedValue is string stateName && StringUtil.HasText(stateName))
                {
                    int index = VersionFormatter.IndexOf<string>(stateNames, stateName);
                    if (index >= 0 && index < stateHints.Length)
                    {
                        hint = stateHints[index];
                    }
                }
            }
            hintLabel.Text = hint;
        };
        rightsGrid.CellValueChanged += OnCellValueChanged;
        firstColumn.FillWeight = 132.5762F;
        firstColumn.HeaderText = StringTable.Get(630);
        firstColumn.MinimumWidth = 20;
        firstColumn.ReadOnly = true;
        firstColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
        secondColumn.FillWeight = 132.5762F;
        secondColumn.HeaderText = StringTable.Get(631);
        secondColumn.MinimumWidth = 20;
        secondColumn.ReadOnly = true;
        secondColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
        congruenceColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
        congruenceStyle.BackColor = System.Drawing.SystemColors.Window;
        congruenceColumn.DefaultCellStyle = congruenceStyle;
        congruenceColumn.FillWeight = 30.45685F;
        congruenceColumn.HeaderText = StringTable.Get(632);
        congruenceColumn.MinimumWidth = 20;
        congruenceColumn.Name = "rccCongruence";
        congruenceColumn.ReadOnly = true;
        congruenceColumn.Resizable = DataGridViewTriState.False;
        congruenceColumn.Width = 20;
        adjustColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
        adjustColumn.ContextMenuStrip = adjustMenu;
        adjustStyle.Font = new System.Drawing.Font(StringTable.Get(544), 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
        adjustStyle.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
        adjustColumn.DefaultCellStyle = adjustStyle;
        adjustColumn.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
        adjustColumn.HeaderText = StringTable.Get(622);
        adjustColumn.Name = "rccAdjust";
        adjustColumn.ReadOnly = true;
        adjustColumn.ToolTipText = StringTable.Get(633);
        adjustColumn.Width = 48;
        // 
        // adjustMenu
        // 
        adjustMenu.Items.AddRange(new ToolStripItem[] { applyToAllMenuItem });
        adjustMenu.Name = "cmsCellAdjust";
        adjustMenu.Size = new System.Drawing.Size(181, 48);
        // 
        // applyToAllMenuItem
        // 
        applyToAllMenuItem.Name = "Apply To All";
        applyToAllMenuItem.Size = new System.Drawing.Size(180, 22);
        applyToAllMenuItem.Text = StringTable.Get(634);
        applyToAllMenuItem.Click += OnApplyToAll;
        // 
        // clickMenu
        // 
        clickMenu.Items.AddRange(new ToolStripItem[] { applyMenuItem });
        clickMenu.Name = "cmsClickAssist";
        clickMenu.Size = new System.Drawing.Size(144, 26);
        clickMenu.Opening += OnClickMenuOpening;
        // 
        // applyMenuItem
        // 
        applyMenuItem.Name = "Apply";
        applyMenuItem.Size = new System.Drawing.Size(143, 22);
        applyMenuItem.Text = StringTable.Get(635);
        applyMenuItem.Click += OnApply;
        // 
        // imageList
        // 
        imageList.ImageStream = (System.Windows.Forms.ImageListStreamer)(resources.GetObject(StringTable.Get(636)));
        imageList.TransparentColor = System.Drawing.Color.Lime;
        imageList.Images.SetKeyName(0, StringTable.Get(637));
        imageList.Images.SetKeyName(1, StringTable.Get(638));
        imageList.Images.SetKeyName(2, StringTable.Get(639));
        imageList.Images.SetKeyName(3, "-");
        imageList.Images.SetKeyName(4, "+");
        imageList.Images.SetKeyName(5, "*");
        imageList.Images.SetKeyName(6, "o");
        imageList.Images.SetKeyName(7, StringTable.Get(624));
        // 
        // statusStrip
        // 
        statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { hintLabel });
        statusStrip.Location = new System.Drawing.Point(0, 327);
        statusStrip.Name = "sbsHint";
        statusStrip.Size = new System.Drawing.Size(681, 22);
        statusStrip.TabIndex = 1;
        statusStrip.Text = StringTable.Get(640);
        // 
        // hintLabel
        // 
        hintLabel.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenOuter;
        hintLabel.Name = "tsslHint";
        hintLabel.Size = new System.Drawing.Size(22, 17);
        hintLabel.Text = StringTable.Get(641);
        // 
        // cancelButton
        // 
        cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        cancelButton.Location = new System.Drawing.Point(585, 3);
        cancelButton.Name = "cmdCancel";
        cancelButton.Size = new System.Drawing.Size(89, 23);
        cancelButton.TabIndex = 2;
        cancelButton.Tag = StringTable.Get(580);
        cancelButton.Text = StringTable.Get(580);
        cancelButton.UseVisualStyleBackColor = true;
        // 
        // acceptButton
        // 
        acceptButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        acceptButton.DialogResult = System.Windows.Forms.DialogResult.OK;
        acceptButton.Location = new System.Drawing.Point(490, 3);
        acceptButton.Name = "cmdAccept";
        acceptButton.Size = new System.Drawing.Size(89, 23);
        acceptButton.TabIndex = 3;
        acceptButton.Tag = StringTable.Get(642);
        acceptButton.Text = StringTable.Get(642);
        acceptButton.UseVisualStyleBackColor = true;
        // 
        // descriptionLabel
        // 
        descriptionLabel.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
        descriptionLabel.Location = new System.Drawing.Point(50, 5);
        descriptionLabel.Name = "lblHint";
        descriptionLabel.Size = new System.Drawing.Size(462, 59);
        descriptionLabel.TabIndex = 4;
        descriptionLabel.Tag = StringTable.Get(643);
        descriptionLabel.Text = resources.GetString(StringTable.Get(644));
        // 
        // iconPictureBox
        // 
        iconPictureBox.Location = new System.Drawing.Point(12, 5);
        iconPictureBox.Name = "pbxIcon";
        iconPictureBox.Size = new System.Drawing.Size(32, 32);
        iconPictureBox.TabIndex = 5;
        iconPictureBox.TabStop = false;
        // 
        // hintPictureBox
        // 
        hintPictureBox.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
        hintPictureBox.Location = new System.Drawing.Point(8, 64);
        hintPictureBox.Name = "pbxHintGraphics";
        hintPictureBox.Size = new System.Drawing.Size(657, 19);
        hintPictureBox.TabIndex = 6;
        hintPictureBox.TabStop = false;
        hintPictureBox.Paint += (object sender, PaintEventArgs e) =>
        {
            using (var pen = new Pen(System.Drawing.Color.Green))
            {
                Rectangle rect1 = rightsGrid.GetCellDisplayRectangle(0, -1, false);
                Rectangle rect2 = rightsGrid.GetCellDisplayRectangle(1, -1, false);
                int x1 = rect1.X + 2 + 8;
                int x2 = rect2.X + 2 + 8;
                e.Graphics.DrawRectangle(pen, x1, hintPictureBox.Height / 2, x2 - x1, hintPictureBox.Height + 2);
                ArrowDrawer.DrawLine(e.Graphics, pen, x1, hintPictureBox.Height - 1, x1 - 2, hintPictureBox.Height - 4);
                ArrowDrawer.DrawLine(e.Graphics, pen, x1, hintPictureBox.Height - 1, x1 + 2, hintPictureBox.Height - 4);
            }
        };
        // 
        // confirmPanel
        // 
        confirmPanel.Controls.Add(acceptButton);
        confirmPanel.Controls.Add(cancelButton);
        confirmPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
        confirmPanel.Location = new System.Drawing.Point(0, 298);
        confirmPanel.Name = "pnlConfirm";
        confirmPanel.Size = new System.Drawing.Size(681, 29);
        confirmPanel.TabIndex = 7;
        // 
        // cellMenu
        // 
        cellMenu.Items.AddRange(new ToolStripItem[] { copyNameMenuItem });
        cellMenu.Name = "cmsCellAssist";
        cellMenu.Size = new System.Drawing.Size(128, 26);
        cellMenu.Opening += (object sender, CancelEventArgs e) =>
        {
            if (rightsGrid.CurrentCell != null && treeGrid.GetRow(rightsGrid.CurrentCell.RowIndex)?.Data is FilePair)
            {
                e.Cancel = false;
            }
            else
            {
                e.Cancel = true;
            }
        };
        // 
        // copyNameMenuItem
        // 
        copyNameMenuItem.Name = "mi_CopyName";
        copyNameMenuItem.Size = new System.Drawing.Size(127, 22);
        copyNameMenuItem.Tag = StringTable.Get(645);
        copyNameMenuItem.Text = StringTable.Get(645);
        copyNameMenuItem.Click += (object sender, EventArgs e) =>
        {
            if (rightsGrid.CurrentCell == null)
            {
                return;
            }
            var gridRow = treeGrid.GetRow(rightsGrid.CurrentCell.RowIndex);
            if (gridRow?.Data is FilePair pair)
            {
                string path = null;
                if (rightsGrid.CurrentCell.ColumnIndex == firstColumn.Index)
                {
                    path = PathHelper.ToDisplayPath(pair.First.FullName);
                }
                else if (rightsGrid.CurrentCell.ColumnIndex == secondColumn.Index)
                {
                    path = PathHelper.ToDisplayPath(pair.Second.FullName);
                }
                if (path != null)
                {
                    KeyFileReader.CopyToClipboard(path);
                }
            }
        };
        // 
        // strategiesButton
        // 
        strategiesButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        strategiesButton.ContextMenuStrip = adjustMenu;
        strategiesButton.Image = Images.Favorites_Remove_Image;
        strategiesButton.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
        strategiesButton.Location = new System.Drawing.Point(520, 64);
        strategiesButton.Name = "cmdStrategies";
        strategiesButton.Size = new System.Drawing.Size(147, 23);
        strategiesButton.TabIndex = 8;
        strategiesButton.Tag = StringTable.Get(646);
        strategiesButton.Text = StringTable.Get(647);
        strategiesButton.UseVisualStyleBackColor = true;
        strategiesButton.Click += (object sender, EventArgs e) =>
        {
            if (strategiesButton.Parent == null)
            {
                return;
            }
            Point location = strategiesButton.Parent.PointToScreen(new System.Drawing.Point(strategiesButton.Left, strategiesButton.Bottom)); // Левый нижний 1 к-та.
            adjustMenu.Show(location);
        };
        // 
        // RightsEditorForm
        // 
        AcceptButton = acceptButton;
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        CancelButton = cancelButton;
        ClientSize = new System.Drawing.Size(681, 349);
        Controls.Add(strategiesButton);
        Controls.Add(iconPictureBox);
        Controls.Add(descriptionLabel);
        Controls.Add(confirmPanel);
        Controls.Add(statusStrip);
        Controls.Add(rightsGrid);
        Controls.Add(hintPictureBox);
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
        MinimumSize = new System.Drawing.Size(400, 250);
        Name = StringTable.Get(648);
        StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        Tag = StringTable.Get(649);
        Text = StringTable.Get(650);
        Resize += (object sender, EventArgs e) =>
        {
            hintPictureBox.Invalidate();
        };
        ((System.ComponentModel.ISupportInitialize)(rightsGrid)).EndInit();
        adjustMenu.ResumeLayout(false);
        clickMenu.ResumeLayout(false);
        statusStrip.ResumeLayout(false);
        statusStrip.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(iconPictureBox)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(hintPictureBox)).EndInit();
        confirmPanel.ResumeLayout(false);
        cellMenu.ResumeLayout(false);
        ResumeLayout(false);
        PerformLayout();
    }
    #endregion

    /// <summary>
    /// Explicit interface members that forward to the public localization methods.
    /// </summary>
    void IFilterDialog.ExportTexts(StringTableLogger logger) { SaveLocalization(logger); }
    void IFilterDialog.ApplyTexts(Dictionary<string, string> strings) { ApplyLocalization(strings); }
}
