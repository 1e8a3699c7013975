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
    private readonly TreeGrid treeGrid;
    private static readonly RightsEntry<FileSystemRights, string>[] rightsLabels = new RightsEntry<FileSystemRights, string>[]
    {
        new RightsEntry<FileSystemRights, string>(FileSystemRights.FullControl,    StringTable.Get(651)),
        new RightsEntry<FileSystemRights, string>(FileSystemRights.Modify,         StringTable.Get(652)),
        new RightsEntry<FileSystemRights, string>(FileSystemRights.ReadAndExecute, StringTable.Get(653)),
        new RightsEntry<FileSystemRights, string>(FileSystemRights.Read,           StringTable.Get(654)),
        new RightsEntry<FileSystemRights, string>(FileSystemRights.Write,          StringTable.Get(655)),
        new RightsEntry<FileSystemRights, string>(SpecialRights, StringTable.Get(656)),
    };
    private const FileSystemRights SpecialRights = unchecked((FileSystemRights)0xFFE10000);
    private List<FilePair> filePairs;
    private DataGridViewComboBoxEditingControl comboEditingControl;
    private readonly Color pairBaseColor;
    private readonly Color entryBaseColor;
    private readonly Color[] entryColors;
    private readonly Font boldFont;
    private readonly AccessControlType[] accessTypes;
    private readonly string[] accessTypeNames;
    private readonly string[] stateNames;
    private readonly string[] stateHints;
    private readonly Image[] stateImages;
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
        stateImages = new Image[] { Images.Image103, Images.Image105, Images.Image104 };
        missingText = new string('-', 20);
        checkImage = Images.Image124;
        crossImage = Images.Image53;
        entryKeepImage = Images.Image85;
        rightKeepImage = Images.Image87;
        entryMissingImage = Images.Image84;
        entryReplaceImage = Images.Image08;
        rightReplaceImage = Images.Image12;
        entryMergeImage = Images.Image07;
        rightMergeImage = Images.Image10;
        InitializeComponent();
        SetupInterface();
        MainWindow.ApplyStyle(this);
        filePairs = filesPairs ?? new List<FilePair>();
        var colors = new Color[] { ColorShading.Lighten(pairBaseColor, 30), ColorShading.Lighten(pairBaseColor, 20) };
        entryColors = new Color[] { ColorShading.Lighten(entryBaseColor, 20), ColorShading.Lighten(entryBaseColor, 7) };
        boldFont = new Font(rightsGrid.Font, FontStyle.Bold);
        treeGrid = new TreeGrid(rightsGrid)
        {
            PlusImage = imageList.Images["+"],
            MinusImage = imageList.Images["-"],
        };
        treeGrid.LevelCells[0].Image = imageList.Images["*"];
        treeGrid.LevelCells[1].Image = Images.Image38;
        treeGrid.LevelCells[2].Image = Images.Image53;
        if (filesPairs != null)
        {
            int n = 0;
            foreach (var fp in filesPairs)
            {
                var pr = new TreeRow()
                {
                    Data = fp,
                };
                treeGrid.Rows.Add(pr);
                pr[3].Text = stateNames[0];
                pr[3].Tag = stateNames;
                pr[2].Image = stateImages[0];
                // First path cell
                pr[0].Text = PathHelper.ToDisplayPath(fp.First.FullName);
                pr[0].Image = MainWindow.Instance?.GetIcon(fp.First.FileName);
                // Second path cell
                pr[1].Text = PathHelper.ToDisplayPath(fp.Second.FullName);
                pr[1].Image = pr[0].Image;
                pr.BackColor = colors[n & 1];
                FillEntries(pr);
                n++;
            }
            congruenceColumn.DisplayIndex = 1;
            adjustColumn.DataSource = stateNames;
            if (!KeyFileReader.HasPrivileges())
            {
                adjustColumn.DataSource = new string[] { Messages.StateKeep, Messages.StateReplace };
            }
            treeGrid.Rebuild();
            return;
        }
        acceptButton.Enabled = false;
    }
    #endregion
    #region Настройка визуального интерфейса
    private void SetupInterface()
    {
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
        clickMenu.Items.Clear();
        adjustMenu.Items.Clear();
        for (int i = 0; i < stateNames.Length; i++)
        {
            string title = string.Format(System.Globalization.CultureInfo.CurrentCulture, Messages.ApplyToAllFormat, stateNames[i]);
            adjustMenu.Items.Add(new ToolStripMenuItem(title, stateImages[i], OnApplyToAll, stateNames[i]));
            clickMenu.Items.Add(new ToolStripMenuItem(stateNames[i], stateImages[i], OnApply, stateNames[i]));
            adjustMenu.Items[i].ToolTipText = clickMenu.Items[i].ToolTipText = stateHints[i];
            if (i != 2 || KeyFileReader.HasPrivileges())
            {
                continue;
            }
            adjustMenu.Items[i].Enabled       = false;
            clickMenu.Items[i].Enabled        = false;
            string text                       = ' ' + Messages.RequiresPrivileges;
            adjustMenu.Items[i].Text         += text;
            clickMenu.Items[i].Text          += text;
            adjustMenu.Items[i].ToolTipText  += Environment.NewLine + Messages.RequiresPrivileges;
            clickMenu.Items[i].ToolTipText   += Environment.NewLine + Messages.RequiresPrivileges;
        }
        iconPictureBox.Image = SystemIcons.Information.ToBitmap();
        int cellHeight;
        using (var g = CreateGraphics())
        {
            cellHeight = (int)Math.Ceiling(g.MeasureString(StringTable.Get(623), rightsGrid.DefaultCellStyle.Font ?? Font).Height);
        }
        rightsGrid.ColumnHeadersHeight = Math.Max(cellHeight + 6, 22);
        rightsGrid.RowTemplate.Height = Math.Max(cellHeight + 4, 18);
    }
    private IEnumerable<Control> LocalizableControls()
    {
        return new Control[] { this, descriptionLabel, strategiesButton, acceptButton, cancelButton };
    }
    public void ApplyLocalization(Dictionary<string, string> strings)
    {
        for (int i = 0; i < rightsGrid.ColumnCount; i++)
        {
            string localizationKey = rightsGrid.Columns[i].Tag as string;
            FluentString tr = LanguageManager.LookupString(strings, localizationKey, null, null);
            if (FieldValueHelper.HasValue(tr))
            {
                rightsGrid.Columns[i].HeaderText = FluentString.ToPlainString(tr);
            }
        }
        foreach (Control control in LocalizableControls())
        {
            FluentString tr = LanguageManager.LookupString(strings, control.Tag as string, null, null);
            if (FieldValueHelper.HasValue(tr))
            {
                control.Text = FluentString.ToPlainString(tr);
            }
            // Tooltip
            tr = LanguageManager.LookupString(strings, StringUtil.EmptyIfNull(control.Tag as string), StringTable.Get(513), string.Empty);
            if (FieldValueHelper.HasValue(tr))
            {
                toolTip.SetToolTip(control, FluentString.ToPlainString(tr));
            }
        }
    }
    public void SaveLocalization(StringTableLogger logger)
    {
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
    private void FillEntries(TreeRow pairRow)
    {
        FilePair fp = pairRow.Data as FilePair;
        if (fp == null)
        {
            return;
        }
        try
        {
            IList<AccessEntry> pe1 = AccessEntryBuilder.Read(fp.First, false);
            IList<AccessEntry> pe2 = AccessEntryBuilder.Read(fp.Second, false);
            int n = 0;
            foreach (var p1 in pe1)
            {
                if (p1 == null)
                {
                    n++;
                    continue;
                }
                var new1 = pairRow.Add(new TreeRow());
                new1.BackColor = entryColors[n & 1];
                new1[0].Text = StringUtil.EmptyIfNull(p1.Identity);
                new1[0].Image = imageList.Images[StringTable.Get(624)];
                AccessEntry p2 = AccessEntryBuilder.Find(pe2, p1);
                if (p2 != null)
                {
                    new1[1].Text = new1[0].Text;
                    new1[1].Image = new1[0].Image;
                    if (p1.AllowRights != p2.AllowRights || p1.DenyRights != p2.DenyRights)
                    {
                        if (fp.State == AccessState.Keep)
                        {
                            new1[2].Tag = StringTable.Get(625);
                            new1[2].Image = entryKeepImage;
                        }
                        else
                        {
                            new1[2].Tag = StringTable.Get(626);
                            new1[2].Image = entryReplaceImage;
                        }
                        if (((p1.AllowRights & p2.AllowRights) != p2.AllowRights || (p1.DenyRights & p2.DenyRights) != p2.DenyRights) && fp.State == AccessState.Merge)
                        {
                            new1[2].Tag = StringTable.Get(627);
                            new1[2].Image = entryMergeImage;
                        }
                    }
                }
                else
                {
                    new1[1].Text = missingText;
                    if (fp.State == AccessState.Keep)
                    {
                        new1[2].Tag = StringTable.Get(625);
                        new1[2].Image = entryMissingImage;
                    }
                    else
                    {
                        new1[2].Tag = StringTable.Get(626);
                        new1[2].Image = entryReplaceImage;
                    }
                }
                for (int i = 0; i < accessTypes.Length; i++)
                {
                    if (!p1.Has(accessTypes[i]) && (p2 == null || !p2.Has(accessTypes[i])))
                    {
                        continue;
                    }
                    string cellValue = accessTypeNames[i];
                    var row = new1.Add(new TreeRow());
                    row[0].Text = cellValue;
                    row[1].Text = cellValue;
                    row.BackColor = new1.BackColor;
                    row.Font = boldFont;
                    foreach (var boolRight in rightsLabels)
                    {
                        bool check1 = false;
                        bool check2 = false;
                        if (boolRight.Key == SpecialRights)
                        {
                            FileSystemRights flag = boolRight.Key;
                            check1 = RightsChecker.HasAny(p1.GetRights(accessTypes[i]), flag);
                            check2 = p2 != null && RightsChecker.HasAny(p2.GetRights(accessTypes[i]), flag);
                            if (!check1 && !check2)
                            {
                                continue;
                            }
                        }
                        TreeRow prow = new1.Add(new TreeRow());
                        prow[0].Text = boolRight.Value;
                        bool flag1 = false;
                        if ((p1.GetRights(accessTypes[i]).HasFlag(boolRight.Key) || check1) != false)
                        {
                            prow[0].Image = checkImage;
                            flag1 = true;
                        }
                        else
                        {
                            prow[0].Image = crossImage;
                        }
                        if (p2 != null)
                        {
                            bool flag2 = false;
                            prow[1].Text = prow[0].Text;
                            if ((p2.GetRights(accessTypes[i]).HasFlag(boolRight.Key) || check2) != false)
                            {
                                prow[1].Image = checkImage;
                                flag2 = true;
                            }
                            else
                            {
                                prow[1].Image = crossImage;
                            }
                            if ((flag2 && !flag1) || (check1 && check2 && (p1.GetRights(accessTypes[i]) & SpecialRights) != (p2.GetRights(accessTypes[i]) & SpecialRights)))
                            {
                                if (fp.State == AccessState.Merge)
                                {
                                    prow[2].Tag = StringTable.Get(627);
                                    prow[2].Image = rightMergeImage;
                                }
                                else if (fp.State == AccessState.Keep)
                                {
                                    prow[2].Tag = StringTable.Get(625);
                                    prow[2].Image = rightKeepImage;
                                }
                                else if (fp.State == AccessState.Replace)
                                {
                                    prow[2].Tag = StringTable.Get(626);
                                    prow[2].Image = rightReplaceImage;
                                }
                            }
                            else if (flag2 != flag1)
                            {
                                if (fp.State == AccessState.Keep)
                                {
                                    prow[2].Tag = StringTable.Get(625);
                                    prow[2].Image = rightKeepImage;
                                }
                                else
                                {
                                    prow[2].Tag = StringTable.Get(626);
                                    prow[2].Image = rightReplaceImage;
                                }
                            }
                        }
                        else
                        {
                            prow[1].Text = StringTable.Get(628);
                            if (fp.State == AccessState.Keep)
                            {
                                prow[2].Tag = null;
                                prow[2].Image = null;
                            }
                            else
                            {
                                prow[2].Tag = StringTable.Get(626);
                                prow[2].Image = rightReplaceImage;
                            }
                        }
                    }
                }
                n++;
            }
            foreach (var p2 in pe2)
            {
                if (AccessEntryBuilder.Find(pe1, p2) != null)
                {
                    continue;
                }
                var new2 = pairRow.Add(new TreeRow());
                new2.BackColor = entryColors[n & 1];
                new2[1].Text = StringUtil.EmptyIfNull(p2.Identity);
                new2[1].Image = imageList.Images[StringTable.Get(624)];
                new2[0].Text = missingText;
                if (fp.State == AccessState.Merge)
                {
                    new2[2].Tag = StringTable.Get(627);
                    new2[2].Image = entryMergeImage;
                }
                else if (fp.State == AccessState.Keep)
                {
                    new2[2].Tag = StringTable.Get(625);
                    new2[2].Image = entryKeepImage;
                }
                else if (fp.State == AccessState.Replace)
                {
                    new2[2].Tag = StringTable.Get(626);
                    new2[2].Image = entryReplaceImage;
                }
                for (int i = 0; i < accessTypes.Length; i++)
                {
                    if (!p2.Has(accessTypes[i]))
                    {
                        continue;
                    }
                    string cellValue = accessTypeNames[i];
                    var row = new2.Add(new TreeRow());
                    row[1].Text = cellValue;
                    row[0].Text = cellValue;
                    row.BackColor = new2.BackColor;
                    row.Font = boldFont;
                    foreach (var boolRight in rightsLabels)
                    {
                        bool check2 = false;
                        if (boolRight.Key == SpecialRights)
                        {
                            check2 = RightsChecker.HasAny(p2.GetRights(accessTypes[i]), boolRight.Key);
                            if (!check2)
                            {
                                continue;
                            }
                        }
                        TreeRow prow = new2.Add(new TreeRow());
                        prow[1].Text = boolRight.Value;
                        prow[0].Text = StringTable.Get(628);
                        if ((p2.GetRights(accessTypes[i]).HasFlag(boolRight.Key) || check2) != false)
                        {
                            prow[1].Image = checkImage;
                        }
                        else
                        {
                            prow[1].Image = crossImage;
                        }
                        if (fp.State == AccessState.Merge)
                        {
                            prow[2].Tag = StringTable.Get(627);
                            prow[2].Image = rightMergeImage;
                        }
                        else if (fp.State == AccessState.Keep)
                        {
                            prow[2].Tag = null;
                            prow[2].Image = null;
                        }
                        else if (fp.State == AccessState.Replace)
                        {
                            prow[2].Tag = StringTable.Get(626);
                            prow[2].Image = rightReplaceImage;
                        }
                    }
                }
                n++;
            }
        }
        catch (Exception ex)
        {
            ErrorReporter.Log(ex, StringTable.Get(629));
        }
    }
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
        if (e.ColumnIndex != adjustColumn.Index || e.RowIndex < 0)
        {
            return;
        }
        TreeRow gridRow = treeGrid.GetRow(e.RowIndex);
        if (gridRow == null)
        {
            return;
        }
        string adjusting = rightsGrid[e.ColumnIndex, e.RowIndex].Value as string;
        if (gridRow[e.ColumnIndex].Text == adjusting)
        {
            return;
        }
        gridRow[e.ColumnIndex].Text = adjusting;
        if (!(gridRow.Data is FilePair pr))
        {
            return;
        }
        int index = VersionFormatter.IndexOf<string>(stateNames, adjusting);
        if (index >= 0)
        {
            pr.State = (AccessState)index;
            gridRow[2].Image = stateImages[index];
            if (rightsGrid[e.ColumnIndex, e.RowIndex] is DataGridViewComboBoxCell cell)
            {
                cell.ToolTipText = stateHints[index];
            }
        }
        RefreshEntries(gridRow, true);
    }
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
        string adjusting = rightsGrid.CurrentCell.EditedFormattedValue as string;
        if (gridRow[rightsGrid.CurrentCell.ColumnIndex].Text == adjusting)
        {
            return;
        }
        gridRow[rightsGrid.CurrentCell.ColumnIndex].Text = adjusting;
        if (!(gridRow.Data is FilePair pr))
        {
            return;
        }
        int index = VersionFormatter.IndexOf<string>(stateNames, adjusting);
        if (index >= 0)
        {
            pr.State = (AccessState)index;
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
        var adjust = (AccessState)index;
        for (int i = 0; i < rightsGrid.RowCount; i++)
        {
            TreeRow gridRow = treeGrid.GetRow(i);
            FilePair pr = gridRow?.Data as FilePair;
            if (pr != null && pr.State != adjust)
            {
                pr.State = adjust;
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
        if (selectedRows.Count != 1)
        {
            return;
        }
        var adjust = (AccessState)index;
        var adjusting = treeGrid.GetRow(selectedRows[0].Index);
        var fp = adjusting?.Data as FilePair;
        if (fp == null || fp.State == adjust)
        {
            return;
        }
        fp.State = adjust;
        adjusting[3].Text = item.Name;
        adjusting[2].Image = stateImages[index];
        RefreshEntries(adjusting, true);
    }
    private void OnClickMenuOpening(object sender, CancelEventArgs e)
    {
        e.Cancel = true;
        var selectedRows = rightsGrid.SelectedRows;
        if (selectedRows.Count != 1)
        {
            return;
        }
        var grow = treeGrid.GetRow(selectedRows[0].Index);
        if (grow != null)
        {
            var fp = grow.Data as FilePair;
            if (fp != null)
            {
                e.Cancel = false;
                int index = (int)fp.State;
                for (int i = 0; i < clickMenu.Items.Count; i++)
                {
                    ((ToolStripMenuItem)clickMenu.Items[i]).Checked = i == index;
                }
                return;
            }
            else if (grow[2].Tag != null)
            {
                var loc = PointToClient(Cursor.Position);
                toolTip.Show(Messages.StateNotApplicable, this, loc, 3000);
                return;
            }
        }
    }
    #endregion
    #region Код конструктора визуального интерфейса
    /// <inheritdoc cref="Dispose(bool)"/>
    protected override void Dispose(bool disposing)
    {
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
            string text = string.Empty;
            if (e.ColumnIndex == adjustColumn.Index && e.RowIndex >= 0)
            {
                if (rightsGrid[e.ColumnIndex, e.RowIndex].EditedFormattedValue is string stateName && StringUtil.HasText(stateName))
                {
                    int index = VersionFormatter.IndexOf<string>(stateNames, stateName);
                    if (index >= 0 && index < stateHints.Length)
                    {
                        text = stateHints[index];
                    }
                }
            }
            hintLabel.Text = text;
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
            var grow = treeGrid.GetRow(rightsGrid.CurrentCell.RowIndex);
            if (grow?.Data is FilePair prb)
            {
                string copy = null;
                if (rightsGrid.CurrentCell.ColumnIndex == firstColumn.Index)
                {
                    copy = PathHelper.ToDisplayPath(prb.First.FullName);
                }
                else if (rightsGrid.CurrentCell.ColumnIndex == secondColumn.Index)
                {
                    copy = PathHelper.ToDisplayPath(prb.Second.FullName);
                }
                if (copy != null)
                {
                    KeyFileReader.CopyToClipboard(copy);
                }
            }
        };
        // 
        // strategiesButton
        // 
        strategiesButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        strategiesButton.ContextMenuStrip = adjustMenu;
        strategiesButton.Image = Images.Image16;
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
            Point loc = strategiesButton.Parent.PointToScreen(new System.Drawing.Point(strategiesButton.Left, strategiesButton.Bottom)); // Левый нижний 1 к-та.
            adjustMenu.Show(loc);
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

    void IFilterDialog.ExportTexts(StringTableLogger logger) { SaveLocalization(logger); }
    void IFilterDialog.ApplyTexts(Dictionary<string, string> strings) { ApplyLocalization(strings); }
}
