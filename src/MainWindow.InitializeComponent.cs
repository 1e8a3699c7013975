/*
 * Builds the main window's grid, menus, filter bar, status bar and timers, then wires their event
 * handlers.
 */
using System;
using System.IO;
using System.Linq;
using System.IO.Compression;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Globalization;
using System.Diagnostics;
using System.Text;
using Microsoft.Win32;
using System.Drawing;
using System.Threading;
using System.ComponentModel;
using System.Text.Json;
using System.Security;

/// <summary>
/// Главная форма
/// </summary>
internal sealed partial class MainWindow : Form, IFilterDialog, RuleSource, ViewCallback
{
    /// <summary>
    /// Layout stays suspended until the end, so the property changes in between cause no
    /// intermediate layout passes.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
        System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
        System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
        System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
        System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
        System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
        System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
        System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainWindow));
        this.resultsGrid = new System.Windows.Forms.DataGridView();
        this.markColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.nameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.extensionColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.folderColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.kindColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.sizeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.itemCountColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.linkCountColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.dateColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.commentColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.groupCountColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.infoColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.gridContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
        this.openMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.openFolderMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.renameMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.renameGroupMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.contextCheckMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.contextUncheckMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.contextInvertMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.contextSeparator1 = new System.Windows.Forms.ToolStripSeparator();
        this.excludeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.excludeFolderMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.contextSeparator2 = new System.Windows.Forms.ToolStripSeparator();
        this.removeUncheckedMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.contextSeparator3 = new System.Windows.Forms.ToolStripSeparator();
        this.copyFilesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.copyFilesAltMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.moveLinkedMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.moveFlaggedMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.contextSeparator4 = new System.Windows.Forms.ToolStripSeparator();
        this.deleteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.deleteAltMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.renameMatchMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.mergeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.extrasMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.extrasSubMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.contextSeparator5 = new System.Windows.Forms.ToolStripSeparator();
        this.clipboardMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.copyNamesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.copyPathsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.copyDetailsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.copyTableMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.contextSeparator6 = new System.Windows.Forms.ToolStripSeparator();
        this.checkAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.checkFolderTreeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.checkFolderMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.checkFlaggedMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.checkByFilterMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.uncheckAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.checkFirstMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.checkLastMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.uncheckFlaggedMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.checkByLocationMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.uncheckFolderTreeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.uncheckFolderMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.invertCheckMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.checkSameMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.contextSeparator7 = new System.Windows.Forms.ToolStripSeparator();
        this.openLocationMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.statusTimer = new System.Windows.Forms.Timer(this.components);
        this.statusStrip = new System.Windows.Forms.StatusStrip();
        this.groupsCaptionLabel = new System.Windows.Forms.ToolStripStatusLabel();
        this.groupsLabel = new System.Windows.Forms.ToolStripStatusLabel();
        this.filesLabel = new System.Windows.Forms.ToolStripStatusLabel();
        this.sizeCaptionLabel = new System.Windows.Forms.ToolStripStatusLabel();
        this.sizeLabel = new System.Windows.Forms.ToolStripStatusLabel();
        this.selectedLabel = new System.Windows.Forms.ToolStripStatusLabel();
        this.checkedCaptionLabel = new System.Windows.Forms.ToolStripStatusLabel();
        this.checkedLabel = new System.Windows.Forms.ToolStripStatusLabel();
        this.progressBar = new System.Windows.Forms.ToolStripProgressBar();
        this.hintLabel = new System.Windows.Forms.ToolStripStatusLabel();
        this.elapsedCaptionLabel = new System.Windows.Forms.ToolStripStatusLabel();
        this.elapsedLabel = new System.Windows.Forms.ToolStripStatusLabel();
        this.remainingLabel = new System.Windows.Forms.ToolStripStatusLabel();
        this.memoryLabel = new System.Windows.Forms.ToolStripStatusLabel();
        this.refreshTimer = new System.Windows.Forms.Timer(this.components);
        this.completeGroupsCheckBox = new System.Windows.Forms.CheckBox();
        this.logTextBox = new System.Windows.Forms.TextBox();
        this.mainSplit = new System.Windows.Forms.SplitContainer();
        this.gridContainer = new System.Windows.Forms.ToolStripContainer();
        this.emptyLabel = new System.Windows.Forms.Label();
        this.gridPanel = new System.Windows.Forms.Panel();
        this.filterBar = new System.Windows.Forms.Panel();
        this.filterContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
        this.clearFiltersMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.filterIcon = new System.Windows.Forms.PictureBox();
        this.filterEditorPanel = new System.Windows.Forms.Panel();
        this.filterLayout = new System.Windows.Forms.TableLayoutPanel();
        this.filterLabel = new System.Windows.Forms.Label();
        this.filterOperatorComboBox = new System.Windows.Forms.ComboBox();
        this.filterTextBox = new System.Windows.Forms.TextBox();
        this.sizeFilterPanel = new System.Windows.Forms.Panel();
        this.sizeFilterLayout = new System.Windows.Forms.TableLayoutPanel();
        this.sizeFilterValue = new System.Windows.Forms.NumericUpDown();
        this.sizeUnitComboBox = new System.Windows.Forms.ComboBox();
        this.dateFilterPicker = new System.Windows.Forms.DateTimePicker();
        this.attributeFilterComboBox = new System.Windows.Forms.ComboBox();
        this.applyFilterButton = new System.Windows.Forms.Button();
        this.clearFilterButton = new System.Windows.Forms.Button();
        this.sideToolStrip = new System.Windows.Forms.ToolStrip();
        this.anchorRuleButton = new System.Windows.Forms.ToolStripButton();
        this.closeLogButton = new System.Windows.Forms.Button();
        this.hideFlaggedCheckBox = new System.Windows.Forms.CheckBox();
        this.saveResultsDialog = new System.Windows.Forms.SaveFileDialog();
        this.openResultsDialog = new System.Windows.Forms.OpenFileDialog();
        this.newSearchButton = new System.Windows.Forms.ToolStripButton();
        this.toolbarSeparator1 = new System.Windows.Forms.ToolStripSeparator();
        this.findButton = new System.Windows.Forms.ToolStripButton();
        this.toolbarSeparator2 = new System.Windows.Forms.ToolStripSeparator();
        this.updateButton = new System.Windows.Forms.ToolStripButton();
        this.mainToolStrip = new System.Windows.Forms.ToolStrip();
        this.toolbarSeparator0 = new System.Windows.Forms.ToolStripSeparator();
        this.showCheckedButton = new System.Windows.Forms.ToolStripButton();
        this.toolbarSeparator3 = new System.Windows.Forms.ToolStripSeparator();
        this.actionLabel = new System.Windows.Forms.ToolStripLabel();
        this.actionDropDown = new System.Windows.Forms.ToolStripDropDownButton();
        this.actionMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.actionDangerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.toolbarSeparator4 = new System.Windows.Forms.ToolStripSeparator();
        this.logButton = new System.Windows.Forms.ToolStripButton();
        this.toolbarSeparator5 = new System.Windows.Forms.ToolStripSeparator();
        this.toolWindowButton = new System.Windows.Forms.ToolStripButton();
        this.toolTip = new System.Windows.Forms.ToolTip(this.components);
        this.mainMenu = new System.Windows.Forms.MenuStrip();
        this.fileMenu = new System.Windows.Forms.ToolStripMenuItem();
        this.saveResultsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.openResultsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.exportMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.importMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.printMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.fileSeparator1 = new System.Windows.Forms.ToolStripSeparator();
        this.recentFilesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.fileSeparator2 = new System.Windows.Forms.ToolStripSeparator();
        this.exitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.menuSeparator1 = new System.Windows.Forms.ToolStripSeparator();
        this.checkMenu = new System.Windows.Forms.ToolStripMenuItem();
        this.checkMenuAllItem = new System.Windows.Forms.ToolStripMenuItem();
        this.checkMenuFirstItem = new System.Windows.Forms.ToolStripMenuItem();
        this.checkMenuLastItem = new System.Windows.Forms.ToolStripMenuItem();
        this.checkMenuFolderItem = new System.Windows.Forms.ToolStripMenuItem();
        this.checkMenuFolderTreeItem = new System.Windows.Forms.ToolStripMenuItem();
        this.checkMenuFlaggedItem = new System.Windows.Forms.ToolStripMenuItem();
        this.checkMenuLocationItem = new System.Windows.Forms.ToolStripMenuItem();
        this.checkMenuFilterItem = new System.Windows.Forms.ToolStripMenuItem();
        this.checkMenuInvertItem = new System.Windows.Forms.ToolStripMenuItem();
        this.checkMenuRuleOneItem = new System.Windows.Forms.ToolStripMenuItem();
        this.checkMenuRuleTwoItem = new System.Windows.Forms.ToolStripMenuItem();
        this.checkMenuMatchRulesItem = new System.Windows.Forms.ToolStripMenuItem();
        this.checkMenuMatchingItem = new System.Windows.Forms.ToolStripMenuItem();
        this.checkMenuMatchingAltItem = new System.Windows.Forms.ToolStripMenuItem();
        this.checkMenuWholeGroupsItem = new System.Windows.Forms.ToolStripMenuItem();
        this.uncheckMenu = new System.Windows.Forms.ToolStripMenuItem();
        this.uncheckMenuAllItem = new System.Windows.Forms.ToolStripMenuItem();
        this.uncheckMenuFirstItem = new System.Windows.Forms.ToolStripMenuItem();
        this.uncheckMenuLastItem = new System.Windows.Forms.ToolStripMenuItem();
        this.uncheckMenuFolderItem = new System.Windows.Forms.ToolStripMenuItem();
        this.uncheckMenuFolderTreeItem = new System.Windows.Forms.ToolStripMenuItem();
        this.uncheckMenuFlaggedItem = new System.Windows.Forms.ToolStripMenuItem();
        this.uncheckMenuLocationItem = new System.Windows.Forms.ToolStripMenuItem();
        this.uncheckMenuTopRankItem = new System.Windows.Forms.ToolStripMenuItem();
        this.uncheckMenuSameItem = new System.Windows.Forms.ToolStripMenuItem();
        this.uncheckMenuMatchRulesItem = new System.Windows.Forms.ToolStripMenuItem();
        this.uncheckMenuUnprotectedItem = new System.Windows.Forms.ToolStripMenuItem();
        this.uncheckMenuRuleOneItem = new System.Windows.Forms.ToolStripMenuItem();
        this.uncheckMenuRuleTwoItem = new System.Windows.Forms.ToolStripMenuItem();
        this.uncheckMenuMatchingItem = new System.Windows.Forms.ToolStripMenuItem();
        this.uncheckMenuMatchingAltItem = new System.Windows.Forms.ToolStripMenuItem();
        this.uncheckMenuWholeGroupsItem = new System.Windows.Forms.ToolStripMenuItem();
        this.groupMenu = new System.Windows.Forms.ToolStripMenuItem();
        this.groupFirstItem = new System.Windows.Forms.ToolStripMenuItem();
        this.groupLastItem = new System.Windows.Forms.ToolStripMenuItem();
        this.groupByKindItem = new System.Windows.Forms.ToolStripMenuItem();
        this.groupTopRankItem = new System.Windows.Forms.ToolStripMenuItem();
        this.groupShortestPathItem = new System.Windows.Forms.ToolStripMenuItem();
        this.groupFlaggedItem = new System.Windows.Forms.ToolStripMenuItem();
        this.groupProtectedItem = new System.Windows.Forms.ToolStripMenuItem();
        this.groupNewestItem = new System.Windows.Forms.ToolStripMenuItem();
        this.groupOldestItem = new System.Windows.Forms.ToolStripMenuItem();
        this.groupMatchingItem = new System.Windows.Forms.ToolStripMenuItem();
        this.viewDropDown = new System.Windows.Forms.ToolStripDropDownButton();
        this.menuSeparator2 = new System.Windows.Forms.ToolStripSeparator();
        this.settingsMenu = new System.Windows.Forms.ToolStripMenuItem();
        this.languageMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.defaultLanguageMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.encodingSeparator = new System.Windows.Forms.ToolStripSeparator();
        this.fontSizeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.fontSmallMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.fontMediumMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.fontLargeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.showSizesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.portableMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.keyBindingsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.settingsExtrasMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.menuSeparator3 = new System.Windows.Forms.ToolStripSeparator();
        this.helpMenu = new System.Windows.Forms.ToolStripMenuItem();
        this.helpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.startAppMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.supportMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.bugReportMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.backgroundLoadMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.helpSeparator = new System.Windows.Forms.ToolStripSeparator();
        this.aboutMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.debugMenu = new System.Windows.Forms.ToolStripMenuItem();
        this.debugMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
        this.debugMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
        this.bottomPanel = new System.Windows.Forms.Panel();
        this.debugLabel = new System.Windows.Forms.Label();
        this.timingLabel = new System.Windows.Forms.Label();
        this.optionsPanel = new System.Windows.Forms.Panel();
        this.groupModeLayout = new System.Windows.Forms.TableLayoutPanel();
        this.groupModeComboBox = new System.Windows.Forms.ComboBox();
        this.groupModeLabel = new System.Windows.Forms.Label();
        this.copyTextContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
        this.copyTextMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.spareTimer = new System.Windows.Forms.Timer(this.components);
        this.folderContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
        this.copyWithFoldersMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.moveFlaggedFilesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.clearLogContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
        this.clearLogMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.toolbarContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
        this.toolbarNewSearchItem = new System.Windows.Forms.ToolStripMenuItem();
        this.toolbarShowCheckedItem = new System.Windows.Forms.ToolStripMenuItem();
        this.toolbarFindItem = new System.Windows.Forms.ToolStripMenuItem();
        this.toolbarLogItem = new System.Windows.Forms.ToolStripMenuItem();
        this.etaTimer = new System.Windows.Forms.Timer(this.components);
        this.emptyContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
        ((System.ComponentModel.ISupportInitialize) (this.resultsGrid)).BeginInit();
        this.gridContextMenu.SuspendLayout();
        this.statusStrip.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize) (this.mainSplit)).BeginInit();
        this.mainSplit.Panel1.SuspendLayout();
        this.mainSplit.Panel2.SuspendLayout();
        this.mainSplit.SuspendLayout();
        this.gridContainer.ContentPanel.SuspendLayout();
        this.gridContainer.LeftToolStripPanel.SuspendLayout();
        this.gridContainer.SuspendLayout();
        this.gridPanel.SuspendLayout();
        this.filterBar.SuspendLayout();
        this.filterContextMenu.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize) (this.filterIcon)).BeginInit();
        this.filterEditorPanel.SuspendLayout();
        this.filterLayout.SuspendLayout();
        this.sizeFilterPanel.SuspendLayout();
        this.sizeFilterLayout.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize) (this.sizeFilterValue)).BeginInit();
        this.sideToolStrip.SuspendLayout();
        this.mainToolStrip.SuspendLayout();
        this.mainMenu.SuspendLayout();
        this.bottomPanel.SuspendLayout();
        this.optionsPanel.SuspendLayout();
        this.groupModeLayout.SuspendLayout();
        this.copyTextContextMenu.SuspendLayout();
        this.folderContextMenu.SuspendLayout();
        this.clearLogContextMenu.SuspendLayout();
        this.toolbarContextMenu.SuspendLayout();
        this.SuspendLayout();
        // 
        // resultsGrid
        // 
        this.resultsGrid.AllowDrop = true;
        this.resultsGrid.AllowUserToAddRows = false;
        this.resultsGrid.AllowUserToDeleteRows = false;
        this.resultsGrid.AllowUserToOrderColumns = true;
        this.resultsGrid.AllowUserToResizeRows = false;
        this.resultsGrid.BackgroundColor = System.Drawing.Color.Gainsboro;
        this.resultsGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
        this.resultsGrid.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
        this.resultsGrid.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
        this.resultsGrid.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
        dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
        dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
        dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
        dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
        dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
        dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
        this.resultsGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle3;
        this.resultsGrid.ColumnHeadersHeight = 22;
        this.resultsGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
        this.resultsGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
        this.markColumn,
        this.nameColumn,
        this.extensionColumn,
        this.folderColumn,
        this.kindColumn,
        this.sizeColumn,
        this.itemCountColumn,
        this.linkCountColumn,
        this.dateColumn,
        this.commentColumn,
        this.groupCountColumn,
        this.infoColumn});
        dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
        dataGridViewCellStyle4.BackColor = System.Drawing.Color.White;
        dataGridViewCellStyle4.Font = new System.Drawing.Font(StringTable.Get(544), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
        dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.ControlText;
        dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
        dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
        dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
        this.resultsGrid.DefaultCellStyle = dataGridViewCellStyle4;
        this.resultsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
        this.resultsGrid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnF2;
        this.resultsGrid.Location = new System.Drawing.Point(2, 2);
        this.resultsGrid.Name = "";
        dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
        dataGridViewCellStyle5.BackColor = System.Drawing.SystemColors.Control;
        dataGridViewCellStyle5.ForeColor = System.Drawing.SystemColors.WindowText;
        dataGridViewCellStyle5.SelectionBackColor = System.Drawing.SystemColors.Highlight;
        dataGridViewCellStyle5.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
        dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
        this.resultsGrid.RowHeadersDefaultCellStyle = dataGridViewCellStyle5;
        this.resultsGrid.RowHeadersVisible = false;
        this.resultsGrid.RowHeadersWidth = 51;
        this.resultsGrid.RowTemplate.Height = 18;
        this.resultsGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
        this.resultsGrid.Size = new System.Drawing.Size(807, 346);
        this.resultsGrid.StandardTab = true;
        this.resultsGrid.TabIndex = 5;
        this.resultsGrid.VirtualMode = true;
        this.resultsGrid.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler((System.Object sender, System.Windows.Forms.DataGridViewCellCancelEventArgs e) =>
            {
                if ((!this.allowEdit) || (IsGroupRow(e.RowIndex)))
                {
                    e.Cancel = true; return;
                }
                this.cellValueChanged = false; this.isEditingCell = true;
            });
        this.resultsGrid.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler((System.Object sender, System.Windows.Forms.DataGridViewCellEventArgs e) =>
            {
                this.isEditingCell = false;
                if (!this.cellValueChanged || this.resultsGrid.VirtualMode) return;
                int rowIndex = e.RowIndex;
                if (e.ColumnIndex == this.nameColumn.Index)
                {
                    string newName = this.resultsGrid[e.ColumnIndex, rowIndex].Value as string;
                    this.ApplyCellEdit(rowIndex, newName + string.Empty);
                    this.resultsGrid.InvalidateColumn(e.ColumnIndex);
                    this.resultsGrid[e.ColumnIndex, rowIndex].Value = null;
                    this.resultsGrid.Rows[rowIndex].Selected = true;
                }
                else
                    this.resultsGrid[e.ColumnIndex, rowIndex].Value = null;
            });
        this.resultsGrid.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler((System.Object sender, System.Windows.Forms.DataGridViewCellFormattingEventArgs e) =>
            {
                if(this.filterRowVisible && e.RowIndex == 0)
                {
                    CellItem nameFilter = this.GetFilterItem(this.nameColumn.Index);
                    if(nameFilter != null && nameFilter.Operator != FilterOperator.None && nameFilter.Value != null )
                    {
                        object value = nameFilter.Value;
                        if(StringUtil.HasText(value.ToString()))
                            e.Value = nameFilter.Operator.ToString() + " " + value;
                    }
                }
                if (e.ColumnIndex == this.markColumn.Index)
                {
                    e.Value = null; return;
                }
                ResultEntry entry = this.GetEntryAt(e.RowIndex);
                if (entry != null)
                {
                    if (e.ColumnIndex == this.nameColumn.Index)
                    { e.Value = entry.Name; return; }
                    if (e.ColumnIndex == this.extensionColumn.Index)
                    { e.Value = entry.Extension; return; }
                    if (e.ColumnIndex == this.folderColumn.Index)
                    { e.Value = entry.Folder.ToString(); return; }
                    if (e.ColumnIndex == this.sizeColumn.Index)
                    { e.Value = this.FormatSize(entry.Size, entry.IsSizeEstimated); return; }
                    if (e.ColumnIndex == this.itemCountColumn.Index)
                    { e.Value = entry.IsDirectory ? null : entry.ItemCount >= 0 ? this.FormatNumber(entry.ItemCount) : "-"; return; }
                    if (e.ColumnIndex == this.linkCountColumn.Index)
                    { e.Value = !entry.IsDirectory ? entry.LinkCount is var linkCount && linkCount >= 0 ? this.FormatNumber(linkCount) : "?" : null; return; }
                    if (e.ColumnIndex == this.dateColumn.Index)
                    { e.Value = !DateUtil.IsEmpty(entry.Modified) ? this.FormatDate(entry.Modified) : StringTable.Get(771); return; }
                    if (e.ColumnIndex == this.kindColumn.Index)
                    {
                        if (entry.Folder.IsVirtualFolder)
                        {
                            string typeStr = entry.DiskNode.ToString();
                            e.Value = typeStr;
                            if (typeStr == StringTable.Get(772))
                                e.Value = Messages.NoKind; return;
                        }
                    }
                    else if (e.ColumnIndex == this.commentColumn.Index && entry.Metadata != null &&
                                StringUtil.HasText(entry.Metadata.Comment))
                        e.Value = entry.Metadata.Comment.Replace(StringTable.Get(85), StringTable.Get(773));
                }
                else
                {
                    Bucket group = this.GetBucketAt(e.RowIndex);
                    if (group != null && group.Count > 0)
                    {
                        if (e.ColumnIndex == this.nameColumn.Index)
                        {
                            string title = this.FormatGroupTitle(group.Count);
                            if (group.Level >= MatchLevel.Full && group[0].IsPartial)
                                title += StringTable.Get(732) + Messages.PartialMatch + ")";
                            e.Value = title; return;
                        }
                        else if (e.ColumnIndex == this.sizeColumn.Index)
                            e.Value = this.FormatGroupSize(group[0].Size);
                        else if (e.ColumnIndex == this.groupCountColumn.Index)
                            e.Value = this.FormatNumber(group.Count);
                    }
                }
            });
        this.resultsGrid.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(OnCellMouseClick);
        this.resultsGrid.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(OnCellMouseClick);
        this.resultsGrid.CellMouseEnter += new System.Windows.Forms.DataGridViewCellEventHandler((System.Object sender, System.Windows.Forms.DataGridViewCellEventArgs e) =>
            {
                if (e.ColumnIndex == this.nameColumn.Index)
                {
                    ResultEntry entry = this.GetEntryAt(e.RowIndex);
                    if (entry == null) return;
                    if (entry.Exists)
                    {
                        PreviewPopup.GetInstance().Owner = this;
                        PreviewPopup.GetInstance().ShowPreview(entry, Cursor.Position);
                    }
                    else this.UpdateHoverPreview(false);
                }
            });
        this.resultsGrid.CellMouseLeave += new System.Windows.Forms.DataGridViewCellEventHandler((System.Object sender, System.Windows.Forms.DataGridViewCellEventArgs e) =>
            {
                this.hintLabel.Text = string.Empty;
                PreviewPopup.GetInstance().HidePreview();
            });
        this.resultsGrid.CellMouseMove += new System.Windows.Forms.DataGridViewCellMouseEventHandler((System.Object sender, System.Windows.Forms.DataGridViewCellMouseEventArgs e) =>
            {
                try { this.hintLabel.Text = this.GetCellHint(e); }
                catch (System.Exception ex) { ErrorReporter.Log(ex, StringTable.Get(751)); }
            });
        this.resultsGrid.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler((System.Object sender, System.Windows.Forms.DataGridViewCellPaintingEventArgs e) =>
            {
                if (e.RowIndex < 0) return;
                try
                {
                    if (this.filterRowVisible && e.RowIndex == 0)
                        this.PaintFilterRow(e);
                    else
                        this.PaintCell(e);
                }
                catch (System.Exception ex)
                { ErrorReporter.Log(ex, StringTable.Get(744)); this.PaintCellError(e, ex); }
                return;
            });
        this.resultsGrid.CellToolTipTextNeeded += new System.Windows.Forms.DataGridViewCellToolTipTextNeededEventHandler((System.Object sender, System.Windows.Forms.DataGridViewCellToolTipTextNeededEventArgs e) =>
            {
                if (!this.IsEntryRow(e.RowIndex)) return;
                if (e.ColumnIndex > this.nameColumn.Index) 
                { 
                    e.ToolTipText = StringUtil.AsString(this.resultsGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].FormattedValue);
                    return; 
                }
                ResultEntry entry = this.GetEntryAt(e.RowIndex);
                if (entry == null) return;
                (string tiStr, System.DateTime date) = DictionaryHelpers.GetOrDefault(this.toolTipCache, PathHelper.GetPath(entry.FullPath), default((string, System.DateTime)));
                if (StringUtil.HasText(tiStr) && date == entry.Modified) { e.ToolTipText = tiStr; return; }
                try
                {
                    if (LinkHelper.IsUrlFileExtension(entry.Extension))
                    {
                        string urlStr = LinkHelper.GetUrl(entry);
                        tiStr = PathHelper.GetPath(entry.FullPath) + this.lineBreak;
                        if (StringUtil.HasText(entry.Version))
                            tiStr += "." + StringUtil.Format(Messages.VersionFormat, entry.Version) + this.lineBreak;
                        if (entry.HasWarning)
                            tiStr = tiStr.TrimEnd() + this.lineBreak + StringTable.Get(752) + Messages.WarningNote;
                        e.ToolTipText = (tiStr + this.lineBreak + urlStr).Trim();
                    }
                    else
                    {
                        var fvi = entry.VersionInfo;
                        e.ToolTipText = VersionFormatter.DescribeFile(fvi, entry.Version);
                        if (entry.HasWarning) e.ToolTipText += this.lineBreak + StringTable.Get(752) + Messages.WarningNote;
                    }
                    this.toolTipCache[PathHelper.GetPath(entry.FullPath)] = (e.ToolTipText, entry.Modified);
                }
                catch { e.ToolTipText = PathHelper.GetPath(entry.FullPath); }
            });
        this.resultsGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler((System.Object sender, System.Windows.Forms.DataGridViewCellEventArgs e) =>
            {
                this.cellValueChanged = true;
            });
        this.resultsGrid.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler((System.Object sender, System.Windows.Forms.DataGridViewCellValueEventArgs e) =>
            {
                if (e.ColumnIndex != this.nameColumn.Index) return;
                ResultEntry entry = this.GetEntryAt(e.RowIndex);
                if (entry != null) e.Value = entry.Name;
            });
        this.resultsGrid.CellValuePushed += new System.Windows.Forms.DataGridViewCellValueEventHandler((System.Object sender, System.Windows.Forms.DataGridViewCellValueEventArgs e) =>
            {
                if (e.Value == null || !this.isEditingCell) return;
                var newName = e.Value as string;
                int rowIndex = e.RowIndex;
                this.ApplyCellEdit(rowIndex, newName);
                this.resultsGrid.InvalidateColumn(e.ColumnIndex);
            });
        this.resultsGrid.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler((System.Object sender, System.Windows.Forms.DataGridViewCellMouseEventArgs e) =>
            {
                if (System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Control ||
                        e.Button != System.Windows.Forms.MouseButtons.Left) return;
                if (e.ColumnIndex == this.sizeColumn.Index)
                    this.ApplySortGlyph(this.sizeColumn, System.Windows.Forms.SortOrder.Descending);
                else if (ArrayUtil.Contains(e.ColumnIndex, new int[]{
                                    this.linkCountColumn.Index, this.itemCountColumn.Index,
                                    this.nameColumn.Index, this.extensionColumn.Index,
                                    this.folderColumn.Index, this.dateColumn.Index,
                                    this.groupCountColumn.Index}))
                    this.ApplySortGlyph(this.resultsGrid.Columns[e.ColumnIndex], System.Windows.Forms.SortOrder.Ascending);
            });
        this.resultsGrid.ColumnHeaderMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler((System.Object sender, System.Windows.Forms.DataGridViewCellMouseEventArgs e) =>
            {
                if ((System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Control)
                        && e.ColumnIndex != this.sizeColumn.Index
                        && e.Button == System.Windows.Forms.MouseButtons.Left)
                    this.ResizeColumnsToFit();
            });
        this.resultsGrid.ColumnWidthChanged += new System.Windows.Forms.DataGridViewColumnEventHandler((System.Object sender, System.Windows.Forms.DataGridViewColumnEventArgs e) =>
            {
                this.UpdateFilterBarLayout();
            });
        this.resultsGrid.Scroll += new System.Windows.Forms.ScrollEventHandler((System.Object sender, System.Windows.Forms.ScrollEventArgs e) =>
            {
                if (e.NewValue == 0 || e.OldValue == 0)
                    this.resultsGrid.InvalidateColumn(this.markColumn.Index);
            });
        this.resultsGrid.SelectionChanged += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                if (this.updatingSelection) return;
                this.updatingSelection = true;
                try { this.UpdateSelection(false); }
                finally { this.updatingSelection = false; }
            });
        this.resultsGrid.DragDrop += new System.Windows.Forms.DragEventHandler((System.Object sender, System.Windows.Forms.DragEventArgs e) =>
            {
                string[] dragFiles = e.Data?.GetData(System.Windows.Forms.DataFormats.FileDrop)
                                   as string[] ?? System.Array.Empty<string>();
                if (dragFiles.Length < 1) return;
                string filePath = StringUtil.Clean(dragFiles.FirstOrDefault());
                if (filePath.EndsWith(StringTable.Get(787), StringComparison.OrdinalIgnoreCase)
                        && File.Exists(filePath))
                    this.OpenDocument(filePath);
                else if (filePath.EndsWith(StringTable.Get(616), StringComparison.OrdinalIgnoreCase)
                        && File.Exists(filePath))
                {
                    FileInfo fileInfo = new FileInfo(filePath);
                    if (fileInfo.Length > 1000000)
                    {
                        MessageBox.Show(Messages.FileTooLarge);
                        return;
                    }
                    string xmlPath = Path.Combine(SearchSettings.AppDataFolderPath, Path.GetFileName(filePath));
                    if (File.Exists(xmlPath)) return;
                    try { File.Copy(filePath, xmlPath); this.ReloadRules(); }
                    catch (System.Exception ex) { ErrorReporter.Log(ex, StringTable.Get(795)); }
                }
                else this.AddSearchPaths(dragFiles, string.Empty, string.Empty);
            });
        this.resultsGrid.DragOver += new System.Windows.Forms.DragEventHandler((System.Object sender, System.Windows.Forms.DragEventArgs e) =>
            {
                if (!(e.Data?.GetData(DataFormats.FileDrop) is string[]))
                    return;
                e.Effect = DragDropEffects.All;
                return;
            });
        this.resultsGrid.Paint += new System.Windows.Forms.PaintEventHandler((System.Object sender, System.Windows.Forms.PaintEventArgs e) =>
            {
                if (this.pendingMarks.Count <= 0) return;
                if (this.headerRowCount > 0)
                {
                    var headerCellRect = this.resultsGrid.GetCellDisplayRectangle(this.markColumn.Index, 0, false);
                    e.Graphics.ExcludeClip(headerCellRect);
                }
                foreach (var kvp in this.pendingMarks)
                    this.PaintMark(kvp.Value, e.Graphics);
                this.pendingMarks.Clear();
            });
        this.resultsGrid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.HandleGridKeyDown);
        this.resultsGrid.MouseClick += new System.Windows.Forms.MouseEventHandler((System.Object sender, System.Windows.Forms.MouseEventArgs e) =>
            {
                if (e.Button != System.Windows.Forms.MouseButtons.Right) return;
                var info = this.resultsGrid.HitTest(e.X, e.Y);
                if (info.RowIndex >= this.headerRowCount)
                    this.SelectRowAt(info.RowIndex);
                this.gridContextMenu.Show(this.resultsGrid, e.X, e.Y);
            });
        // 
        // markColumn
        // 
        this.markColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
        dataGridViewCellStyle6.Padding = new System.Windows.Forms.Padding(0, 0, 16, 0);
        this.markColumn.DefaultCellStyle = dataGridViewCellStyle6;
        this.markColumn.FillWeight = 32f;
        this.markColumn.Frozen = true;
        this.markColumn.HeaderText = StringTable.Get(714);
        this.markColumn.MinimumWidth = 50;
        this.markColumn.Name = "";
        this.markColumn.ReadOnly = true;
        this.markColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
        this.markColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
        this.markColumn.ToolTipText = StringTable.Get(801);
        this.markColumn.Width = 50;
        // 
        // nameColumn
        // 
        dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
        dataGridViewCellStyle7.Padding = new System.Windows.Forms.Padding(24, 0, 0, 0);
        this.nameColumn.DefaultCellStyle = dataGridViewCellStyle7;
        this.nameColumn.FillWeight = 69.92451F;
        this.nameColumn.HeaderText = StringTable.Get(662);
        this.nameColumn.MinimumWidth = 6;
        this.nameColumn.Name = "";
        this.nameColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
        this.nameColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
        this.nameColumn.Width = 200;
        // 
        // extensionColumn
        // 
        this.extensionColumn.HeaderText = StringTable.Get(802);
        this.extensionColumn.MinimumWidth = 6;
        this.extensionColumn.Name = "";
        this.extensionColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
        this.extensionColumn.ToolTipText = StringTable.Get(803);
        this.extensionColumn.Width = 40;
        // 
        // folderColumn
        // 
        dataGridViewCellStyle8.Padding = new System.Windows.Forms.Padding(18, 0, 0, 0);
        this.folderColumn.DefaultCellStyle = dataGridViewCellStyle8;
        this.folderColumn.FillWeight = 89.77535F;
        this.folderColumn.HeaderText = StringTable.Get(388);
        this.folderColumn.MinimumWidth = 6;
        this.folderColumn.Name = "";
        this.folderColumn.ReadOnly = true;
        this.folderColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
        this.folderColumn.Width = 200;
        // 
        // kindColumn
        // 
        dataGridViewCellStyle9.Padding = new System.Windows.Forms.Padding(18, 0, 0, 0);
        this.kindColumn.DefaultCellStyle = dataGridViewCellStyle9;
        this.kindColumn.HeaderText = StringTable.Get(660);
        this.kindColumn.MinimumWidth = 6;
        this.kindColumn.Name = "";
        this.kindColumn.ReadOnly = true;
        this.kindColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
        this.kindColumn.ToolTipText = StringTable.Get(804);
        this.kindColumn.Visible = false;
        this.kindColumn.Width = 200;
        // 
        // sizeColumn
        // 
        this.sizeColumn.FillWeight = 101.744F;
        this.sizeColumn.HeaderText = StringTable.Get(805);
        this.sizeColumn.MinimumWidth = 6;
        this.sizeColumn.Name = "";
        this.sizeColumn.ReadOnly = true;
        this.sizeColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
        this.sizeColumn.ToolTipText = StringTable.Get(806);
        this.sizeColumn.Width = 125;
        // 
        // itemCountColumn
        // 
        this.itemCountColumn.HeaderText = StringTable.Get(807);
        this.itemCountColumn.MinimumWidth = 25;
        this.itemCountColumn.Name = "";
        this.itemCountColumn.ReadOnly = true;
        this.itemCountColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
        this.itemCountColumn.ToolTipText = StringTable.Get(808);
        this.itemCountColumn.Width = 50;
        // 
        // linkCountColumn
        // 
        this.linkCountColumn.HeaderText = StringTable.Get(809);
        this.linkCountColumn.MinimumWidth = 25;
        this.linkCountColumn.Name = "";
        this.linkCountColumn.ReadOnly = true;
        this.linkCountColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
        this.linkCountColumn.ToolTipText = StringTable.Get(810);
        this.linkCountColumn.Width = 50;
        // 
        // dateColumn
        // 
        dataGridViewCellStyle10.Padding = new System.Windows.Forms.Padding(0, 0, 4, 0);
        this.dateColumn.DefaultCellStyle = dataGridViewCellStyle10;
        this.dateColumn.FillWeight = 132.0424F;
        this.dateColumn.HeaderText = StringTable.Get(53);
        this.dateColumn.MinimumWidth = 6;
        this.dateColumn.Name = "";
        this.dateColumn.ReadOnly = true;
        this.dateColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
        this.dateColumn.ToolTipText = StringTable.Get(811);
        this.dateColumn.Width = 125;
        // 
        // commentColumn
        // 
        this.commentColumn.HeaderText = StringTable.Get(812);
        this.commentColumn.MinimumWidth = 6;
        this.commentColumn.Name = "";
        this.commentColumn.ReadOnly = true;
        this.commentColumn.ToolTipText = StringTable.Get(813);
        this.commentColumn.Visible = false;
        this.commentColumn.Width = 125;
        // 
        // groupCountColumn
        // 
        this.groupCountColumn.HeaderText = StringTable.Get(720);
        this.groupCountColumn.MinimumWidth = 15;
        this.groupCountColumn.Name = "";
        this.groupCountColumn.ReadOnly = true;
        this.groupCountColumn.Width = 50;
        // 
        // infoColumn
        // 
        this.infoColumn.HeaderText = StringTable.Get(814);
        this.infoColumn.MinimumWidth = 15;
        this.infoColumn.Name = "";
        this.infoColumn.ReadOnly = true;
        this.infoColumn.Width = 125;
        // 
        // gridContextMenu
        // 
        this.gridContextMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
        this.gridContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.openMenuItem,
        this.openFolderMenuItem,
        this.renameMenuItem,
        this.renameGroupMenuItem,
        this.contextCheckMenuItem,
        this.contextUncheckMenuItem,
        this.contextInvertMenuItem,
        this.contextSeparator1,
        this.excludeMenuItem,
        this.excludeFolderMenuItem,
        this.contextSeparator2,
        this.removeUncheckedMenuItem,
        this.contextSeparator3,
        this.copyFilesMenuItem,
        this.copyFilesAltMenuItem,
        this.moveLinkedMenuItem,
        this.moveFlaggedMenuItem,
        this.contextSeparator4,
        this.deleteMenuItem,
        this.deleteAltMenuItem,
        this.renameMatchMenuItem,
        this.mergeMenuItem,
        this.extrasMenuItem,
        this.contextSeparator5,
        this.clipboardMenuItem,
        this.contextSeparator6,
        this.checkAllMenuItem,
        this.checkFolderTreeMenuItem,
        this.checkFlaggedMenuItem,
        this.checkByFilterMenuItem,
        this.uncheckAllMenuItem,
        this.checkFirstMenuItem,
        this.checkLastMenuItem,
        this.uncheckFlaggedMenuItem,
        this.checkByLocationMenuItem,
        this.uncheckFolderTreeMenuItem,
        this.invertCheckMenuItem,
        this.checkSameMenuItem,
        this.contextSeparator7,
        this.openLocationMenuItem});
        this.gridContextMenu.Name = "";
        this.gridContextMenu.Size = new System.Drawing.Size(419, 904);
        this.gridContextMenu.Opening += new System.ComponentModel.CancelEventHandler((System.Object sender, System.ComponentModel.CancelEventArgs e) =>
            {
                if (this.resultsGrid.RowCount < 2) e.Cancel = true;
                this.UpdateContextRow(); this.UpdateContextItems(); var row = this.contextRow;
                if (row == null) { e.Cancel = true; return; }
                if (this.IsEntryRow(row.Index))
                {
                    ResultEntry firstItem = this.fileList.FirstItem;
                    try
                    {
                        using (IconHandle fileIcon = this.GetFileIcon(firstItem?.Extension))
                            if (fileIcon.Icon != null)
                                using (this.openMenuItem.Image) this.openMenuItem.Image = fileIcon.Icon.ToBitmap();
                    }
                    catch (System.Exception ex) { ErrorReporter.Log(ex, StringTable.Get(754)); }
                    try
                    {
                        Icon icon = IconLoader.LoadIcon(StringUtil.AsString(firstItem?.Folder), false);
                        if (icon != null) using (this.openFolderMenuItem.Image) this.openFolderMenuItem.Image = icon.ToBitmap();
                    }
                    catch (System.Exception ex) { ErrorReporter.Log(ex, StringTable.Get(754)); }
                }
                else if (row.Index < this.headerRowCount) e.Cancel = true;
            });
        // 
        // openMenuItem
        // 
        this.openMenuItem.Name = "";
        this.openMenuItem.Size = new System.Drawing.Size(418, 26);
        this.openMenuItem.Tag = StringTable.Get(815);
        this.openMenuItem.Text = StringTable.Get(816);
        this.openMenuItem.Click += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                ResultEntry firstItem = this.fileList.FirstItem; if (firstItem == null) return;
                this.fileList.OpenItem(firstItem);
            });
        // 
        // openFolderMenuItem
        // 
        this.openFolderMenuItem.Name = "";
        this.openFolderMenuItem.Size = new System.Drawing.Size(418, 26);
        this.openFolderMenuItem.Tag = StringTable.Get(817);
        this.openFolderMenuItem.Text = StringTable.Get(818);
        this.openFolderMenuItem.Click += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                ResultEntry firstItem = this.fileList.FirstItem;
                if (firstItem != null)
                    this.fileList.OpenContainer(firstItem);
            });
        // 
        // renameMenuItem
        // 
        this.renameMenuItem.Image = Images.plugin_Image;
        this.renameMenuItem.Name = "";
        this.renameMenuItem.Size = new System.Drawing.Size(418, 26);
        this.renameMenuItem.Tag = StringTable.Get(819);
        this.renameMenuItem.Text = StringTable.Get(820);
        this.renameMenuItem.Click += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                this.allowEdit = true;
                this.resultsGrid.BeginEdit(false);
                this.allowEdit = false;
            });
        // 
        // renameGroupMenuItem
        // 
        this.renameGroupMenuItem.Name = "";
        this.renameGroupMenuItem.ShortcutKeyDisplayString = "";
        this.renameGroupMenuItem.Size = new System.Drawing.Size(418, 26);
        this.renameGroupMenuItem.Tag = StringTable.Get(821);
        this.renameGroupMenuItem.Text = StringTable.Get(822);
        this.renameGroupMenuItem.ToolTipText = StringTable.Get(823);
        this.renameGroupMenuItem.Click += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                var row = this.contextRow; if (row == null || !this.IsGroupRow(row.Index)) return;
                var group = this.GetBucketForRow(row); if (group == null) return;
                List<string> names = new List<string>(group.Count);
                names.AddRange(group.Select(entry => entry.Name));
                using (RenameGroupDialog dialog = new RenameGroupDialog(names))
                {
                    if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK && StringUtil.HasText(dialog.NewName))
                    {
                        var newName = dialog.NewName;
                        bool checkAll = dialog.ApplyToAll;
                        foreach (var item in group.Where(entry => (checkAll || entry.IsChecked) && entry.Name != newName))
                            this.fileList.RenameItem(group, item, newName);
                        this.resultsGrid.InvalidateColumn(this.nameColumn.Index);
                    }
                }
            });
        // 
        // contextCheckMenuItem
        // 
        this.contextCheckMenuItem.Name = "";
        this.contextCheckMenuItem.Size = new System.Drawing.Size(418, 26);
        this.contextCheckMenuItem.Tag = StringTable.Get(592);
        this.contextCheckMenuItem.Text = StringTable.Get(592);
        this.contextCheckMenuItem.Click += new System.EventHandler(OnCheckCommandClicked);
        // 
        // contextUncheckMenuItem
        // 
        this.contextUncheckMenuItem.Name = "";
        this.contextUncheckMenuItem.Size = new System.Drawing.Size(418, 26);
        this.contextUncheckMenuItem.Tag = StringTable.Get(598);
        this.contextUncheckMenuItem.Text = StringTable.Get(598);
        this.contextUncheckMenuItem.Click += new System.EventHandler(OnCheckCommandClicked);
        // 
        // contextInvertMenuItem
        // 
        this.contextInvertMenuItem.Name = "";
        this.contextInvertMenuItem.Size = new System.Drawing.Size(418, 26);
        this.contextInvertMenuItem.Tag = StringTable.Get(457);
        this.contextInvertMenuItem.Text = StringTable.Get(599);
        this.contextInvertMenuItem.Click += new System.EventHandler(OnCheckCommandClicked);
        // 
        // contextSeparator1
        // 
        this.contextSeparator1.Name = "";
        this.contextSeparator1.Size = new System.Drawing.Size(415, 6);
        // 
        // excludeMenuItem
        // 
        this.excludeMenuItem.Image = Images.IMG_20220920_134521;
        this.excludeMenuItem.Name = "";
        this.excludeMenuItem.Size = new System.Drawing.Size(418, 26);
        this.excludeMenuItem.Tag = StringTable.Get(824);
        this.excludeMenuItem.Text = StringTable.Get(825);
        this.excludeMenuItem.Click += new System.EventHandler(OnExcludeClicked);
        // 
        // excludeFolderMenuItem
        // 
        this.excludeFolderMenuItem.Image = Images.Recent_Image;
        this.excludeFolderMenuItem.Name = "";
        this.excludeFolderMenuItem.Size = new System.Drawing.Size(418, 26);
        this.excludeFolderMenuItem.Tag = StringTable.Get(826);
        this.excludeFolderMenuItem.Text = StringTable.Get(827);
        this.excludeFolderMenuItem.Click += new System.EventHandler(OnExcludeClicked);
        // 
        // contextSeparator2
        // 
        this.contextSeparator2.Name = "";
        this.contextSeparator2.Size = new System.Drawing.Size(415, 6);
        // 
        // removeUncheckedMenuItem
        // 
        this.removeUncheckedMenuItem.Image = Images.Properties_Image1;
        this.removeUncheckedMenuItem.Name = "";
        this.removeUncheckedMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys) ((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.E)));
        this.removeUncheckedMenuItem.Size = new System.Drawing.Size(418, 26);
        this.removeUncheckedMenuItem.Tag = StringTable.Get(828);
        this.removeUncheckedMenuItem.Text = StringTable.Get(829);
        this.removeUncheckedMenuItem.Click += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                this.fileList.RemoveUnchecked();
            });
        // 
        // contextSeparator3
        // 
        this.contextSeparator3.Name = "";
        this.contextSeparator3.Size = new System.Drawing.Size(415, 6);
        // 
        // copyFilesMenuItem
        // 
        this.copyFilesMenuItem.Image = Images.ToolsShapes;
        this.copyFilesMenuItem.ImageTransparentColor = System.Drawing.Color.Lime;
        this.copyFilesMenuItem.Name = "";
        this.copyFilesMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F5;
        this.copyFilesMenuItem.Size = new System.Drawing.Size(418, 26);
        this.copyFilesMenuItem.Tag = StringTable.Get(691);
        this.copyFilesMenuItem.Text = StringTable.Get(830);
        this.copyFilesMenuItem.Click += new System.EventHandler(OnCopyFilesClicked);
        // 
        // copyFilesAltMenuItem
        // 
        this.copyFilesAltMenuItem.Image = Images.view_history_Image;
        this.copyFilesAltMenuItem.Name = "";
        this.copyFilesAltMenuItem.Size = new System.Drawing.Size(418, 26);
        this.copyFilesAltMenuItem.Tag = StringTable.Get(706);
        this.copyFilesAltMenuItem.Text = StringTable.Get(831);
        this.copyFilesAltMenuItem.Click += new System.EventHandler(OnCopyFilesClicked);
        // 
        // moveLinkedMenuItem
        // 
        this.moveLinkedMenuItem.Image = Images.info_Image;
        this.moveLinkedMenuItem.ImageTransparentColor = System.Drawing.Color.Lime;
        this.moveLinkedMenuItem.Name = "";
        this.moveLinkedMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys) ((System.Windows.Forms.Keys.F5 | System.Windows.Forms.Keys.Shift)));
        this.moveLinkedMenuItem.Size = new System.Drawing.Size(418, 26);
        this.moveLinkedMenuItem.Tag = StringTable.Get(693);
        this.moveLinkedMenuItem.Text = StringTable.Get(694);
        this.moveLinkedMenuItem.Click += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                int linkedCount = this.checkedEntries.Count((ResultEntry entry) => entry.LinkCount > 1 && entry.Exists);
                if (linkedCount == 0) return;
                this.CommitEdit();
                DialogResult answer = System.Windows.Forms.MessageBox.Show(string.Format(CultureInfo.CurrentCulture, Messages.MoveLinkedPrompt, linkedCount), Messages.MoveLinkedTitle, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question);
                if (System.Windows.Forms.DialogResult.No == answer) return;
                try
                { this.MoveCheckedFiles(sender); }
                catch (System.Exception ex)
                { ErrorReporter.Log(ex, StringTable.Get(765)); }
            });
        // 
        // moveFlaggedMenuItem
        // 
        this.moveFlaggedMenuItem.Image = Images.up_Image;
        this.moveFlaggedMenuItem.Name = "";
        this.moveFlaggedMenuItem.Size = new System.Drawing.Size(418, 26);
        this.moveFlaggedMenuItem.Tag = StringTable.Get(708);
        this.moveFlaggedMenuItem.Text = StringTable.Get(832);
        this.moveFlaggedMenuItem.Click += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                this.CommitEdit();
                int flaggedCount = this.checkedEntries.Count((ResultEntry entry) => entry.IsReadOnly && entry.Exists);
                if (flaggedCount == 0) return;
                System.Windows.Forms.DialogResult answer = System.Windows.Forms.MessageBox.Show(string.Format(CultureInfo.CurrentCulture, Messages.MoveFlaggedPrompt, flaggedCount), Messages.MoveFlaggedTitle, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question);
                if (System.Windows.Forms.DialogResult.No == answer) return;
                this.MoveCheckedFiles(sender);
            });
        // 
        // contextSeparator4
        // 
        this.contextSeparator4.Name = "";
        this.contextSeparator4.Size = new System.Drawing.Size(415, 6);
        // 
        // deleteMenuItem
        // 
        this.deleteMenuItem.Image = Images.Image_Image1;
        this.deleteMenuItem.ImageTransparentColor = System.Drawing.Color.Lime;
        this.deleteMenuItem.Name = "";
        this.deleteMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F8;
        this.deleteMenuItem.Size = new System.Drawing.Size(418, 26);
        this.deleteMenuItem.Tag = StringTable.Get(688);
        this.deleteMenuItem.Text = StringTable.Get(688);
        this.deleteMenuItem.Click += new System.EventHandler(OnDeleteClicked);
        // 
        // deleteAltMenuItem
        // 
        this.deleteAltMenuItem.Image = Images.ToolsPDFLinkAnnotation;
        this.deleteAltMenuItem.ImageTransparentColor = System.Drawing.Color.Lime;
        this.deleteAltMenuItem.Name = "";
        this.deleteAltMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys) ((System.Windows.Forms.Keys.F8 | System.Windows.Forms.Keys.Alt)));
        this.deleteAltMenuItem.Size = new System.Drawing.Size(418, 26);
        this.deleteAltMenuItem.Tag = StringTable.Get(689);
        this.deleteAltMenuItem.Text = StringTable.Get(690);
        this.deleteAltMenuItem.Click += new System.EventHandler(OnDeleteClicked);
        // 
        // renameMatchMenuItem
        // 
        this.renameMatchMenuItem.Image = Images.ToolsAlign_Arrange_BringForwardLS;
        this.renameMatchMenuItem.ImageTransparentColor = System.Drawing.Color.Lime;
        this.renameMatchMenuItem.Name = "";
        this.renameMatchMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F6;
        this.renameMatchMenuItem.Size = new System.Drawing.Size(418, 26);
        this.renameMatchMenuItem.Tag = StringTable.Get(833);
        this.renameMatchMenuItem.Text = StringTable.Get(834);
        this.renameMatchMenuItem.Click += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                this.CommitEdit();
                List<ResultEntry> toRename = new List<ResultEntry>();
                Dictionary<string, ResultEntry> byTargetPath = new Dictionary<string, ResultEntry>(this.checkedEntries.Count);
                HashSet<string> kinds = new HashSet<string>();
                foreach (Bucket group in this.GetBuckets())
                {
                    foreach(ResultEntry entry in group)
                    {
                        kinds.Add(entry.DiskNode.ToString());
                        if(entry.IsChecked && !entry.IsDirectory)
                        {
                            string key = PathHelper.GetPath(entry.TargetPath);
                            if (byTargetPath.ContainsKey(key))
                            {
                                if (entry.Folder.IsVirtualFolder) continue;
                                toRename.Remove(byTargetPath[key]);
                            }
                            toRename.Add(entry);
                            byTargetPath[key] = entry;
                        }
                    }                   
                }
                if (toRename.Count <= 0) return;
                using (SortDialog dialog = new SortDialog(toRename, EnumerableUtil.Ordered(kinds).ToArray()))
                {
                    dialog.Font = this.Font;
                    List<KeyValuePair<ResultEntry, string>> renames = dialog.ShowAndGetRenames();
                    if (renames == null || renames.Count <= 0) return;
                    this.fileList.StartRenameMatch(renames, dialog.Template, dialog.ApplyToAll, dialog.KeepExtension);
                }
            });
        // 
        // mergeMenuItem
        // 
        this.mergeMenuItem.ForeColor = System.Drawing.Color.Blue;
        this.mergeMenuItem.Image = Images.IMG_20220920_134538;
        this.mergeMenuItem.Name = "";
        this.mergeMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F4;
        this.mergeMenuItem.Size = new System.Drawing.Size(418, 26);
        this.mergeMenuItem.Tag = StringTable.Get(697);
        this.mergeMenuItem.Text = StringTable.Get(697);
        this.mergeMenuItem.Click += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                bool sortAscending = this.settings.SortAscending;
                bool expandAll = this.settings.ExpandAll;
                string message = string.Format(CultureInfo.CurrentCulture, Messages.MergePrompt, this.sizeLabel.Text);
                System.Windows.Forms.DialogResult answer;
                if (System.Environment.OSVersion.Version >= new System.Version(6, 2))
                    answer = MessageBoxWithTwoChecks.ShowMessageBoxWithChecks(message, Messages.MergeTitle, Messages.MergeExpandOption, ref expandAll, Messages.MergeExpandNote, Messages.MergeSortOption, ref sortAscending, StringUtil.FormatOrDefault(Messages.MergeSortNote, StringTable.Get(243), this.settings.MatchRules.Description), System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question);
                else
                    answer = MessageBoxWithCheck.ShowMessageBox(message, Messages.MergeTitle, Messages.MergeSortOption, ref sortAscending, StringUtil.FormatOrDefault(Messages.MergeSortNote, StringTable.Get(243), this.settings.MatchRules.Description), System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question);
                if (System.Windows.Forms.DialogResult.Yes == answer)
                {
                    this.settings.SortAscending = sortAscending;
                    this.settings.ExpandAll = expandAll;
                    this.fileList.StartMerge(sortAscending, expandAll);
                }
            });
        // 
        // extrasMenuItem
        // 
        this.extrasMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.extrasSubMenuItem});
        this.extrasMenuItem.Name = "";
        this.extrasMenuItem.Size = new System.Drawing.Size(418, 26);
        this.extrasMenuItem.Tag = StringTable.Get(729);
        this.extrasMenuItem.Text = StringTable.Get(835);
        // 
        // extrasSubMenuItem
        // 
        this.extrasSubMenuItem.Name = "";
        this.extrasSubMenuItem.Size = new System.Drawing.Size(313, 22);
        this.extrasSubMenuItem.Tag = StringTable.Get(583);
        this.extrasSubMenuItem.Text = StringTable.Get(836);
        this.extrasSubMenuItem.Click += new System.EventHandler(OnExtrasClicked);
        // 
        // contextSeparator5
        // 
        this.contextSeparator5.Name = "";
        this.contextSeparator5.Size = new System.Drawing.Size(415, 6);
        // 
        // clipboardMenuItem
        // 
        this.clipboardMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.copyNamesMenuItem,
        this.copyPathsMenuItem,
        this.copyDetailsMenuItem,
        this.copyTableMenuItem});
        this.clipboardMenuItem.Image = Images.IMG_20220920_134553;
        this.clipboardMenuItem.ImageTransparentColor = System.Drawing.Color.Lime;
        this.clipboardMenuItem.Name = "";
        this.clipboardMenuItem.Size = new System.Drawing.Size(418, 26);
        this.clipboardMenuItem.Tag = StringTable.Get(764);
        this.clipboardMenuItem.Text = StringTable.Get(837);
        // 
        // copyNamesMenuItem
        // 
        this.copyNamesMenuItem.Image = Images.IMG_20220920_134553;
        this.copyNamesMenuItem.ImageTransparentColor = System.Drawing.Color.Lime;
        this.copyNamesMenuItem.Name = "";
        this.copyNamesMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys) ((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
        this.copyNamesMenuItem.Size = new System.Drawing.Size(375, 22);
        this.copyNamesMenuItem.Tag = StringTable.Get(838);
        this.copyNamesMenuItem.Text = StringTable.Get(839);
        this.copyNamesMenuItem.ToolTipText = StringTable.Get(840);
        this.copyNamesMenuItem.Click += new System.EventHandler(OnCopyToClipboardClicked);
        // 
        // copyPathsMenuItem
        // 
        this.copyPathsMenuItem.Image = Images.IMG_20220920_134703;
        this.copyPathsMenuItem.ImageTransparentColor = System.Drawing.Color.Lime;
        this.copyPathsMenuItem.Name = "";
        this.copyPathsMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys) (((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Alt)
                    | System.Windows.Forms.Keys.C)));
        this.copyPathsMenuItem.Size = new System.Drawing.Size(375, 22);
        this.copyPathsMenuItem.Tag = StringTable.Get(841);
        this.copyPathsMenuItem.Text = StringTable.Get(842);
        this.copyPathsMenuItem.ToolTipText = StringTable.Get(843);
        this.copyPathsMenuItem.Click += new System.EventHandler(OnCopyToClipboardClicked);
        // 
        // copyDetailsMenuItem
        // 
        this.copyDetailsMenuItem.Image = Images.IMG_20220920_134554;
        this.copyDetailsMenuItem.ImageTransparentColor = System.Drawing.Color.Lime;
        this.copyDetailsMenuItem.Name = "";
        this.copyDetailsMenuItem.Size = new System.Drawing.Size(375, 22);
        this.copyDetailsMenuItem.Tag = StringTable.Get(844);
        this.copyDetailsMenuItem.Text = StringTable.Get(845);
        this.copyDetailsMenuItem.ToolTipText = StringTable.Get(846);
        this.copyDetailsMenuItem.Click += new System.EventHandler(OnCopyToClipboardClicked);
        // 
        // copyTableMenuItem
        // 
        this.copyTableMenuItem.Name = "";
        this.copyTableMenuItem.Size = new System.Drawing.Size(375, 22);
        this.copyTableMenuItem.Tag = StringTable.Get(847);
        this.copyTableMenuItem.Text = StringTable.Get(848);
        this.copyTableMenuItem.Click += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                List<StringBuilder> lines = new List<StringBuilder>();
                StringBuilder headerLine = new StringBuilder(256);
                foreach (DataGridViewColumn dataGridViewColumn in this.resultsGrid.Columns.OfType<DataGridViewColumn>().Skip(1))
                {
                    if (dataGridViewColumn.Visible)
                    {
                        headerLine.Append(dataGridViewColumn.HeaderText);
                        headerLine.Append(";");
                    }
                }
                lines.Add(headerLine);
                foreach (DataGridViewRow dataGridViewRow in this.resultsGrid.Rows.OfType<DataGridViewRow>())
                {
                    ResultEntry entry = this.GetEntryAt(dataGridViewRow.Index);
                    if (entry != null && entry.IsChecked)
                    {
                        StringBuilder rowLine = new StringBuilder(256);
                        foreach (DataGridViewCell cell in dataGridViewRow.Cells.OfType<DataGridViewCell>().Skip(1))
                        {
                            if (cell.Visible)
                            {
                                string cellText = StringUtil.AsString(cell.FormattedValue);
                                if (cellText.Contains("\n"))
                                    cellText = cellText.Replace(StringTable.Get(85), StringTable.Get(798)).Replace("\n", StringTable.Get(798));
                                if (cellText.Contains(";"))
                                    cellText = "\"" + cellText.Replace("\"", "\"\"") + "\"";
                                rowLine.Append(cellText);
                                rowLine.Append(";");
                            }
                        }
                        lines.Add(rowLine);
                    }
                }
                StringBuilder table = new StringBuilder(lines.Sum((StringBuilder builder) => builder.Length + 1));
                foreach (StringBuilder line in lines)
                {
                    line.Length--;
                    table.AppendLine(line.ToString());
                }
                try
                { 
                    Clipboard.SetText(table.ToString(), TextDataFormat.UnicodeText);
                }
                catch (System.Exception ex)
                {
                    ErrorReporter.Log(ex, StringTable.Get(800));
                    MessageBox.Show(ex.Message);
                }
            });
        // 
        // contextSeparator6
        // 
        this.contextSeparator6.Name = "";
        this.contextSeparator6.Size = new System.Drawing.Size(415, 6);
        // 
        // checkAllMenuItem
        // 
        this.checkAllMenuItem.Image = Images.Fullscreen_Image;
        this.checkAllMenuItem.Name = "";
        this.checkAllMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys) ((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.A)));
        this.checkAllMenuItem.Size = new System.Drawing.Size(418, 26);
        this.checkAllMenuItem.Tag = StringTable.Get(665);
        this.checkAllMenuItem.Text = StringTable.Get(666);
        this.checkAllMenuItem.Click += new System.EventHandler(OnCheckAllClicked);
        // 
        // checkFolderTreeMenuItem
        // 
        this.checkFolderTreeMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.checkFolderMenuItem});
        this.checkFolderTreeMenuItem.Image = Images.Settings_Image;
        this.checkFolderTreeMenuItem.Name = "";
        this.checkFolderTreeMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys) ((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.D)));
        this.checkFolderTreeMenuItem.Size = new System.Drawing.Size(418, 26);
        this.checkFolderTreeMenuItem.Tag = StringTable.Get(756);
        this.checkFolderTreeMenuItem.Text = StringTable.Get(849);
        this.checkFolderTreeMenuItem.Click += new System.EventHandler(OnCheckFolderTreeClicked);
        // 
        // checkFolderMenuItem
        // 
        this.checkFolderMenuItem.Name = "";
        this.checkFolderMenuItem.Size = new System.Drawing.Size(244, 22);
        this.checkFolderMenuItem.Tag = StringTable.Get(755);
        this.checkFolderMenuItem.Text = StringTable.Get(850);
        this.checkFolderMenuItem.Click += new System.EventHandler(OnCheckFolderClicked);
        // 
        // checkFlaggedMenuItem
        // 
        this.checkFlaggedMenuItem.Image = Images.Gear_Image;
        this.checkFlaggedMenuItem.Name = "";
        this.checkFlaggedMenuItem.Size = new System.Drawing.Size(418, 26);
        this.checkFlaggedMenuItem.Tag = "1";
        this.checkFlaggedMenuItem.Text = StringTable.Get(851);
        this.checkFlaggedMenuItem.Click += new System.EventHandler(OnCheckFlaggedClicked);
        // 
        // checkByFilterMenuItem
        // 
        this.checkByFilterMenuItem.Image = Images.Genstep_Image;
        this.checkByFilterMenuItem.Name = "";
        this.checkByFilterMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys) (((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Alt)
                    | System.Windows.Forms.Keys.F)));
        this.checkByFilterMenuItem.Size = new System.Drawing.Size(418, 26);
        this.checkByFilterMenuItem.Tag = StringTable.Get(852);
        this.checkByFilterMenuItem.Text = StringTable.Get(853);
        this.checkByFilterMenuItem.Click += new System.EventHandler(OnCheckByFilterClicked);
        // 
        // uncheckAllMenuItem
        // 
        this.uncheckAllMenuItem.Image = Images.button_star_03_Image;
        this.uncheckAllMenuItem.Name = "";
        this.uncheckAllMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys) (((System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control)
                    | System.Windows.Forms.Keys.A)));
        this.uncheckAllMenuItem.Size = new System.Drawing.Size(418, 26);
        this.uncheckAllMenuItem.Tag = StringTable.Get(667);
        this.uncheckAllMenuItem.Text = StringTable.Get(668);
        this.uncheckAllMenuItem.Click += new System.EventHandler(OnCheckAllClicked);
        // 
        // checkFirstMenuItem
        // 
        this.checkFirstMenuItem.Image = Images.button_star_05_Image;
        this.checkFirstMenuItem.Name = "";
        this.checkFirstMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys) (((System.Windows.Forms.Keys.D1 | System.Windows.Forms.Keys.Shift) 
                    | System.Windows.Forms.Keys.Control)));
        this.checkFirstMenuItem.Size = new System.Drawing.Size(418, 26);
        this.checkFirstMenuItem.Tag = StringTable.Get(854);
        this.checkFirstMenuItem.Text = StringTable.Get(855);
        this.checkFirstMenuItem.Click += new System.EventHandler(OnCheckByPositionClicked);
        // 
        // checkLastMenuItem
        // 
        this.checkLastMenuItem.Image = Images.button_star_07_Image;
        this.checkLastMenuItem.Name = "";
        this.checkLastMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys) (((System.Windows.Forms.Keys.D2 | System.Windows.Forms.Keys.Shift) 
                    | System.Windows.Forms.Keys.Control)));
        this.checkLastMenuItem.Size = new System.Drawing.Size(418, 26);
        this.checkLastMenuItem.Tag = StringTable.Get(856);
        this.checkLastMenuItem.Text = StringTable.Get(857);
        this.checkLastMenuItem.Click += new System.EventHandler(OnCheckByPositionClicked);
        // 
        // uncheckFlaggedMenuItem
        // 
        this.uncheckFlaggedMenuItem.Image = Images.button_star_04_Image;
        this.uncheckFlaggedMenuItem.Name = "";
        this.uncheckFlaggedMenuItem.Size = new System.Drawing.Size(418, 26);
        this.uncheckFlaggedMenuItem.Tag = "";
        this.uncheckFlaggedMenuItem.Text = StringTable.Get(858);
        this.uncheckFlaggedMenuItem.Click += new System.EventHandler(OnCheckFlaggedClicked);
        // 
        // checkByLocationMenuItem
        // 
        this.checkByLocationMenuItem.Image = Images.button_star_08_Image;
        this.checkByLocationMenuItem.Name = "";
        this.checkByLocationMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys) ((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.L)));
        this.checkByLocationMenuItem.Size = new System.Drawing.Size(418, 26);
        this.checkByLocationMenuItem.Tag = StringTable.Get(859);
        this.checkByLocationMenuItem.Text = StringTable.Get(860);
        this.checkByLocationMenuItem.Click += new System.EventHandler(OnCheckByLocationClicked);
        // 
        // uncheckFolderTreeMenuItem
        // 
        this.uncheckFolderTreeMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.uncheckFolderMenuItem});
        this.uncheckFolderTreeMenuItem.Image = Images.show_log_messages_Image;
        this.uncheckFolderTreeMenuItem.Name = "";
        this.uncheckFolderTreeMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys) (((System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control)
                    | System.Windows.Forms.Keys.D)));
        this.uncheckFolderTreeMenuItem.Size = new System.Drawing.Size(418, 26);
        this.uncheckFolderTreeMenuItem.Tag = StringTable.Get(861);
        this.uncheckFolderTreeMenuItem.Text = StringTable.Get(862);
        this.uncheckFolderTreeMenuItem.Click += new System.EventHandler(OnCheckFolderTreeClicked);
        // 
        // uncheckFolderMenuItem
        // 
        this.uncheckFolderMenuItem.Name = "";
        this.uncheckFolderMenuItem.Size = new System.Drawing.Size(258, 22);
        this.uncheckFolderMenuItem.Tag = StringTable.Get(863);
        this.uncheckFolderMenuItem.Text = StringTable.Get(864);
        this.uncheckFolderMenuItem.Click += new System.EventHandler(OnCheckFolderClicked);
        // 
        // invertCheckMenuItem
        // 
        this.invertCheckMenuItem.Image = Images.storage_Image;
        this.invertCheckMenuItem.Name = "";
        this.invertCheckMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys) ((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.I)));
        this.invertCheckMenuItem.Size = new System.Drawing.Size(418, 26);
        this.invertCheckMenuItem.Tag = StringTable.Get(457);
        this.invertCheckMenuItem.Text = StringTable.Get(599);
        this.invertCheckMenuItem.Click += new System.EventHandler(OnInvertCheckClicked);
        // 
        // checkSameMenuItem
        // 
        this.checkSameMenuItem.Name = "";
        this.checkSameMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys) ((System.Windows.Forms.Keys.D1 | System.Windows.Forms.Keys.Alt)));
        this.checkSameMenuItem.Size = new System.Drawing.Size(418, 26);
        this.checkSameMenuItem.Tag = StringTable.Get(865);
        this.checkSameMenuItem.Text = StringTable.Get(866);
        this.checkSameMenuItem.Visible = false;
        this.checkSameMenuItem.Click += new System.EventHandler(OnCheckSameClicked);
        // 
        // contextSeparator7
        // 
        this.contextSeparator7.Name = "";
        this.contextSeparator7.Size = new System.Drawing.Size(415, 6);
        // 
        // openLocationMenuItem
        // 
        this.openLocationMenuItem.Name = "";
        this.openLocationMenuItem.Size = new System.Drawing.Size(418, 26);
        this.openLocationMenuItem.Tag = StringTable.Get(645);
        this.openLocationMenuItem.Text = StringTable.Get(645);
        this.openLocationMenuItem.Click += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                ResultEntry firstItem = this.fileList.FirstItem;
                if (firstItem != null)
                    this.fileList.OpenLocation(firstItem);
            });
        // 
        // statusTimer
        // 
        this.statusTimer.Interval = 1000;
        this.statusTimer.Tick += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                long elapsedMilliseconds = this.tickWatch.ElapsedMilliseconds;
                if (elapsedMilliseconds < 10L)
                {
                    this.tickWatch.Restart();
                    return;
                }
                this.timingLabel.Text = elapsedMilliseconds.ToString();
                this.UpdateStatusCounts();
                if (this.scanner.Progress.IsFinished == false)
                {
                    int elapsedSeconds = (int) this.scanner.Progress.Stopwatch.Elapsed.TotalSeconds;
                    this.elapsedLabel.Text = TimeSpan.FromSeconds(elapsedSeconds).ToString();
                }
                this.UpdateProgress();
                this.tickWatch.Restart();
            });
        // 
        // statusStrip
        // 
        this.statusStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
        this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.groupsCaptionLabel,
        this.groupsLabel,
        this.filesLabel,
        this.sizeCaptionLabel,
        this.sizeLabel,
        this.selectedLabel,
        this.checkedCaptionLabel,
        this.checkedLabel,
        this.progressBar,
        this.hintLabel,
        this.elapsedCaptionLabel,
        this.elapsedLabel,
        this.remainingLabel,
        this.memoryLabel});
        this.statusStrip.Location = new System.Drawing.Point(2, 589);
        this.statusStrip.Name = "";
        this.statusStrip.RenderMode = ToolStripRenderMode.Professional;
        this.statusStrip.Size = new System.Drawing.Size(836, 34);
        this.statusStrip.TabIndex = 7;
        // 
        // groupsCaptionLabel
        // 
        this.groupsCaptionLabel.Name = "";
        this.groupsCaptionLabel.Size = new System.Drawing.Size(33, 29);
        this.groupsCaptionLabel.Tag = StringTable.Get(720);
        this.groupsCaptionLabel.Text = StringTable.Get(34);
        // 
        // groupsLabel
        // 
        this.groupsLabel.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
        this.groupsLabel.BorderStyle = Border3DStyle.SunkenInner;
        this.groupsLabel.Name = "";
        this.groupsLabel.Size = new System.Drawing.Size(23, 29);
        this.groupsLabel.Text = StringTable.Get(867);
        this.groupsLabel.Click += new System.EventHandler(OnCountLabelHover);
        this.groupsLabel.MouseHover += new System.EventHandler(OnCountLabelHover);
        // 
        // filesLabel
        // 
        this.filesLabel.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
        this.filesLabel.BorderStyle = Border3DStyle.SunkenInner;
        this.filesLabel.Name = "";
        this.filesLabel.Size = new System.Drawing.Size(23, 29);
        this.filesLabel.Text = StringTable.Get(867);
        this.filesLabel.Click += new System.EventHandler(OnCountLabelHover);
        this.filesLabel.MouseHover += new System.EventHandler(OnCountLabelHover);
        // 
        // sizeCaptionLabel
        // 
        this.sizeCaptionLabel.Name = "";
        this.sizeCaptionLabel.Size = new System.Drawing.Size(54, 29);
        this.sizeCaptionLabel.Tag = StringTable.Get(868);
        this.sizeCaptionLabel.Text = StringTable.Get(869);
        // 
        // sizeLabel
        // 
        this.sizeLabel.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
        this.sizeLabel.BorderStyle = Border3DStyle.SunkenInner;
        this.sizeLabel.Name = "";
        this.sizeLabel.Size = new System.Drawing.Size(23, 29);
        this.sizeLabel.Text = StringTable.Get(867);
        // 
        // selectedLabel
        // 
        this.selectedLabel.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
        this.selectedLabel.BorderStyle = Border3DStyle.SunkenInner;
        this.selectedLabel.Name = "";
        this.selectedLabel.Size = new System.Drawing.Size(23, 29);
        this.selectedLabel.Text = StringTable.Get(867);
        // 
        // checkedCaptionLabel
        // 
        this.checkedCaptionLabel.Name = "";
        this.checkedCaptionLabel.Size = new System.Drawing.Size(89, 29);
        this.checkedCaptionLabel.Tag = StringTable.Get(870);
        this.checkedCaptionLabel.Text = StringTable.Get(871);
        // 
        // checkedLabel
        // 
        this.checkedLabel.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
        this.checkedLabel.BorderStyle = Border3DStyle.SunkenInner;
        this.checkedLabel.Name = "";
        this.checkedLabel.Size = new System.Drawing.Size(23, 29);
        this.checkedLabel.Text = StringTable.Get(867);
        this.checkedLabel.Click += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                this.ShowCheckedSummary(20000);
            });
        this.checkedLabel.MouseHover += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                this.ShowCheckedSummary(6000);
            });
        // 
        // progressBar
        // 
        this.progressBar.AutoSize = false;
        this.progressBar.Maximum = 1000;
        this.progressBar.Name = "";
        this.progressBar.Size = new System.Drawing.Size(201, 28);
        this.progressBar.Visible = false;
        this.progressBar.VisibleChanged += new System.EventHandler(ResizeSidePanel);
        // 
        // hintLabel
        // 
        this.hintLabel.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
        this.hintLabel.BorderStyle = Border3DStyle.SunkenOuter;
        this.hintLabel.ForeColor = System.Drawing.Color.DarkBlue;
        this.hintLabel.Name = "";
        this.hintLabel.Size = new System.Drawing.Size(396, 29);
        this.hintLabel.Spring = true;
        this.hintLabel.TextAlign = ContentAlignment.MiddleLeft;
        this.hintLabel.Click += new System.EventHandler(ToggleHiddenPanelOnModifiers);
        // 
        // elapsedCaptionLabel
        // 
        this.elapsedCaptionLabel.Name = "";
        this.elapsedCaptionLabel.Size = new System.Drawing.Size(83, 29);
        this.elapsedCaptionLabel.Tag = StringTable.Get(872);
        this.elapsedCaptionLabel.Text = StringTable.Get(873);
        // 
        // elapsedLabel
        // 
        this.elapsedLabel.AutoSize = false;
        this.elapsedLabel.Name = "";
        this.elapsedLabel.Size = new System.Drawing.Size(51, 29);
        this.elapsedLabel.Text = StringTable.Get(874);
        // 
        // remainingLabel
        // 
        this.remainingLabel.Name = "";
        this.remainingLabel.Size = new System.Drawing.Size(13, 29);
        this.remainingLabel.Text = "0";
        this.remainingLabel.Visible = false;
        // 
        // memoryLabel
        // 
        this.memoryLabel.AccessibleName = StringTable.Get(875);
        this.memoryLabel.Name = "";
        this.memoryLabel.Size = new System.Drawing.Size(19, 29);
        this.memoryLabel.Text = StringTable.Get(867);
        this.memoryLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        this.memoryLabel.Visible = false;
        this.memoryLabel.Click += new System.EventHandler(ToggleHiddenPanelOnModifiers);
        // 
        // refreshTimer
        // 
        this.refreshTimer.Enabled = true;
        this.refreshTimer.Interval = 500;
        this.refreshTimer.Tick += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                if (this.fileList.NeedsRefresh && this.resultsGrid.RowCount > 0)
                    this.RefreshRows();
                if (this.memoryLabel.Visible)
                {
                    int gen0Count = System.GC.CollectionCount(0);
                    if (gen0Count != this.lastGcCount)
                    {
                        this.memoryLabel.Text = string.Format(CultureInfo.InvariantCulture, StringTable.Get(743), System.GC.CollectionCount(2), System.GC.CollectionCount(1), gen0Count, System.GC.GetTotalMemory(false) / 1024);
                        this.lastGcCount = gen0Count;
                    }
                }
                this.Text = this.windowTitle;
            });
        // 
        // completeGroupsCheckBox
        // 
        this.completeGroupsCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
        this.completeGroupsCheckBox.AutoSize = true;
        this.completeGroupsCheckBox.Enabled = false;
        this.completeGroupsCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.completeGroupsCheckBox.Location = new System.Drawing.Point(3, 73);
        this.completeGroupsCheckBox.Name = "";
        this.completeGroupsCheckBox.Size = new System.Drawing.Size(292, 17);
        this.completeGroupsCheckBox.TabIndex = 8;
        this.completeGroupsCheckBox.Tag = StringTable.Get(876);
        this.completeGroupsCheckBox.Text = StringTable.Get(877);
        this.toolTip.SetToolTip(this.completeGroupsCheckBox, StringTable.Get(878));
        this.completeGroupsCheckBox.UseVisualStyleBackColor = true;
        this.completeGroupsCheckBox.CheckedChanged += new System.EventHandler(OnOptionCheckChanged);
        // 
        // logTextBox
        // 
        this.logTextBox.BackColor = System.Drawing.SystemColors.Window;
        this.logTextBox.Dock = DockStyle.Fill;
        this.logTextBox.Location = new System.Drawing.Point(0, 0);
        this.logTextBox.Multiline = true;
        this.logTextBox.Name = "";
        this.logTextBox.ReadOnly = true;
        this.logTextBox.ScrollBars = ScrollBars.Vertical;
        this.logTextBox.Size = new System.Drawing.Size(836, 57);
        this.logTextBox.TabIndex = 9;
        this.logTextBox.TextChanged += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                bool logEmpty = this.logMessages.Count == 0;
                if (this.mainSplit.Panel2Collapsed && !logEmpty)
                    this.mainSplit.SplitterDistance = System.Math.Max(0, this.mainSplit.Height - 50);
                this.mainSplit.Panel2Collapsed = logEmpty;
            });
        // 
        // mainSplit
        // 
        this.mainSplit.Dock = DockStyle.Fill;
        this.mainSplit.FixedPanel = FixedPanel.Panel1;
        this.mainSplit.Location = new System.Drawing.Point(2, 58);
        this.mainSplit.Name = "";
        this.mainSplit.Orientation = Orientation.Horizontal;
        // mainSplit.Panel1
        this.mainSplit.Panel1.Controls.Add(this.gridContainer);
        this.mainSplit.Panel1MinSize = 300;
        // mainSplit.Panel2
        this.mainSplit.Panel2.Controls.Add(this.closeLogButton);
        this.mainSplit.Panel2.Controls.Add(this.logTextBox);
        this.mainSplit.Panel2MinSize = 40;
        this.mainSplit.Size = new System.Drawing.Size(836, 437);
        this.mainSplit.SplitterDistance = 375;
        this.mainSplit.SplitterWidth = 5;
        this.mainSplit.TabIndex = 10;
        this.mainSplit.SplitterMoved += new System.Windows.Forms.SplitterEventHandler((System.Object sender, System.Windows.Forms.SplitterEventArgs e) =>
            {
                if (!this.mainSplit.Panel2Collapsed)
                    this.logPanelHeight = this.mainSplit.Panel2.Height;
            });
        // 
        // gridContainer
        // 
        // gridContainer.BottomToolStripPanel
        this.gridContainer.BottomToolStripPanel.RenderMode = ToolStripRenderMode.System;
        this.gridContainer.BottomToolStripPanel.Tag = "B";
        // gridContainer.ContentPanel
        this.gridContainer.ContentPanel.Controls.Add(this.emptyLabel);
        this.gridContainer.ContentPanel.Controls.Add(this.gridPanel);
        this.gridContainer.ContentPanel.Size = new System.Drawing.Size(811, 350);
        this.gridContainer.Dock = DockStyle.Fill;
        // gridContainer.LeftToolStripPanel
        this.gridContainer.LeftToolStripPanel.Controls.Add(this.sideToolStrip);
        this.gridContainer.LeftToolStripPanel.RenderMode = ToolStripRenderMode.System;
        this.gridContainer.LeftToolStripPanel.Tag = "L";
        this.gridContainer.Location = new System.Drawing.Point(0, 0);
        this.gridContainer.Name = "";
        // gridContainer.RightToolStripPanel
        this.gridContainer.RightToolStripPanel.RenderMode = ToolStripRenderMode.System;
        this.gridContainer.RightToolStripPanel.Tag = "R";
        this.gridContainer.Size = new System.Drawing.Size(836, 375);
        this.gridContainer.TabIndex = 7;
        // gridContainer.TopToolStripPanel
        this.gridContainer.TopToolStripPanel.RenderMode = ToolStripRenderMode.System;
        this.gridContainer.TopToolStripPanel.Tag = "T";
        // 
        // emptyLabel
        // 
        this.emptyLabel.AutoSize = true;
        this.emptyLabel.Location = new System.Drawing.Point(22, 30);
        this.emptyLabel.Name = "";
        this.emptyLabel.Size = new System.Drawing.Size(35, 13);
        this.emptyLabel.TabIndex = 6;
        this.emptyLabel.Text = StringTable.Get(879);
        this.emptyLabel.Visible = false;
        // 
        // gridPanel
        // 
        this.gridPanel.Controls.Add(this.filterBar);
        this.gridPanel.Controls.Add(this.resultsGrid);
        this.gridPanel.Dock = DockStyle.Fill;
        this.gridPanel.Location = new System.Drawing.Point(0, 0);
        this.gridPanel.Name = "";
        this.gridPanel.Padding = new Padding(2);
        this.gridPanel.Size = new System.Drawing.Size(811, 350);
        this.gridPanel.TabIndex = 8;
        // 
        // filterBar
        // 
        this.filterBar.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.filterBar.BackColor = System.Drawing.SystemColors.Control;
        this.filterBar.ContextMenuStrip = this.filterContextMenu;
        this.filterBar.Controls.Add(this.filterIcon);
        this.filterBar.Controls.Add(this.filterEditorPanel);
        this.filterBar.Location = new System.Drawing.Point(2, 22);
        this.filterBar.Margin = new Padding(3, 0, 3, 3);
        this.filterBar.Name = "";
        this.filterBar.Size = new System.Drawing.Size(787, 26);
        this.filterBar.TabIndex = 7;
        this.filterBar.Visible = false;
        // 
        // filterContextMenu
        // 
        this.filterContextMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
        this.filterContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.clearFiltersMenuItem});
        this.filterContextMenu.Name = "";
        this.filterContextMenu.Size = new System.Drawing.Size(153, 30);
        this.filterContextMenu.Opening += new System.ComponentModel.CancelEventHandler((System.Object sender, System.ComponentModel.CancelEventArgs e) =>
            {
                this.clearFiltersMenuItem.Enabled = this.GetActiveFilterItems().Any();
            });
        // 
        // clearFiltersMenuItem
        // 
        this.clearFiltersMenuItem.Image = Images.star3_Image;
        this.clearFiltersMenuItem.Name = "";
        this.clearFiltersMenuItem.Size = new System.Drawing.Size(152, 26);
        this.clearFiltersMenuItem.Tag = StringTable.Get(880);
        this.clearFiltersMenuItem.Text = StringTable.Get(881);
        this.clearFiltersMenuItem.Click += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                this.OnClearFilterClicked(sender, e);
                foreach (CellItem each in this.filterRow.GetItems())
                {
                    each.Value = null;
                    each.Operator = each is NameFilterItem ? FilterOperator.Text : FilterOperator.None;
                }
                this.ApplyFilters();
            });
        // 
        // filterIcon
        // 
        this.filterIcon.ContextMenuStrip = this.filterContextMenu;
        this.filterIcon.Image = Images.star4_Image;
        this.filterIcon.Location = new System.Drawing.Point(8, 0);
        this.filterIcon.Name = "";
        this.filterIcon.Padding = new Padding(0, 1, 0, 0);
        this.filterIcon.Size = new System.Drawing.Size(26, 26);
        this.filterIcon.TabIndex = 4;
        this.filterIcon.TabStop = false;
        this.filterIcon.Click += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                this.filterIcon.ContextMenuStrip?.Show(Cursor.Position);
            });
        // 
        // filterEditorPanel
        // 
        this.filterEditorPanel.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                    | System.Windows.Forms.AnchorStyles.Left) 
                    | System.Windows.Forms.AnchorStyles.Right));
        this.filterEditorPanel.BackColor = System.Drawing.Color.Transparent;
        this.filterEditorPanel.Controls.Add(this.filterLayout);
        this.filterEditorPanel.Location = new System.Drawing.Point(63, 0);
        this.filterEditorPanel.Margin = new Padding(3, 0, 3, 3);
        this.filterEditorPanel.Name = "";
        this.filterEditorPanel.Size = new System.Drawing.Size(694, 26);
        this.filterEditorPanel.TabIndex = 0;
        // 
        // filterLayout
        // 
        this.filterLayout.BackColor = System.Drawing.Color.Transparent;
        this.filterLayout.ColumnCount = 8;
        this.filterLayout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
        this.filterLayout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
        this.filterLayout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
        this.filterLayout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
        this.filterLayout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
        this.filterLayout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
        this.filterLayout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
        this.filterLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 220f));
        this.filterLayout.ContextMenuStrip = this.filterContextMenu;
        this.filterLayout.Controls.Add(this.filterLabel, 0, 0);
        this.filterLayout.Controls.Add(this.filterOperatorComboBox, 1, 0);
        this.filterLayout.Controls.Add(this.filterTextBox, 2, 0);
        this.filterLayout.Controls.Add(this.sizeFilterPanel, 3, 0);
        this.filterLayout.Controls.Add(this.dateFilterPicker, 5, 0);
        this.filterLayout.Controls.Add(this.attributeFilterComboBox, 4, 0);
        this.filterLayout.Controls.Add(this.applyFilterButton, 7, 0);
        this.filterLayout.Controls.Add(this.clearFilterButton, 6, 0);
        this.filterLayout.Dock = DockStyle.Fill;
        this.filterLayout.Location = new System.Drawing.Point(0, 0);
        this.filterLayout.Margin = new Padding(25, 0, 3, 3);
        this.filterLayout.Name = "";
        this.filterLayout.RowCount = 1;
        this.filterLayout.RowStyles.Add(new RowStyle());
        this.filterLayout.Size = new System.Drawing.Size(694, 26);
        this.filterLayout.TabIndex = 0;
        // 
        // filterLabel
        // 
        this.filterLabel.AutoSize = true;
        this.filterLabel.Location = new System.Drawing.Point(25, 1);
        this.filterLabel.Margin = new Padding(25, 1, 10, 0);
        this.filterLabel.Name = "";
        this.filterLabel.Padding = new Padding(0, 4, 0, 0);
        this.filterLabel.Size = new System.Drawing.Size(42, 17);
        this.filterLabel.TabIndex = 0;
        this.filterLabel.Tag = StringTable.Get(882);
        this.filterLabel.Text = StringTable.Get(882);
        this.filterLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // filterOperatorComboBox
        // 
        this.filterOperatorComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.filterOperatorComboBox.FormattingEnabled = true;
        this.filterOperatorComboBox.Location = new System.Drawing.Point(80, 2);
        this.filterOperatorComboBox.Margin = new Padding(3, 2, 3, 3);
        this.filterOperatorComboBox.Name = "";
        this.filterOperatorComboBox.Size = new System.Drawing.Size(50, 21);
        this.filterOperatorComboBox.TabIndex = 3;
        this.filterOperatorComboBox.SelectedIndexChanged += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                if (this.activeFilter == null) return;
                FilterOperator selectedOperator = this.activeFilter.Operators.FirstOrDefault(op => FilterOperatorNames.GetName(op) == StringUtil.AsString(this.filterOperatorComboBox.SelectedItem));
                if (this.activeFilter.Operator != selectedOperator)
                {
                    this.activeFilter.Operator = selectedOperator;
                    this.ApplyFilters();
                }
            });
        // 
        // filterTextBox
        // 
        this.filterTextBox.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)
                    | System.Windows.Forms.AnchorStyles.Left));
        this.filterTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.filterTextBox.Location = new System.Drawing.Point(136, 2);
        this.filterTextBox.Margin = new Padding(3, 2, 3, 3);
        this.filterTextBox.MinimumSize = new System.Drawing.Size(2, 21);
        this.filterTextBox.Name = "";
        this.filterTextBox.Size = new System.Drawing.Size(50, 20);
        this.filterTextBox.TabIndex = 1;
        this.filterTextBox.Tag = StringTable.Get(883);
        this.filterTextBox.Text = StringTable.Get(884);
        this.filterTextBox.TextChanged += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                if (this.activeFilter == null) return;
                if (StringUtil.AsString(this.activeFilter.Value) != this.filterTextBox.Text)
                {
                    this.activeFilter.Value = this.filterTextBox.Text;
                    if (StringUtil.HasText(this.filterTextBox.Text) && this.activeFilter.Operator == FilterOperator.None)
                    {
                        this.activeFilter.Operator = FilterOperator.Text;
                        this.filterOperatorComboBox.SelectedItem = FilterOperatorNames.GetName(this.activeFilter.Operator);
                    }
                    this.ApplyFilters();
                }
            });
        // 
        // sizeFilterPanel
        // 
        this.sizeFilterPanel.AutoSize = true;
        this.sizeFilterPanel.Controls.Add(this.sizeFilterLayout);
        this.sizeFilterPanel.Location = new System.Drawing.Point(189, 0);
        this.sizeFilterPanel.Margin = new Padding(0);
        this.sizeFilterPanel.Name = "";
        this.sizeFilterPanel.Size = new System.Drawing.Size(145, 26);
        this.sizeFilterPanel.TabIndex = 3;
        // 
        // sizeFilterLayout
        // 
        this.sizeFilterLayout.AutoSize = true;
        this.sizeFilterLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.sizeFilterLayout.ColumnCount = 2;
        this.sizeFilterLayout.ColumnStyles.Add(new ColumnStyle());
        this.sizeFilterLayout.ColumnStyles.Add(new ColumnStyle());
        this.sizeFilterLayout.Controls.Add(this.sizeFilterValue, 0, 0);
        this.sizeFilterLayout.Controls.Add(this.sizeUnitComboBox, 1, 0);
        this.sizeFilterLayout.Location = new System.Drawing.Point(0, 0);
        this.sizeFilterLayout.Margin = new Padding(0);
        this.sizeFilterLayout.Name = "";
        this.sizeFilterLayout.RowCount = 1;
        this.sizeFilterLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        this.sizeFilterLayout.Size = new System.Drawing.Size(145, 26);
        this.sizeFilterLayout.TabIndex = 0;
        // 
        // sizeFilterValue
        // 
        this.sizeFilterValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.sizeFilterValue.DecimalPlaces = 3;
        this.sizeFilterValue.Location = new System.Drawing.Point(2, 2);
        this.sizeFilterValue.Margin = new Padding(2, 2, 2, 0);
        this.sizeFilterValue.Maximum = new decimal(new int[] {
        1215752192,
        23,
        0,
        0});
        this.sizeFilterValue.Name = "";
        this.sizeFilterValue.Size = new System.Drawing.Size(85, 20);
        this.sizeFilterValue.TabIndex = 1;
        this.sizeFilterValue.ThousandsSeparator = true;
        this.sizeFilterValue.ValueChanged += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                if (this.activeFilter == null || this.sizeUnitComboBox.SelectedIndex <= -1) return;
                decimal sizeInBytes = this.sizeFilterValue.Value;
                int[] unitFactors = new int[]{ 1, 1024, 1048576, 1073741824 };
                sizeInBytes *= unitFactors[Math.Min(this.sizeUnitComboBox.SelectedIndex, unitFactors.Length - 1)];
                if ((decimal?)(this.activeFilter.Value as long?) != sizeInBytes)
                {
                    this.activeFilter.Value = (long)sizeInBytes;
                    this.ApplyFilters();
                }
            });
        // 
        // sizeUnitComboBox
        // 
        this.sizeUnitComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.sizeUnitComboBox.FormattingEnabled = true;
        this.sizeUnitComboBox.Items.AddRange(new object[] { "B", StringTable.Get(885), StringTable.Get(886), StringTable.Get(887) });
        this.sizeUnitComboBox.Location = new System.Drawing.Point(92, 2);
        this.sizeUnitComboBox.Margin = new Padding(3, 2, 3, 3);
        this.sizeUnitComboBox.Name = "";
        this.sizeUnitComboBox.Size = new System.Drawing.Size(50, 21);
        this.sizeUnitComboBox.TabIndex = 2;
        this.sizeUnitComboBox.Tag = StringTable.Get(888);
        this.sizeUnitComboBox.SelectedIndexChanged += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                if (this.activeFilter == null || this.sizeUnitComboBox.SelectedIndex <= -1) return;
                int[] unitFactors = new int[]{ 1, 1024, 1048576, 1073741824 };
                int unitFactor = unitFactors[Math.Min(this.sizeUnitComboBox.SelectedIndex, unitFactors.Length - 1)];
                long sizeInBytes = (this.activeFilter.Value as long?).GetValueOrDefault();
                this.sizeFilterValue.DecimalPlaces = (unitFactor == 1) ? 0 : 3;
                this.sizeFilterValue.Value = (decimal)sizeInBytes / unitFactor;
            });
        // 
        // dateFilterPicker
        // 
        this.dateFilterPicker.CustomFormat = StringTable.Get(889);
        this.dateFilterPicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
        this.dateFilterPicker.Location = new System.Drawing.Point(413, 3);
        this.dateFilterPicker.MinDate = new DateTime(1980, 1, 1, 0, 0, 0, 0);
        this.dateFilterPicker.Name = "";
        this.dateFilterPicker.Size = new System.Drawing.Size(138, 20);
        this.dateFilterPicker.TabIndex = 1;
        this.dateFilterPicker.ValueChanged += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                if (this.activeFilter == null) return;
                System.DateTime value = this.dateFilterPicker.Value;
                this.activeFilter.Value = value;
                this.ApplyFilters();
            });
        // 
        // attributeFilterComboBox
        // 
        this.attributeFilterComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.attributeFilterComboBox.FormattingEnabled = true;
        this.attributeFilterComboBox.Location = new System.Drawing.Point(337, 2);
        this.attributeFilterComboBox.Margin = new Padding(3, 2, 3, 3);
        this.attributeFilterComboBox.Name = "";
        this.attributeFilterComboBox.Size = new System.Drawing.Size(70, 21);
        this.attributeFilterComboBox.TabIndex = 1;
        this.attributeFilterComboBox.SelectedIndexChanged += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                if (this.activeFilter == null || this.attributeFilterComboBox.SelectedIndex < 0) return;
                if (!(this.activeFilter is ExtensionFilterItem))
                {
                    string attributeText = StringUtil.AsString(this.attributeFilterComboBox.SelectedItem);
                    this.activeFilter.Value = attributeText;
                    this.ApplyFilters();
                }
                else
                    this.OnAttributeFilterChanged(sender, e);
            });
        this.attributeFilterComboBox.TextUpdate += new System.EventHandler(OnAttributeFilterChanged);
        // 
        // applyFilterButton
        // 
        this.applyFilterButton.AutoSize = true;
        this.applyFilterButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.applyFilterButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.applyFilterButton.Image = Images.star2_Image;
        this.applyFilterButton.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
        this.applyFilterButton.Location = new System.Drawing.Point(594, 2);
        this.applyFilterButton.Margin = new Padding(4, 2, 4, 3);
        this.applyFilterButton.Name = "";
        this.applyFilterButton.Size = new System.Drawing.Size(79, 25);
        this.applyFilterButton.TabIndex = 4;
        this.applyFilterButton.Tag = StringTable.Get(890);
        this.applyFilterButton.Text = StringTable.Get(891);
        this.applyFilterButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.applyFilterButton.UseVisualStyleBackColor = true;
        this.applyFilterButton.SizeChanged += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                this.clearFilterButton.Height = this.applyFilterButton.Height;
                this.filterTextBox.MinimumSize = new System.Drawing.Size(this.filterTextBox.MinimumSize.Width, this.applyFilterButton.Height - 2);
                this.filterOperatorComboBox.MinimumSize = new System.Drawing.Size(0, this.applyFilterButton.Height);
                this.dateFilterPicker.MinimumSize = new System.Drawing.Size(0, this.applyFilterButton.Height);
                this.sizeFilterValue.MinimumSize = new System.Drawing.Size(0, this.applyFilterButton.Height);
            });
        this.applyFilterButton.Click += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                if (this.activeFilter == null) return;
                this.activeFilter.Commit();
                this.ApplyFilters(); this.RefreshCommandStates(); this.HideFilterBar();
            });
        // 
        // clearFilterButton
        // 
        this.clearFilterButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.clearFilterButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.clearFilterButton.Image = Images.button_star_11_Image;
        this.clearFilterButton.Location = new System.Drawing.Point(558, 2);
        this.clearFilterButton.Margin = new Padding(4, 2, 4, 3);
        this.clearFilterButton.Name = "";
        this.clearFilterButton.Size = new System.Drawing.Size(28, 23);
        this.clearFilterButton.TabIndex = 5;
        this.toolTip.SetToolTip(this.clearFilterButton, StringTable.Get(553));
        this.clearFilterButton.UseVisualStyleBackColor = true;
        this.clearFilterButton.Click += new System.EventHandler(OnClearFilterClicked);
        // 
        // sideToolStrip
        // 
        this.sideToolStrip.Dock = DockStyle.None;
        this.sideToolStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
        this.sideToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.anchorRuleButton});
        this.sideToolStrip.Location = new System.Drawing.Point(0, 4);
        this.sideToolStrip.Name = "";
        this.sideToolStrip.RenderMode = ToolStripRenderMode.Professional;
        this.sideToolStrip.Size = new System.Drawing.Size(25, 38);
        this.sideToolStrip.TabIndex = 6;
        // 
        // anchorRuleButton
        // 
        this.anchorRuleButton.BackColor = System.Drawing.SystemColors.Control;
        this.anchorRuleButton.CheckOnClick = true;
        this.anchorRuleButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        this.anchorRuleButton.Image = Images.Relations_Image;
        this.anchorRuleButton.ImageTransparentColor = System.Drawing.Color.Magenta;
        this.anchorRuleButton.Name = "";
        this.anchorRuleButton.Size = new System.Drawing.Size(23, 24);
        this.anchorRuleButton.Tag = StringTable.Get(892);
        this.anchorRuleButton.Text = StringTable.Get(893);
        this.anchorRuleButton.CheckedChanged += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                bool toggleState = this.anchorRuleButton.Checked;
                this.anchorRuleButton.Image = toggleState ? Images.replace_Image : Images.Relations_Image;
                this.fileList.UseAnchorRule = toggleState;
            });
        // 
        // closeLogButton
        // 
        this.closeLogButton.Anchor = ((AnchorStyles) (AnchorStyles.Top | AnchorStyles.Right));
        this.closeLogButton.Image = Images.IMG_20220920_134303;
        this.closeLogButton.Location = new System.Drawing.Point(801, 2);
        this.closeLogButton.Name = "";
        this.closeLogButton.Size = new System.Drawing.Size(14, 14);
        this.closeLogButton.TabIndex = 10;
        this.closeLogButton.UseVisualStyleBackColor = true;
        this.closeLogButton.Click += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                this.logMessages.Clear(); this.logTextBox.Text = string.Empty; this.mainSplit.Panel2Collapsed = true;
            });
        // 
        // hideFlaggedCheckBox
        // 
        this.hideFlaggedCheckBox.Anchor = ((AnchorStyles) (AnchorStyles.Bottom | AnchorStyles.Left));
        this.hideFlaggedCheckBox.AutoSize = true;
        this.hideFlaggedCheckBox.Enabled = false;
        this.hideFlaggedCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.hideFlaggedCheckBox.Location = new System.Drawing.Point(3, 50);
        this.hideFlaggedCheckBox.Name = "";
        this.hideFlaggedCheckBox.Size = new System.Drawing.Size(188, 17);
        this.hideFlaggedCheckBox.TabIndex = 11;
        this.hideFlaggedCheckBox.Tag = StringTable.Get(894);
        this.hideFlaggedCheckBox.Text = StringTable.Get(895);
        this.toolTip.SetToolTip(this.hideFlaggedCheckBox, StringTable.Get(896));
        this.hideFlaggedCheckBox.UseVisualStyleBackColor = true;
        this.hideFlaggedCheckBox.CheckedChanged += new System.EventHandler(OnOptionCheckChanged);
        this.saveResultsDialog.DefaultExt = StringTable.Get(897);
        this.saveResultsDialog.Filter = StringTable.Get(898);
        this.openResultsDialog.Filter = StringTable.Get(899);
        // 
        // newSearchButton
        // 
        this.newSearchButton.Image = Images.arrowmixedDM;
        this.newSearchButton.ImageTransparentColor = System.Drawing.Color.White;
        this.newSearchButton.Name = "";
        this.newSearchButton.Size = new System.Drawing.Size(102, 24);
        this.newSearchButton.Tag = StringTable.Get(900);
        this.newSearchButton.Text = StringTable.Get(901);
        this.newSearchButton.Click += new System.EventHandler(OnNewSearchClicked);
        // 
        // toolbarSeparator1
        // 
        this.toolbarSeparator1.Name = "";
        this.toolbarSeparator1.Size = new System.Drawing.Size(6, 27);
        // 
        // findButton
        // 
        this.findButton.Image = Images.computer;
        this.findButton.ImageTransparentColor = System.Drawing.Color.Magenta;
        this.findButton.Name = "";
        this.findButton.Size = new System.Drawing.Size(97, 24);
        this.findButton.Tag = StringTable.Get(902);
        this.findButton.Text = StringTable.Get(903);
        this.findButton.ToolTipText = StringTable.Get(904);
        this.findButton.Click += new System.EventHandler(OnFindClicked);
        this.findButton.MouseEnter += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                TypeConverter keysConverter = TypeDescriptor.GetConverter(typeof(Keys));
                string shortcutText = "(" + keysConverter.ConvertToString(Keys.F | Keys.Control) + ")";
                if (StringUtil.HasText(findButton.ToolTipText) && !findButton.ToolTipText.Contains(shortcutText))
                {
                    findButton.ToolTipText += " " + shortcutText;
                }
            });
        // 
        // toolbarSeparator2
        // 
        this.toolbarSeparator2.Name = "";
        this.toolbarSeparator2.Size = new System.Drawing.Size(6, 27);
        // 
        // updateButton
        // 
        this.updateButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
        this.updateButton.Image = Images.Properties_Image;
        this.updateButton.ImageTransparentColor = System.Drawing.Color.White;
        this.updateButton.Name = "";
        this.updateButton.Size = new System.Drawing.Size(165, 24);
        this.updateButton.Tag = StringTable.Get(905);
        this.updateButton.Text = StringTable.Get(906);
        this.updateButton.TextDirection = ToolStripTextDirection.Horizontal;
        this.updateButton.Click += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                this.OfferUpdate();
            });
        this.updateButton.TextChanged += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                if (updateButton.Text == Messages.UpdateAvailable)
                    updateButton.ToolTipText = string.Format(CultureInfo.InvariantCulture, Messages.UpdateToolTipFormat, VersionFormatter.FormatVersion(updater.LatestVersion));
            });
        // 
        // mainToolStrip
        // 
        this.mainToolStrip.GripStyle = ToolStripGripStyle.Hidden;
        this.mainToolStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
        this.mainToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.toolbarSeparator0,
        this.newSearchButton,
        this.toolbarSeparator1,
        this.updateButton,
        this.showCheckedButton,
        this.toolbarSeparator3,
        this.actionLabel,
        this.actionDropDown,
        this.toolbarSeparator2,
        this.findButton,
        this.toolbarSeparator4,
        this.logButton,
        this.toolbarSeparator5,
        this.toolWindowButton});
        this.mainToolStrip.Location = new System.Drawing.Point(2, 31);
        this.mainToolStrip.Name = "";
        this.mainToolStrip.RenderMode = ToolStripRenderMode.Professional;
        this.mainToolStrip.Size = new System.Drawing.Size(836, 27);
        this.mainToolStrip.TabIndex = 13;
        // 
        // toolbarSeparator0
        // 
        this.toolbarSeparator0.Name = "";
        this.toolbarSeparator0.Size = new System.Drawing.Size(6, 27);
        // 
        // showCheckedButton
        // 
        this.showCheckedButton.CheckOnClick = true;
        this.showCheckedButton.Image = Images.star4_Image;
        this.showCheckedButton.ImageTransparentColor = System.Drawing.Color.Magenta;
        this.showCheckedButton.Name = "";
        this.showCheckedButton.Size = new System.Drawing.Size(122, 24);
        this.showCheckedButton.Tag = StringTable.Get(907);
        this.showCheckedButton.Text = StringTable.Get(908);
        this.showCheckedButton.CheckedChanged += new System.EventHandler(ToggleCheckedImage);
        // 
        // toolbarSeparator3
        // 
        this.toolbarSeparator3.Name = "";
        this.toolbarSeparator3.Size = new System.Drawing.Size(6, 27);
        // 
        // actionLabel
        // 
        this.actionLabel.Name = "";
        this.actionLabel.Size = new System.Drawing.Size(97, 24);
        this.actionLabel.Tag = StringTable.Get(909);
        this.actionLabel.Text = StringTable.Get(910);
        // 
        // actionDropDown
        // 
        this.actionDropDown.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.actionMenuItem,
        this.actionDangerMenuItem});
        this.actionDropDown.ForeColor = System.Drawing.Color.Blue;
        this.actionDropDown.Image = Images.stopwatch2;
        this.actionDropDown.ImageTransparentColor = System.Drawing.Color.Magenta;
        this.actionDropDown.Name = "";
        this.actionDropDown.Size = new System.Drawing.Size(90, 24);
        this.actionDropDown.Tag = StringTable.Get(911);
        this.actionDropDown.Text = StringTable.Get(911);
        // 
        // actionMenuItem
        // 
        this.actionMenuItem.ForeColor = System.Drawing.Color.Blue;
        this.actionMenuItem.Image = Images.stopwatch2;
        this.actionMenuItem.Name = "";
        this.actionMenuItem.Size = new System.Drawing.Size(124, 22);
        this.actionMenuItem.Tag = StringTable.Get(911);
        this.actionMenuItem.Text = StringTable.Get(911);
        this.actionMenuItem.ToolTipText = resources.GetString(StringTable.Get(912));
        this.actionMenuItem.Click += new System.EventHandler(RunMenuCommand);
        // 
        // actionDangerMenuItem
        // 
        this.actionDangerMenuItem.ForeColor = System.Drawing.Color.Red;
        this.actionDangerMenuItem.Image = Images.bug;
        this.actionDangerMenuItem.Name = "";
        this.actionDangerMenuItem.Size = new System.Drawing.Size(124, 22);
        this.actionDangerMenuItem.Tag = StringTable.Get(913);
        this.actionDangerMenuItem.Text = StringTable.Get(913);
        this.actionDangerMenuItem.ToolTipText = resources.GetString(StringTable.Get(914));
        this.actionDangerMenuItem.Click += new System.EventHandler(RunMenuCommand);
        // 
        // toolbarSeparator4
        // 
        this.toolbarSeparator4.Name = "";
        this.toolbarSeparator4.Size = new System.Drawing.Size(6, 27);
        // 
        // logButton
        // 
        this.logButton.Image = Images.ToolsAdjustImage;
        this.logButton.ImageTransparentColor = System.Drawing.Color.Magenta;
        this.logButton.Name = "";
        this.logButton.Size = new System.Drawing.Size(51, 24);
        this.logButton.Tag = StringTable.Get(915);
        this.logButton.Text = StringTable.Get(915);
        this.logButton.Click += new System.EventHandler(ToggleLogWindow);
        // 
        // toolbarSeparator5
        // 
        this.toolbarSeparator5.Name = "";
        this.toolbarSeparator5.Size = new System.Drawing.Size(6, 27);
        // 
        // toolWindowButton
        // 
        this.toolWindowButton.Image = Images.arrowgreenDM;
        this.toolWindowButton.ImageTransparentColor = System.Drawing.Color.Magenta;
        this.toolWindowButton.Name = "";
        this.toolWindowButton.Size = new System.Drawing.Size(78, 24);
        this.toolWindowButton.Tag = StringTable.Get(916);
        this.toolWindowButton.Text = StringTable.Get(916);
        this.toolWindowButton.Click += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                if (this.toolWindow == null)
                {
                    this.toolWindow = new OwnedToolWindow(this.fileList);
                    this.toolWindow.Location = new Point(this.Location.X + this.Size.Width - this.toolWindow.Size.Width - 10, this.Location.Y + this.mainSplit.Location.Y);
                    this.AddOwnedForm(this.toolWindow);
                }
                this.toolWindow.Show();
            });
        this.toolTip.IsBalloon = true;
        this.toolTip.ShowAlways = true;
        // 
        // mainMenu
        // 
        this.mainMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
        this.mainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.fileMenu,
        this.menuSeparator1,
        this.checkMenu,
        this.uncheckMenu,
        this.groupMenu,
        this.viewDropDown,
        this.menuSeparator2,
        this.settingsMenu,
        this.menuSeparator3,
        this.helpMenu,
        this.debugMenu});
        this.mainMenu.LayoutStyle = ToolStripLayoutStyle.Flow;
        this.mainMenu.Location = new System.Drawing.Point(2, 0);
        this.mainMenu.Name = "";
        this.mainMenu.Padding = new Padding(4, 2, 0, 2);
        this.mainMenu.RenderMode = ToolStripRenderMode.Professional;
        this.mainMenu.Size = new System.Drawing.Size(836, 31);
        this.mainMenu.TabIndex = 14;
        this.mainMenu.Text = StringTable.Get(917);
        // 
        // fileMenu
        // 
        this.fileMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.saveResultsMenuItem,
        this.openResultsMenuItem,
        this.exportMenuItem,
        this.importMenuItem,
        this.printMenuItem,
        this.fileSeparator1,
        this.recentFilesMenuItem,
        this.fileSeparator2,
        this.exitMenuItem});
        this.fileMenu.Image = Images.Jyro_Face_Image;
        this.fileMenu.ImageTransparentColor = System.Drawing.Color.Magenta;
        this.fileMenu.Name = "";
        this.fileMenu.Size = new System.Drawing.Size(57, 24);
        this.fileMenu.Tag = StringTable.Get(42);
        this.fileMenu.Text = StringTable.Get(42);
        this.fileMenu.DropDownOpening += new System.EventHandler((System.Object arg0, System.EventArgs arg1) =>
            {
                if (this.featureFlags != null)
                {
                    for (int a = 0; a < this.fileMenu.DropDownItems.Count; a++)
                        if (this.fileMenu.DropDownItems[a].Available)
                            this.fileMenu.DropDownItems[a].Enabled = FeatureFlagExtensions.AllowsLoad(this.featureFlags);
                    this.RefreshCommandStates();
                }
            });
        // 
        // saveResultsMenuItem
        // 
        this.saveResultsMenuItem.Enabled = false;
        this.saveResultsMenuItem.Image = Images.application_x_textedit;
        this.saveResultsMenuItem.Name = "";
        this.saveResultsMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys) ((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
        this.saveResultsMenuItem.Size = new System.Drawing.Size(192, 22);
        this.saveResultsMenuItem.Tag = StringTable.Get(918);
        this.saveResultsMenuItem.Text = StringTable.Get(919);
        this.saveResultsMenuItem.Click += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                bool dialogFailed = true;
                try
                {
                    string fileName = string.Format(CultureInfo.CurrentCulture, Messages.ResultsFileNameFormat, DateTime.Now);
                    fileName = Path.GetInvalidFileNameChars().Aggregate(fileName, (current, invalid) => current.Replace(invalid, '_'));
                    this.saveResultsDialog.FilterIndex = 1;
                    this.saveResultsDialog.FileName = fileName;
                    DialogResult answer = DialogResult.Cancel;
                    try
                    { answer = this.saveResultsDialog.ShowDialog(); dialogFailed = false; }
                    catch (System.Exception ex)
                    {
                        var message = ex.Message;
                        if (ex.Message.Contains(StringTable.Get(775)))
                        {
                            try
                            {
                                this.saveResultsDialog.AutoUpgradeEnabled = false;
                                answer = this.saveResultsDialog.ShowDialog();
                                dialogFailed = false;
                            }
                            catch (System.Exception ex2) { message += "/" + ex2.Message; }
                        }
                        if (dialogFailed)
                        {
                            string folder = Path.Combine(Path.GetTempPath(), StringTable.Get(15));
                            string path = Path.Combine(folder, fileName);
                            using (var locked = this.scanner.LockGroups())
                            {
                                this.SaveResults(path, locked.List);
                                MessageBox.Show(StringTable.Get(776) + message + StringTable.Get(777) + folder + "\"");
                                return;
                            }
                        }
                    }
                    if (answer == System.Windows.Forms.DialogResult.OK)
                        using (var locked = this.scanner.LockGroups())
                            this.SaveResults(this.saveResultsDialog.FileName, locked.List);
                }
                catch (System.Exception ex)
                { ErrorReporter.Log(ex, StringTable.Get(778)); MessageBox.Show(ex.Message); }
            });
        // 
        // openResultsMenuItem
        // 
        this.openResultsMenuItem.Image = Images.ToolsEdit;
        this.openResultsMenuItem.Name = "";
        this.openResultsMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys) ((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
        this.openResultsMenuItem.Size = new System.Drawing.Size(192, 22);
        this.openResultsMenuItem.Tag = StringTable.Get(920);
        this.openResultsMenuItem.Text = StringTable.Get(921);
        this.openResultsMenuItem.Click += new System.EventHandler(OpenFileFromMenu);
        // 
        // exportMenuItem
        // 
        this.exportMenuItem.Image = Images.arrowgreenD;
        this.exportMenuItem.Name = "";
        this.exportMenuItem.Size = new System.Drawing.Size(192, 22);
        this.exportMenuItem.Text = StringTable.Get(922);
        this.exportMenuItem.Click += new System.EventHandler((System.Object sender, System.EventArgs e) => { });
        // 
        // importMenuItem
        // 
        this.importMenuItem.Name = "";
        this.importMenuItem.Size = new System.Drawing.Size(192, 22);
        this.importMenuItem.Text = StringTable.Get(923);
        this.importMenuItem.Click += new System.EventHandler((System.Object sender, System.EventArgs e) => { });
        // 
        // printMenuItem
        // 
        this.printMenuItem.Name = "";
        this.printMenuItem.Size = new System.Drawing.Size(192, 22);
        this.printMenuItem.Text = StringTable.Get(924);
        this.printMenuItem.Visible = false;
        this.printMenuItem.Click += new System.EventHandler((System.Object sender, System.EventArgs e) => { });
        // 
        // fileSeparator1
        // 
        this.fileSeparator1.Name = "";
        this.fileSeparator1.Size = new System.Drawing.Size(189, 6);
        // 
        // recentFilesMenuItem
        // 
        this.recentFilesMenuItem.Enabled = false;
        this.recentFilesMenuItem.Name = "";
        this.recentFilesMenuItem.Size = new System.Drawing.Size(192, 22);
        this.recentFilesMenuItem.Tag = StringTable.Get(232);
        this.recentFilesMenuItem.Text = StringTable.Get(925);
        // 
        // fileSeparator2
        // 
        this.fileSeparator2.Name = "";
        this.fileSeparator2.Size = new System.Drawing.Size(189, 6);
        // 
        // exitMenuItem
        // 
        this.exitMenuItem.Name = "";
        this.exitMenuItem.Size = new System.Drawing.Size(192, 22);
        this.exitMenuItem.Tag = StringTable.Get(926);
        this.exitMenuItem.Text = StringTable.Get(926);
        this.exitMenuItem.Click += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                this.Close();
            });
        // 
        // menuSeparator1
        // 
        this.menuSeparator1.Name = "";
        this.menuSeparator1.Size = new System.Drawing.Size(6, 23);
        // 
        // checkMenu
        // 
        this.checkMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.checkMenuAllItem,
        this.checkMenuFirstItem,
        this.checkMenuLastItem,
        this.checkMenuFolderItem,
        this.checkMenuFolderTreeItem,
        this.checkMenuFlaggedItem,
        this.checkMenuLocationItem,
        this.checkMenuFilterItem,
        this.checkMenuInvertItem,
        this.checkMenuRuleOneItem,
        this.checkMenuRuleTwoItem,
        this.checkMenuMatchRulesItem,
        this.checkMenuMatchingItem,
        this.checkMenuMatchingAltItem,
        this.checkMenuWholeGroupsItem});
        this.checkMenu.Image = Images.IMG_20220809_124822;
        this.checkMenu.ImageTransparentColor = System.Drawing.Color.Lime;
        this.checkMenu.Name = "";
        this.checkMenu.Size = new System.Drawing.Size(70, 24);
        this.checkMenu.Tag = StringTable.Get(592);
        this.checkMenu.Text = StringTable.Get(927);
        this.checkMenu.ToolTipText = StringTable.Get(927);
        this.checkMenu.DropDownOpening += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                ResultEntry firstItem = this.fileList.FirstItem;
                if (firstItem == null) return;
                this.checkMenuFolderItem.Text = StringUtil.Format(Messages.CheckInFolderFormat, firstItem.Folder);
                this.checkMenuFolderTreeItem.Text = StringUtil.Format(Messages.CheckInTreeFormat, firstItem.Folder);
                this.checkMenuFolderTreeItem.Tag = "+" + firstItem.Folder?.ToString();
                this.checkMenuFolderTreeItem.DropDownItems.Clear();
                if (this.checkMenuFolderTreeItem.Enabled)
                {
                    List<PathNode> folders = EntryLookup.GetAncestors(firstItem.Folder).ToList();
                    if (this.fileList.CurrentItems.Count > 1)
                    {
                        foreach (ResultEntry each in this.fileList.CurrentItems.Skip(1))
                        {
                            if (PathNode.AreRelated(firstItem.Folder, each.Folder) && !folders.Contains(each.Folder))
                                folders.Add(each.Folder);
                            List<PathNode> more = EntryLookup.GetAncestors(each.Folder).Except(folders).ToList();
                            folders.AddRange(more);
                        }
                    }
                    foreach (var folder in folders)
                    {
                        try
                        {
                            System.Windows.Forms.ToolStripItem subItem = this.checkMenuFolderTreeItem.DropDownItems.Add(StringUtil.Format(Messages.CheckInTreeFormat, folder));
                            subItem.Click += new System.EventHandler(OnCheckFolderTreeClicked);
                            subItem.Tag = "+" + folder?.ToString();
                        }
                        catch { }
                    }
                }
            });
        this.checkMenu.MouseHover += new System.EventHandler(OpenDropDownOnClick);
        // 
        // checkMenuAllItem
        // 
        this.checkMenuAllItem.Image = Images.Fullscreen_Image;
        this.checkMenuAllItem.Name = "";
        this.checkMenuAllItem.ShortcutKeys = ((System.Windows.Forms.Keys) ((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.A)));
        this.checkMenuAllItem.Size = new System.Drawing.Size(338, 22);
        this.checkMenuAllItem.Tag = StringTable.Get(665);
        this.checkMenuAllItem.Text = StringTable.Get(666);
        this.checkMenuAllItem.ToolTipText = StringTable.Get(928);
        this.checkMenuAllItem.Click += new System.EventHandler(OnCheckAllClicked);
        // 
        // checkMenuFirstItem
        // 
        this.checkMenuFirstItem.Image = Images.Gone_Camping_Image;
        this.checkMenuFirstItem.Name = "";
        this.checkMenuFirstItem.ShortcutKeys = ((System.Windows.Forms.Keys) ((System.Windows.Forms.Keys.D1 | System.Windows.Forms.Keys.Control)));
        this.checkMenuFirstItem.Size = new System.Drawing.Size(338, 22);
        this.checkMenuFirstItem.Tag = StringTable.Get(929);
        this.checkMenuFirstItem.Text = StringTable.Get(930);
        this.checkMenuFirstItem.ToolTipText = StringTable.Get(931);
        this.checkMenuFirstItem.Click += new System.EventHandler(OnCheckByPositionClicked);
        // 
        // checkMenuLastItem
        // 
        this.checkMenuLastItem.Image = Images.History_Image;
        this.checkMenuLastItem.Name = "";
        this.checkMenuLastItem.ShortcutKeys = ((System.Windows.Forms.Keys) ((System.Windows.Forms.Keys.D2 | System.Windows.Forms.Keys.Control)));
        this.checkMenuLastItem.Size = new System.Drawing.Size(338, 22);
        this.checkMenuLastItem.Tag = StringTable.Get(932);
        this.checkMenuLastItem.Text = StringTable.Get(933);
        this.checkMenuLastItem.ToolTipText = StringTable.Get(934);
        this.checkMenuLastItem.Click += new System.EventHandler(OnCheckByPositionClicked);
        // 
        // checkMenuFolderItem
        // 
        this.checkMenuFolderItem.Image = Images.Settings_Image;
        this.checkMenuFolderItem.Name = "";
        this.checkMenuFolderItem.ShortcutKeys = ((System.Windows.Forms.Keys) ((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.D)));
        this.checkMenuFolderItem.Size = new System.Drawing.Size(338, 22);
        this.checkMenuFolderItem.Tag = StringTable.Get(755);
        this.checkMenuFolderItem.Text = StringTable.Get(850);
        this.checkMenuFolderItem.ToolTipText = StringTable.Get(935);
        this.checkMenuFolderItem.Click += new System.EventHandler(OnCheckFolderClicked);
        // 
        // checkMenuFolderTreeItem
        // 
        this.checkMenuFolderTreeItem.Image = Images.network_Image;
        this.checkMenuFolderTreeItem.Name = "";
        this.checkMenuFolderTreeItem.Size = new System.Drawing.Size(338, 22);
        this.checkMenuFolderTreeItem.Tag = StringTable.Get(756);
        this.checkMenuFolderTreeItem.Text = StringTable.Get(849);
        this.checkMenuFolderTreeItem.Click += new System.EventHandler(OnCheckFolderTreeClicked);
        // 
        // checkMenuFlaggedItem
        // 
        this.checkMenuFlaggedItem.Image = Images.Gear_Image;
        this.checkMenuFlaggedItem.Name = "";
        this.checkMenuFlaggedItem.Size = new System.Drawing.Size(338, 22);
        this.checkMenuFlaggedItem.Tag = "1";
        this.checkMenuFlaggedItem.Text = StringTable.Get(851);
        this.checkMenuFlaggedItem.Click += new System.EventHandler(OnCheckFlaggedClicked);
        // 
        // checkMenuLocationItem
        // 
        this.checkMenuLocationItem.Image = Images.Home_Image;
        this.checkMenuLocationItem.Name = "";
        this.checkMenuLocationItem.ShortcutKeys = ((System.Windows.Forms.Keys) ((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.L)));
        this.checkMenuLocationItem.Size = new System.Drawing.Size(338, 22);
        this.checkMenuLocationItem.Tag = StringTable.Get(936);
        this.checkMenuLocationItem.Text = StringTable.Get(937);
        this.checkMenuLocationItem.ToolTipText = StringTable.Get(938);
        this.checkMenuLocationItem.Click += new System.EventHandler(OnCheckByLocationClicked);
        // 
        // checkMenuFilterItem
        // 
        this.checkMenuFilterItem.Image = Images.Genstep_Image;
        this.checkMenuFilterItem.Name = "";
        this.checkMenuFilterItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F)));
        this.checkMenuFilterItem.Size = new System.Drawing.Size(338, 22);
        this.checkMenuFilterItem.Tag = StringTable.Get(852);
        this.checkMenuFilterItem.Text = StringTable.Get(853);
        this.checkMenuFilterItem.ToolTipText = StringTable.Get(939);
        this.checkMenuFilterItem.Click += new System.EventHandler(OnCheckByFilterClicked);
        // 
        // checkMenuInvertItem
        // 
        this.checkMenuInvertItem.Image = Images.storage_Image;
        this.checkMenuInvertItem.Name = "";
        this.checkMenuInvertItem.ShortcutKeys = ((System.Windows.Forms.Keys) ((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.I)));
        this.checkMenuInvertItem.Size = new System.Drawing.Size(338, 22);
        this.checkMenuInvertItem.Tag = StringTable.Get(457);
        this.checkMenuInvertItem.Text = StringTable.Get(599);
        this.checkMenuInvertItem.ToolTipText = StringTable.Get(940);
        this.checkMenuInvertItem.Click += new System.EventHandler(OnInvertCheckClicked);
        // 
        // checkMenuRuleOneItem
        // 
        this.checkMenuRuleOneItem.Name = "";
        this.checkMenuRuleOneItem.Size = new System.Drawing.Size(338, 22);
        this.checkMenuRuleOneItem.Tag = StringTable.Get(941);
        this.checkMenuRuleOneItem.Text = StringTable.Get(942);
        this.checkMenuRuleOneItem.Click += new System.EventHandler(OnCheckRuleOneClicked);
        // 
        // checkMenuRuleTwoItem
        // 
        this.checkMenuRuleTwoItem.Name = "";
        this.checkMenuRuleTwoItem.Size = new System.Drawing.Size(338, 22);
        this.checkMenuRuleTwoItem.Tag = StringTable.Get(943);
        this.checkMenuRuleTwoItem.Text = StringTable.Get(944);
        this.checkMenuRuleTwoItem.Click += new System.EventHandler(OnCheckRuleTwoClicked);
        // 
        // checkMenuMatchRulesItem
        // 
        this.checkMenuMatchRulesItem.Name = "";
        this.checkMenuMatchRulesItem.ShortcutKeys = ((System.Windows.Forms.Keys) ((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.R)));
        this.checkMenuMatchRulesItem.Size = new System.Drawing.Size(338, 22);
        this.checkMenuMatchRulesItem.Tag = StringTable.Get(945);
        this.checkMenuMatchRulesItem.Text = StringTable.Get(946);
        this.checkMenuMatchRulesItem.ToolTipText = StringTable.Get(947);
        this.checkMenuMatchRulesItem.Click += new System.EventHandler(OnApplyMatchRulesClicked);
        // 
        // checkMenuMatchingItem
        // 
        this.checkMenuMatchingItem.Name = "";
        this.checkMenuMatchingItem.Size = new System.Drawing.Size(338, 22);
        this.checkMenuMatchingItem.Tag = StringTable.Get(948);
        this.checkMenuMatchingItem.Text = StringTable.Get(949);
        this.checkMenuMatchingItem.Visible = false;
        this.checkMenuMatchingItem.Click += new System.EventHandler(SelectMatchingRows);
        // 
        // checkMenuMatchingAltItem
        // 
        this.checkMenuMatchingAltItem.Name = "";
        this.checkMenuMatchingAltItem.Size = new System.Drawing.Size(338, 22);
        this.checkMenuMatchingAltItem.Tag = StringTable.Get(950);
        this.checkMenuMatchingAltItem.Text = StringTable.Get(951);
        this.checkMenuMatchingAltItem.Visible = false;
        this.checkMenuMatchingAltItem.Click += new System.EventHandler(SelectMatchingRows);
        // 
        // checkMenuWholeGroupsItem
        // 
        this.checkMenuWholeGroupsItem.Name = "";
        this.checkMenuWholeGroupsItem.Size = new System.Drawing.Size(338, 22);
        this.checkMenuWholeGroupsItem.Tag = StringTable.Get(952);
        this.checkMenuWholeGroupsItem.Text = StringTable.Get(953);
        this.checkMenuWholeGroupsItem.Click += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                this.fileList.CheckWholeGroups();
            });
        // 
        // uncheckMenu
        // 
        this.uncheckMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.uncheckMenuAllItem,
        this.uncheckMenuFirstItem,
        this.uncheckMenuLastItem,
        this.uncheckMenuFolderItem,
        this.uncheckMenuFolderTreeItem,
        this.uncheckMenuFlaggedItem,
        this.uncheckMenuLocationItem,
        this.uncheckMenuTopRankItem,
        this.uncheckMenuSameItem,
        this.uncheckMenuMatchRulesItem,
        this.uncheckMenuUnprotectedItem,
        this.uncheckMenuRuleOneItem,
        this.uncheckMenuRuleTwoItem,
        this.uncheckMenuMatchingItem,
        this.uncheckMenuMatchingAltItem,
        this.uncheckMenuWholeGroupsItem});
        this.uncheckMenu.Image = Images.IMG_20220809_124757;
        this.uncheckMenu.ImageTransparentColor = System.Drawing.Color.Lime;
        this.uncheckMenu.Name = "";
        this.uncheckMenu.Size = new System.Drawing.Size(84, 24);
        this.uncheckMenu.Tag = StringTable.Get(598);
        this.uncheckMenu.Text = StringTable.Get(954);
        this.uncheckMenu.DropDownOpening += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                ResultEntry firstItem = this.fileList.FirstItem;
                if (firstItem == null) return;
                this.uncheckMenuFolderItem.Text = StringUtil.Format(Messages.UncheckInFolderFormat, firstItem.Folder);
                this.uncheckMenuFolderTreeItem.Text = StringUtil.Format(Messages.UncheckInTreeFormat, firstItem.Folder);
                this.uncheckMenuFolderTreeItem.Tag = "-" + firstItem.Folder?.ToString();
                this.uncheckMenuFolderTreeItem.DropDownItems.Clear();
                if (this.uncheckMenuFolderTreeItem.Enabled)
                {
                    List<PathNode> folders = EntryLookup.GetAncestors(firstItem.Folder).ToList();
                    if (this.fileList.CurrentItems.Count > 1)
                    {
                        foreach (ResultEntry each in this.fileList.CurrentItems.Skip(1))
                        {
                            if (PathNode.AreRelated(firstItem.Folder, each.Folder) && !folders.Contains(each.Folder))
                                folders.Add(each.Folder);
                            List<PathNode> more = EntryLookup.GetAncestors(each.Folder).Except(folders).ToList();
                            folders.AddRange(more);
                        }
                    }
                    foreach (var folder in folders)
                    {
                        try
                        {
                            System.Windows.Forms.ToolStripItem subItem = this.uncheckMenuFolderTreeItem.DropDownItems.Add(StringUtil.Format(Messages.UncheckInTreeFormat, folder));
                            subItem.Click += new System.EventHandler(OnCheckFolderTreeClicked);
                            subItem.Tag = "-" + folder?.ToString();
                        }
                        catch { }
                    }
                }
            });
        this.uncheckMenu.MouseHover += new System.EventHandler(OpenDropDownOnClick);
        // 
        // uncheckMenuAllItem
        // 
        this.uncheckMenuAllItem.Image = Images.button_star_03_Image;
        this.uncheckMenuAllItem.Name = "";
        this.uncheckMenuAllItem.ShortcutKeys = ((System.Windows.Forms.Keys) (((System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control)
                    | System.Windows.Forms.Keys.A)));
        this.uncheckMenuAllItem.Size = new System.Drawing.Size(398, 22);
        this.uncheckMenuAllItem.Tag = StringTable.Get(667);
        this.uncheckMenuAllItem.Text = StringTable.Get(668);
        this.uncheckMenuAllItem.ToolTipText = StringTable.Get(955);
        this.uncheckMenuAllItem.Click += new System.EventHandler(OnCheckAllClicked);
        // 
        // uncheckMenuFirstItem
        // 
        this.uncheckMenuFirstItem.Image = Images.button_star_05_Image;
        this.uncheckMenuFirstItem.Name = "";
        this.uncheckMenuFirstItem.ShortcutKeys = ((System.Windows.Forms.Keys) (((System.Windows.Forms.Keys.D1 | System.Windows.Forms.Keys.Shift) 
                    | System.Windows.Forms.Keys.Control)));
        this.uncheckMenuFirstItem.Size = new System.Drawing.Size(398, 22);
        this.uncheckMenuFirstItem.Tag = StringTable.Get(854);
        this.uncheckMenuFirstItem.Text = StringTable.Get(956);
        this.uncheckMenuFirstItem.ToolTipText = StringTable.Get(957);
        this.uncheckMenuFirstItem.Click += new System.EventHandler(OnCheckByPositionClicked);
        // 
        // uncheckMenuLastItem
        // 
        this.uncheckMenuLastItem.Image = Images.button_star_07_Image;
        this.uncheckMenuLastItem.Name = "";
        this.uncheckMenuLastItem.ShortcutKeys = ((System.Windows.Forms.Keys) (((System.Windows.Forms.Keys.D2 | System.Windows.Forms.Keys.Shift) 
                    | System.Windows.Forms.Keys.Control)));
        this.uncheckMenuLastItem.Size = new System.Drawing.Size(398, 22);
        this.uncheckMenuLastItem.Tag = StringTable.Get(856);
        this.uncheckMenuLastItem.Text = StringTable.Get(958);
        this.uncheckMenuLastItem.ToolTipText = StringTable.Get(959);
        this.uncheckMenuLastItem.Click += new System.EventHandler(OnCheckByPositionClicked);
        // 
        // uncheckMenuFolderItem
        // 
        this.uncheckMenuFolderItem.Image = Images.show_log_messages_Image;
        this.uncheckMenuFolderItem.Name = "";
        this.uncheckMenuFolderItem.ShortcutKeys = ((System.Windows.Forms.Keys) (((System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control)
                    | System.Windows.Forms.Keys.D)));
        this.uncheckMenuFolderItem.Size = new System.Drawing.Size(398, 22);
        this.uncheckMenuFolderItem.Tag = StringTable.Get(863);
        this.uncheckMenuFolderItem.Text = StringTable.Get(864);
        this.uncheckMenuFolderItem.ToolTipText = StringTable.Get(960);
        this.uncheckMenuFolderItem.Click += new System.EventHandler(OnCheckFolderClicked);
        // 
        // uncheckMenuFolderTreeItem
        // 
        this.uncheckMenuFolderTreeItem.Image = Images.star1_Image;
        this.uncheckMenuFolderTreeItem.Name = "";
        this.uncheckMenuFolderTreeItem.Size = new System.Drawing.Size(398, 22);
        this.uncheckMenuFolderTreeItem.Tag = StringTable.Get(861);
        this.uncheckMenuFolderTreeItem.Text = StringTable.Get(862);
        this.uncheckMenuFolderTreeItem.Click += new System.EventHandler(OnCheckFolderTreeClicked);
        // 
        // uncheckMenuFlaggedItem
        // 
        this.uncheckMenuFlaggedItem.Image = Images.button_star_04_Image;
        this.uncheckMenuFlaggedItem.Name = "";
        this.uncheckMenuFlaggedItem.Size = new System.Drawing.Size(398, 22);
        this.uncheckMenuFlaggedItem.Tag = "";
        this.uncheckMenuFlaggedItem.Text = StringTable.Get(858);
        this.uncheckMenuFlaggedItem.Click += new System.EventHandler(OnCheckFlaggedClicked);
        // 
        // uncheckMenuLocationItem
        // 
        this.uncheckMenuLocationItem.Image = Images.button_star_08_Image;
        this.uncheckMenuLocationItem.Name = "";
        this.uncheckMenuLocationItem.ShortcutKeys = ((System.Windows.Forms.Keys) (((System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control)
                    | System.Windows.Forms.Keys.L)));
        this.uncheckMenuLocationItem.Size = new System.Drawing.Size(398, 22);
        this.uncheckMenuLocationItem.Tag = StringTable.Get(859);
        this.uncheckMenuLocationItem.Text = StringTable.Get(961);
        this.uncheckMenuLocationItem.ToolTipText = StringTable.Get(962);
        this.uncheckMenuLocationItem.Click += new System.EventHandler(OnCheckByLocationClicked);
        // 
        // uncheckMenuTopRankItem
        // 
        this.uncheckMenuTopRankItem.Image = Images.button_star_08_Image;
        this.uncheckMenuTopRankItem.Name = "";
        this.uncheckMenuTopRankItem.Size = new System.Drawing.Size(398, 22);
        this.uncheckMenuTopRankItem.Tag = StringTable.Get(963);
        this.uncheckMenuTopRankItem.Text = StringTable.Get(964);
        this.uncheckMenuTopRankItem.Click += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                this.fileList.CheckTopRankInGroups();
            });
        // 
        // uncheckMenuSameItem
        // 
        this.uncheckMenuSameItem.Name = "";
        this.uncheckMenuSameItem.Size = new System.Drawing.Size(398, 22);
        this.uncheckMenuSameItem.Tag = StringTable.Get(865);
        this.uncheckMenuSameItem.Text = StringTable.Get(866);
        this.uncheckMenuSameItem.ToolTipText = resources.GetString(StringTable.Get(965));
        this.uncheckMenuSameItem.Click += new System.EventHandler(OnCheckSameClicked);
        // 
        // uncheckMenuMatchRulesItem
        // 
        this.uncheckMenuMatchRulesItem.Name = "";
        this.uncheckMenuMatchRulesItem.ShortcutKeys = ((System.Windows.Forms.Keys) (((System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control)
                    | System.Windows.Forms.Keys.R)));
        this.uncheckMenuMatchRulesItem.Size = new System.Drawing.Size(398, 22);
        this.uncheckMenuMatchRulesItem.Tag = StringTable.Get(966);
        this.uncheckMenuMatchRulesItem.Text = StringTable.Get(967);
        this.uncheckMenuMatchRulesItem.ToolTipText = StringTable.Get(968);
        this.uncheckMenuMatchRulesItem.Click += new System.EventHandler(OnApplyMatchRulesClicked);
        // 
        // uncheckMenuUnprotectedItem
        // 
        this.uncheckMenuUnprotectedItem.Name = "";
        this.uncheckMenuUnprotectedItem.ShortcutKeys = ((System.Windows.Forms.Keys) (((System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control)
                    | System.Windows.Forms.Keys.P)));
        this.uncheckMenuUnprotectedItem.Size = new System.Drawing.Size(398, 22);
        this.uncheckMenuUnprotectedItem.Tag = StringTable.Get(969);
        this.uncheckMenuUnprotectedItem.Text = StringTable.Get(970);
        this.uncheckMenuUnprotectedItem.ToolTipText = resources.GetString(StringTable.Get(971));
        this.uncheckMenuUnprotectedItem.Click += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                this.fileList.CheckUnprotected();
            });
        // 
        // uncheckMenuRuleOneItem
        // 
        this.uncheckMenuRuleOneItem.Name = "";
        this.uncheckMenuRuleOneItem.Size = new System.Drawing.Size(398, 22);
        this.uncheckMenuRuleOneItem.Tag = StringTable.Get(972);
        this.uncheckMenuRuleOneItem.Text = StringTable.Get(973);
        this.uncheckMenuRuleOneItem.Click += new System.EventHandler(OnCheckRuleOneClicked);
        // 
        // uncheckMenuRuleTwoItem
        // 
        this.uncheckMenuRuleTwoItem.Name = "";
        this.uncheckMenuRuleTwoItem.Size = new System.Drawing.Size(398, 22);
        this.uncheckMenuRuleTwoItem.Tag = StringTable.Get(974);
        this.uncheckMenuRuleTwoItem.Text = StringTable.Get(975);
        this.uncheckMenuRuleTwoItem.Click += new System.EventHandler(OnCheckRuleTwoClicked);
        // 
        // uncheckMenuMatchingItem
        // 
        this.uncheckMenuMatchingItem.Name = "";
        this.uncheckMenuMatchingItem.Size = new System.Drawing.Size(398, 22);
        this.uncheckMenuMatchingItem.Tag = StringTable.Get(976);
        this.uncheckMenuMatchingItem.Text = StringTable.Get(977);
        this.uncheckMenuMatchingItem.Visible = false;
        this.uncheckMenuMatchingItem.Click += new System.EventHandler(SelectMatchingRows);
        // 
        // uncheckMenuMatchingAltItem
        // 
        this.uncheckMenuMatchingAltItem.Name = "";
        this.uncheckMenuMatchingAltItem.Size = new System.Drawing.Size(398, 22);
        this.uncheckMenuMatchingAltItem.Tag = StringTable.Get(978);
        this.uncheckMenuMatchingAltItem.Text = StringTable.Get(979);
        this.uncheckMenuMatchingAltItem.Visible = false;
        this.uncheckMenuMatchingAltItem.Click += new System.EventHandler(SelectMatchingRows);
        // 
        // uncheckMenuWholeGroupsItem
        // 
        this.uncheckMenuWholeGroupsItem.Name = "";
        this.uncheckMenuWholeGroupsItem.Size = new System.Drawing.Size(398, 22);
        this.uncheckMenuWholeGroupsItem.Tag = StringTable.Get(980);
        this.uncheckMenuWholeGroupsItem.Text = StringTable.Get(981);
        this.uncheckMenuWholeGroupsItem.Click += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                this.fileList.UncheckWholeGroups();
            });
        // 
        // groupMenu
        // 
        this.groupMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.groupFirstItem,
        this.groupLastItem,
        this.groupByKindItem,
        this.groupTopRankItem,
        this.groupShortestPathItem,
        this.groupFlaggedItem,
        this.groupProtectedItem,
        this.groupNewestItem,
        this.groupOldestItem,
        this.groupMatchingItem});
        this.groupMenu.Image = Images.ToolsEditView;
        this.groupMenu.Name = "";
        this.groupMenu.Size = new System.Drawing.Size(191, 24);
        this.groupMenu.Tag = StringTable.Get(982);
        this.groupMenu.Text = StringTable.Get(983);
        this.groupMenu.DropDownOpening += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                ResultEntry firstItem = this.fileList.FirstItem;
                if (firstItem == null)
                {
                    this.groupByKindItem.Available = false; return;
                }
                this.groupByKindItem.Available = true;
                string format = Messages.SelectByKindFormat;
                this.groupByKindItem.Text = StringUtil.Format(format, firstItem.Folder);
                this.groupByKindItem.Tag = "+" + firstItem.Folder?.ToString();
                this.groupByKindItem.DropDownItems.Clear();
                if (this.groupByKindItem.Enabled)
                {
                    foreach (var folder in EntryLookup.GetAncestors(firstItem.Folder).ToList())
                    {
                        try
                        {
                            System.Windows.Forms.ToolStripItem subItem = this.groupByKindItem.DropDownItems.Add(StringUtil.Format(format, folder));
                            subItem.Click += new System.EventHandler((System.Object itemSender, System.EventArgs itemArgs) =>
                                {
                                    if (!(itemSender is System.Windows.Forms.ToolStripMenuItem clickedItem)) return;
                                    string tag = StringUtil.AsString(clickedItem.Tag);
                                    ResultEntry firstEntry = this.fileList.FirstItem;
                                    tag = PathHelper.Normalize(tag);
                                    if (StringUtil.IsEmpty(tag) && firstEntry != null)
                                        tag = PathHelper.GetPath(firstEntry.Folder.ToPath().GetParent());
                                    this.fileList.CheckByNameInGroups(tag);
                                });
                            subItem.Tag = folder;
                        }
                        catch { }
                    }
                }
            });
        // 
        // groupFirstItem
        // 
        this.groupFirstItem.Name = "";
        this.groupFirstItem.Size = new System.Drawing.Size(365, 22);
        this.groupFirstItem.Tag = StringTable.Get(465);
        this.groupFirstItem.Text = StringTable.Get(984);
        this.groupFirstItem.Click += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                this.fileList.CheckFirstInGroups();
            });
        // 
        // groupLastItem
        // 
        this.groupLastItem.Name = "";
        this.groupLastItem.Size = new System.Drawing.Size(365, 22);
        this.groupLastItem.Tag = StringTable.Get(466);
        this.groupLastItem.Text = StringTable.Get(985);
        this.groupLastItem.Click += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                this.fileList.CheckLastInGroups();
            });
        // 
        // groupByKindItem
        // 
        this.groupByKindItem.Name = "";
        this.groupByKindItem.Size = new System.Drawing.Size(365, 22);
        this.groupByKindItem.Tag = StringTable.Get(986);
        this.groupByKindItem.Text = StringTable.Get(987);
        this.groupByKindItem.Click += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                ResultEntry firstItem = this.fileList.FirstItem;
                if (firstItem != null)
                {
                    PathNode kind = firstItem.DiskNode;
                    this.fileList.CheckByKindInGroups(kind);
                }
            });
        // 
        // groupTopRankItem
        // 
        this.groupTopRankItem.Name = "";
        this.groupTopRankItem.Size = new System.Drawing.Size(365, 22);
        this.groupTopRankItem.Tag = StringTable.Get(467);
        this.groupTopRankItem.Text = StringTable.Get(988);
        this.groupTopRankItem.Click += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                this.fileList.CheckTopRankPicked();
            });
        // 
        // groupShortestPathItem
        // 
        this.groupShortestPathItem.Name = "";
        this.groupShortestPathItem.Size = new System.Drawing.Size(365, 22);
        this.groupShortestPathItem.Tag = StringTable.Get(468);
        this.groupShortestPathItem.Text = StringTable.Get(989);
        this.groupShortestPathItem.Click += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                this.fileList.CheckShortestPath();
            });
        // 
        // groupFlaggedItem
        // 
        this.groupFlaggedItem.Name = "";
        this.groupFlaggedItem.Size = new System.Drawing.Size(365, 22);
        this.groupFlaggedItem.Tag = StringTable.Get(990);
        this.groupFlaggedItem.Text = StringTable.Get(991);
        this.groupFlaggedItem.Click += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                this.fileList.CheckFlaggedInGroups();
            });
        // 
        // groupProtectedItem
        // 
        this.groupProtectedItem.Name = "";
        this.groupProtectedItem.Size = new System.Drawing.Size(365, 22);
        this.groupProtectedItem.Tag = StringTable.Get(472);
        this.groupProtectedItem.Text = StringTable.Get(992);
        this.groupProtectedItem.Click += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                this.fileList.CheckProtectedInGroups();
            });
        // 
        // groupNewestItem
        // 
        this.groupNewestItem.Name = "";
        this.groupNewestItem.Size = new System.Drawing.Size(365, 22);
        this.groupNewestItem.Tag = StringTable.Get(993);
        this.groupNewestItem.Text = StringTable.Get(994);
        this.groupNewestItem.Click += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                this.fileList.CheckNewestInGroups();
            });
        // 
        // groupOldestItem
        // 
        this.groupOldestItem.Name = "";
        this.groupOldestItem.Size = new System.Drawing.Size(365, 22);
        this.groupOldestItem.Tag = StringTable.Get(995);
        this.groupOldestItem.Text = StringTable.Get(996);
        this.groupOldestItem.Click += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                this.fileList.CheckOldestInGroups();
            });
        // 
        // groupMatchingItem
        // 
        this.groupMatchingItem.Name = "";
        this.groupMatchingItem.Size = new System.Drawing.Size(365, 22);
        this.groupMatchingItem.Tag = StringTable.Get(997);
        this.groupMatchingItem.Text = StringTable.Get(998);
        this.groupMatchingItem.Click += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                if (this.filterDialog == null)
                    this.filterDialog = new FilterDialog();
                this.filterDialog.SetMode(ViewMode.Selection) ;
                if (this.filterDialog.ShowFilterDialog(this.GetBuckets(), this.kindColumn.Visible) != DialogResult.OK) return;
                this.fileList.CheckMatchingInGroups(this.filterDialog.Matches);
            });
        // 
        // viewDropDown
        // 
        this.viewDropDown.Image = Images.application_add_Image;
        this.viewDropDown.ImageTransparentColor = System.Drawing.Color.Magenta;
        this.viewDropDown.Name = "";
        this.viewDropDown.Size = new System.Drawing.Size(98, 24);
        this.viewDropDown.Tag = StringTable.Get(999);
        this.viewDropDown.Text = StringTable.Get(999);
        this.viewDropDown.ToolTipText = StringTable.Get(1000);
        this.viewDropDown.MouseHover += new System.EventHandler(OpenDropDownOnClick);
        // 
        // menuSeparator2
        // 
        this.menuSeparator2.Name = "";
        this.menuSeparator2.Size = new System.Drawing.Size(6, 23);
        // 
        // settingsMenu
        // 
        this.settingsMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.languageMenuItem,
        this.fontSizeMenuItem,
        this.showSizesMenuItem,
        this.portableMenuItem,
        this.keyBindingsMenuItem,
        this.settingsExtrasMenuItem});
        this.settingsMenu.Image = Images.author;
        this.settingsMenu.ImageTransparentColor = System.Drawing.Color.Magenta;
        this.settingsMenu.Name = "";
        this.settingsMenu.Size = new System.Drawing.Size(81, 24);
        this.settingsMenu.Tag = StringTable.Get(99);
        this.settingsMenu.Text = StringTable.Get(99);
        // 
        // languageMenuItem
        // 
        this.languageMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.defaultLanguageMenuItem,
        this.encodingSeparator});
        this.languageMenuItem.Name = "";
        this.languageMenuItem.Size = new System.Drawing.Size(313, 22);
        this.languageMenuItem.Tag = StringTable.Get(501);
        this.languageMenuItem.Text = StringTable.Get(501);
        this.languageMenuItem.ToolTipText = StringTable.Get(1001);
        // 
        // defaultLanguageMenuItem
        // 
        this.defaultLanguageMenuItem.Checked = true;
        this.defaultLanguageMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
        this.defaultLanguageMenuItem.Name = "";
        this.defaultLanguageMenuItem.Size = new System.Drawing.Size(160, 22);
        this.defaultLanguageMenuItem.Text = StringTable.Get(516);
        this.defaultLanguageMenuItem.Click += new System.EventHandler(SelectLanguageMenuItem);
        // 
        // encodingSeparator
        // 
        this.encodingSeparator.Name = "";
        this.encodingSeparator.Size = new System.Drawing.Size(157, 6);
        // 
        // fontSizeMenuItem
        // 
        this.fontSizeMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.fontSmallMenuItem,
        this.fontMediumMenuItem,
        this.fontLargeMenuItem});
        this.fontSizeMenuItem.Name = "";
        this.fontSizeMenuItem.Size = new System.Drawing.Size(313, 22);
        this.fontSizeMenuItem.Tag = StringTable.Get(1002);
        this.fontSizeMenuItem.Text = StringTable.Get(1003);
        // 
        // fontSmallMenuItem
        // 
        this.fontSmallMenuItem.Checked = true;
        this.fontSmallMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
        this.fontSmallMenuItem.Name = "";
        this.fontSmallMenuItem.Size = new System.Drawing.Size(119, 22);
        this.fontSmallMenuItem.Tag = StringTable.Get(1004);
        this.fontSmallMenuItem.Text = StringTable.Get(1005);
        this.fontSmallMenuItem.Click += new System.EventHandler(OnFontSizeSelected);
        // 
        // fontMediumMenuItem
        // 
        this.fontMediumMenuItem.Name = "";
        this.fontMediumMenuItem.Size = new System.Drawing.Size(119, 22);
        this.fontMediumMenuItem.Tag = StringTable.Get(1006);
        this.fontMediumMenuItem.Text = StringTable.Get(1007);
        this.fontMediumMenuItem.Click += new System.EventHandler(OnFontSizeSelected);
        // 
        // fontLargeMenuItem
        // 
        this.fontLargeMenuItem.Name = "";
        this.fontLargeMenuItem.Size = new System.Drawing.Size(119, 22);
        this.fontLargeMenuItem.Tag = StringTable.Get(1008);
        this.fontLargeMenuItem.Text = StringTable.Get(1009);
        this.fontLargeMenuItem.Click += new System.EventHandler(OnFontSizeSelected);
        // 
        // showSizesMenuItem
        // 
        this.showSizesMenuItem.Checked = true;
        this.showSizesMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
        this.showSizesMenuItem.Name = "";
        this.showSizesMenuItem.Size = new System.Drawing.Size(313, 22);
        this.showSizesMenuItem.Tag = StringTable.Get(183);
        this.showSizesMenuItem.Text = StringTable.Get(1010);
        this.showSizesMenuItem.ToolTipText = resources.GetString(StringTable.Get(1011));
        this.showSizesMenuItem.Click += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                this.showSizesMenuItem.Checked = !this.showSizesMenuItem.Checked;
            });
        // 
        // portableMenuItem
        // 
        this.portableMenuItem.Image = Images.button_star_01_Image;
        this.portableMenuItem.Name = "";
        this.portableMenuItem.Size = new System.Drawing.Size(313, 22);
        this.portableMenuItem.Tag = StringTable.Get(1012);
        this.portableMenuItem.Text = StringTable.Get(1013);
        this.portableMenuItem.Click += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                this.portableMenuItem.Checked = !this.portableMenuItem.Checked;
                SearchSettings.PortableMarker = this.portableMenuItem.Checked;
            });
        // 
        // keyBindingsMenuItem
        // 
        this.keyBindingsMenuItem.Name = "";
        this.keyBindingsMenuItem.Size = new System.Drawing.Size(313, 22);
        this.keyBindingsMenuItem.Tag = StringTable.Get(1014);
        this.keyBindingsMenuItem.Text = StringTable.Get(1015);
        this.keyBindingsMenuItem.Click += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                var currentBindings = this.GetKeyBindings();
                using KeyBindingsDialog dialog = new KeyBindingsDialog(currentBindings);

                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    this.ApplyKeyBindings(dialog.Bindings);
                    System.ComponentModel.TypeConverter keysConverter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(Keys));
                    var lines = dialog.Bindings.Select(binding => (binding.Command + StringTable.Get(2242)) + keysConverter.ConvertToInvariantString(binding.Shortcut));
                    PathHelper folder = SearchSettings.DataFolder;
                    if (SearchSettings.DetectPortableInstall())
                        folder = AppDirectories.ApplicationFolder;
                    if (StringUtil.IsEmpty(this.keyBindingsFile))
                        this.keyBindingsFile = System.IO.Path.Combine(PathHelper.GetPath(folder), StringTable.Get(723));
                    File.WriteAllLines(this.keyBindingsFile, lines);
                }
            });
        // 
        // settingsExtrasMenuItem
        // 
        this.settingsExtrasMenuItem.Name = "";
        this.settingsExtrasMenuItem.Size = new System.Drawing.Size(313, 22);
        this.settingsExtrasMenuItem.Tag = StringTable.Get(583);
        this.settingsExtrasMenuItem.Text = StringTable.Get(836);
        this.settingsExtrasMenuItem.Click += new System.EventHandler(OnExtrasClicked);
        // 
        // menuSeparator3
        // 
        this.menuSeparator3.Name = "";
        this.menuSeparator3.Size = new System.Drawing.Size(6, 23);
        // 
        // helpMenu
        // 
        this.helpMenu.Alignment = ToolStripItemAlignment.Right;
        this.helpMenu.DisplayStyle = ToolStripItemDisplayStyle.Text;
        this.helpMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.helpMenuItem,
        this.startAppMenuItem,
        this.supportMenuItem,
        this.bugReportMenuItem,
        this.backgroundLoadMenuItem,
        this.helpSeparator,
        this.aboutMenuItem});
        this.helpMenu.ImageTransparentColor = System.Drawing.Color.Magenta;
        this.helpMenu.Name = "";
        this.helpMenu.Size = new System.Drawing.Size(47, 19);
        this.helpMenu.Tag = StringTable.Get(1016);
        this.helpMenu.Text = StringTable.Get(1016);
        // 
        // helpMenuItem
        // 
        this.helpMenuItem.Image = Images.Print_Image;
        this.helpMenuItem.Name = "";
        this.helpMenuItem.Size = new System.Drawing.Size(285, 22);
        this.helpMenuItem.Tag = StringTable.Get(1017);
        this.helpMenuItem.Text = StringTable.Get(1018);
        this.helpMenuItem.ToolTipText = StringTable.Get(1019);
        this.helpMenuItem.Click += new System.EventHandler(OnAboutClicked);
        // 
        // startAppMenuItem
        // 
        this.startAppMenuItem.Font = new System.Drawing.Font(StringTable.Get(1020), 9F, System.Drawing.FontStyle.Underline);
        this.startAppMenuItem.ForeColor = System.Drawing.Color.Blue;
        this.startAppMenuItem.Image = Images.button_star_10_Image;
        this.startAppMenuItem.Name = "";
        this.startAppMenuItem.Size = new System.Drawing.Size(285, 22);
        this.startAppMenuItem.Tag = StringTable.Get(1021);
        this.startAppMenuItem.Text = StringTable.Get(1022);
        this.startAppMenuItem.Click += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                UpdateManager.OpenHomePage();
            });
        // 
        // supportMenuItem
        // 
        this.supportMenuItem.Font = new System.Drawing.Font(StringTable.Get(1020), 9F, System.Drawing.FontStyle.Underline);
        this.supportMenuItem.ForeColor = System.Drawing.Color.Blue;
        this.supportMenuItem.Image = Images.ToolsAlign_Arrange_BringForwardHS;
        this.supportMenuItem.Name = "";
        this.supportMenuItem.Size = new System.Drawing.Size(285, 22);
        this.supportMenuItem.Tag = StringTable.Get(1023);
        this.supportMenuItem.Text = StringTable.Get(1024);
        this.supportMenuItem.Click += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                try
                {
                    UpdateManager.OpenSupportPage();
                }
                catch (System.Exception ex)
                { MessageBox.Show(ex.Message); }
            });
        // 
        // bugReportMenuItem
        // 
        this.bugReportMenuItem.Image = Images.network_computer_Image;
        this.bugReportMenuItem.Name = "";
        this.bugReportMenuItem.Size = new System.Drawing.Size(285, 22);
        this.bugReportMenuItem.Tag = StringTable.Get(1025);
        this.bugReportMenuItem.Text = StringTable.Get(1026);
        this.bugReportMenuItem.Click += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                UpdateManager.OpenBugReport();
            });
        // 
        // backgroundLoadMenuItem
        // 
        this.backgroundLoadMenuItem.Image = Images.button_star_09_Image;
        this.backgroundLoadMenuItem.Name = "";
        this.backgroundLoadMenuItem.Size = new System.Drawing.Size(285, 22);
        this.backgroundLoadMenuItem.Tag = StringTable.Get(1027);
        this.backgroundLoadMenuItem.Text = StringTable.Get(1028);
        this.backgroundLoadMenuItem.Click += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                ToolStripItem clickedItem = sender as System.Windows.Forms.ToolStripItem;
                if (clickedItem == null) return;
                if (clickedItem == this.backgroundLoadMenuItem)
                    this.backgroundLoadMenuItem.Enabled = false;
                this.StartBackgroundLoad(clickedItem.Tag);
            });
        // 
        // helpSeparator
        // 
        this.helpSeparator.Name = "";
        this.helpSeparator.Size = new System.Drawing.Size(282, 6);
        // 
        // aboutMenuItem
        // 
        this.aboutMenuItem.Image = Images.fugitive_Image;
        this.aboutMenuItem.Name = "";
        this.aboutMenuItem.Size = new System.Drawing.Size(285, 22);
        this.aboutMenuItem.Tag = StringTable.Get(1029);
        this.aboutMenuItem.Text = StringTable.Get(1030);
        this.aboutMenuItem.ToolTipText = StringTable.Get(1030);
        this.aboutMenuItem.Click += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                new AboutForm().ShowDialog();
            });
        // 
        // debugMenu
        // 
        this.debugMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.debugMenuItem1,
        this.debugMenuItem2});
        this.debugMenu.Name = "";
        this.debugMenu.Size = new System.Drawing.Size(46, 19);
        this.debugMenu.Text = StringTable.Get(1031);
        this.debugMenu.Visible = false;
        // 
        // debugMenuItem1
        // 
        this.debugMenuItem1.Name = "";
        this.debugMenuItem1.ShortcutKeys = ((System.Windows.Forms.Keys) ((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.T)));
        this.debugMenuItem1.Size = new System.Drawing.Size(133, 22);
        this.debugMenuItem1.Text = StringTable.Get(1032);
        this.debugMenuItem1.Click += new System.EventHandler((System.Object sender, System.EventArgs e) => { });
        // 
        // debugMenuItem2
        // 
        this.debugMenuItem2.Name = "";
        this.debugMenuItem2.Size = new System.Drawing.Size(133, 22);
        this.debugMenuItem2.Text = StringTable.Get(1033);
        this.debugMenuItem2.Click += new System.EventHandler((System.Object sender, System.EventArgs e) => { });
        // 
        // bottomPanel
        // 
        this.bottomPanel.Controls.Add(this.debugLabel);
        this.bottomPanel.Controls.Add(this.timingLabel);
        this.bottomPanel.Controls.Add(this.optionsPanel);
        this.bottomPanel.Dock = DockStyle.Bottom;
        this.bottomPanel.Location = new System.Drawing.Point(2, 495);
        this.bottomPanel.Name = "";
        this.bottomPanel.Size = new System.Drawing.Size(836, 94);
        this.bottomPanel.TabIndex = 15;
        // 
        // debugLabel
        // 
        this.debugLabel.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
        this.debugLabel.AutoSize = true;
        this.debugLabel.Location = new System.Drawing.Point(444, 65);
        this.debugLabel.Name = "";
        this.debugLabel.Size = new System.Drawing.Size(31, 13);
        this.debugLabel.TabIndex = 14;
        this.debugLabel.Text = StringTable.Get(1034);
        this.debugLabel.Visible = false;
        // 
        // timingLabel
        // 
        this.timingLabel.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
        this.timingLabel.AutoSize = true;
        this.timingLabel.Location = new System.Drawing.Point(281, 52);
        this.timingLabel.Name = "";
        this.timingLabel.Size = new System.Drawing.Size(117, 13);
        this.timingLabel.TabIndex = 14;
        this.timingLabel.Text = StringTable.Get(1035);
        this.timingLabel.Visible = false;
        // 
        // optionsPanel
        // 
        this.optionsPanel.AutoSize = true;
        this.optionsPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.optionsPanel.Controls.Add(this.groupModeLayout);
        this.optionsPanel.Controls.Add(this.hideFlaggedCheckBox);
        this.optionsPanel.Controls.Add(this.completeGroupsCheckBox);
        this.optionsPanel.Location = new System.Drawing.Point(3, 3);
        this.optionsPanel.Name = "";
        this.optionsPanel.Size = new System.Drawing.Size(335, 93);
        this.optionsPanel.TabIndex = 13;
        // 
        // groupModeLayout
        // 
        this.groupModeLayout.AutoSize = true;
        this.groupModeLayout.ColumnCount = 2;
        this.groupModeLayout.ColumnStyles.Add(new ColumnStyle());
        this.groupModeLayout.ColumnStyles.Add(new ColumnStyle());
        this.groupModeLayout.Controls.Add(this.groupModeComboBox, 1, 0);
        this.groupModeLayout.Controls.Add(this.groupModeLabel, 0, 0);
        this.groupModeLayout.Location = new System.Drawing.Point(3, 3);
        this.groupModeLayout.Name = "";
        this.groupModeLayout.RowCount = 1;
        this.groupModeLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        this.groupModeLayout.Size = new System.Drawing.Size(329, 30);
        this.groupModeLayout.TabIndex = 0;
        // 
        // groupModeComboBox
        // 
        this.groupModeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.groupModeComboBox.FormattingEnabled = true;
        this.groupModeComboBox.Location = new System.Drawing.Point(136, 3);
        this.groupModeComboBox.Name = "";
        this.groupModeComboBox.Size = new System.Drawing.Size(156, 21);
        this.groupModeComboBox.TabIndex = 1;
        this.groupModeComboBox.SelectedIndexChanged += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                HashSet<ResultEntry> previouslyChecked = new HashSet<ResultEntry>(this.checkedEntries);
                this.fileList.CheckAll(false);
                GroupMode mode = (GroupMode)this.groupModeComboBox.SelectedIndex;
                this.fileList.GroupMode = mode;
                if (previouslyChecked.Any())
                    this.fileList.SetCheckedWhere(entry => previouslyChecked.Contains(entry));
            });
        // 
        // groupModeLabel
        // 
        this.groupModeLabel.AutoSize = true;
        this.groupModeLabel.Location = new System.Drawing.Point(3, 4);
        this.groupModeLabel.Margin = new Padding(3, 4, 3, 0);
        this.groupModeLabel.Name = "";
        this.groupModeLabel.Size = new System.Drawing.Size(127, 13);
        this.groupModeLabel.TabIndex = 0;
        this.groupModeLabel.Tag = StringTable.Get(1036);
        this.groupModeLabel.Text = StringTable.Get(1037);
        this.groupModeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // copyTextContextMenu
        // 
        this.copyTextContextMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
        this.copyTextContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.copyTextMenuItem});
        this.copyTextContextMenu.Name = "";
        this.copyTextContextMenu.Size = new System.Drawing.Size(146, 26);
        // 
        // copyTextMenuItem
        // 
        this.copyTextMenuItem.Name = "";
        this.copyTextMenuItem.Size = new System.Drawing.Size(145, 22);
        this.copyTextMenuItem.Tag = StringTable.Get(1038);
        this.copyTextMenuItem.Text = StringTable.Get(1039);
        // 
        // spareTimer
        // 
        this.spareTimer.Interval = 500;
        // 
        // folderContextMenu
        // 
        this.folderContextMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
        this.folderContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.copyWithFoldersMenuItem,
        this.moveFlaggedFilesMenuItem});
        this.folderContextMenu.Name = "";
        this.folderContextMenu.Size = new System.Drawing.Size(252, 48);
        // 
        // copyWithFoldersMenuItem
        // 
        this.copyWithFoldersMenuItem.Name = "";
        this.copyWithFoldersMenuItem.Size = new System.Drawing.Size(251, 22);
        this.copyWithFoldersMenuItem.Tag = StringTable.Get(706);
        this.copyWithFoldersMenuItem.Text = StringTable.Get(707);
        // 
        // moveFlaggedFilesMenuItem
        // 
        this.moveFlaggedFilesMenuItem.Name = "";
        this.moveFlaggedFilesMenuItem.Size = new System.Drawing.Size(251, 22);
        this.moveFlaggedFilesMenuItem.Text = StringTable.Get(709);
        // 
        // clearLogContextMenu
        // 
        this.clearLogContextMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
        this.clearLogContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.clearLogMenuItem});
        this.clearLogContextMenu.Name = "";
        this.clearLogContextMenu.Size = new System.Drawing.Size(164, 26);
        // 
        // clearLogMenuItem
        // 
        this.clearLogMenuItem.Name = "";
        this.clearLogMenuItem.Size = new System.Drawing.Size(163, 22);
        this.clearLogMenuItem.Tag = StringTable.Get(1040);
        this.clearLogMenuItem.Text = StringTable.Get(1041);
        // 
        // toolbarContextMenu
        // 
        this.toolbarContextMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
        this.toolbarContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.toolbarNewSearchItem,
        this.toolbarShowCheckedItem,
        this.toolbarFindItem,
        this.toolbarLogItem});
        this.toolbarContextMenu.Name = "";
        this.toolbarContextMenu.Size = new System.Drawing.Size(158, 92);
        this.toolbarContextMenu.Click += new System.EventHandler(OnNewSearchClicked);
        // 
        // toolbarNewSearchItem
        // 
        this.toolbarNewSearchItem.Name = "";
        this.toolbarNewSearchItem.Size = new System.Drawing.Size(157, 22);
        this.toolbarNewSearchItem.Tag = StringTable.Get(900);
        this.toolbarNewSearchItem.Text = StringTable.Get(900);
        this.toolbarNewSearchItem.Click += new System.EventHandler(OnNewSearchClicked);
        // 
        // toolbarShowCheckedItem
        // 
        this.toolbarShowCheckedItem.Name = "";
        this.toolbarShowCheckedItem.Size = new System.Drawing.Size(157, 22);
        this.toolbarShowCheckedItem.Tag = StringTable.Get(907);
        this.toolbarShowCheckedItem.Text = StringTable.Get(907);
        this.toolbarShowCheckedItem.Click += new System.EventHandler(ToggleCheckedImage);
        // 
        // toolbarFindItem
        // 
        this.toolbarFindItem.Name = "";
        this.toolbarFindItem.Size = new System.Drawing.Size(157, 22);
        this.toolbarFindItem.Tag = StringTable.Get(902);
        this.toolbarFindItem.Text = StringTable.Get(902);
        this.toolbarFindItem.Click += new System.EventHandler(OnFindClicked);
        // 
        // toolbarLogItem
        // 
        this.toolbarLogItem.Name = "";
        this.toolbarLogItem.Size = new System.Drawing.Size(157, 22);
        this.toolbarLogItem.Tag = StringTable.Get(915);
        this.toolbarLogItem.Text = StringTable.Get(915);
        this.toolbarLogItem.Click += new System.EventHandler(ToggleLogWindow);
        // 
        // etaTimer
        // 
        this.etaTimer.Interval = 10000;
        this.etaTimer.Tick += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                var progress = this.backgroundLoader?.Progress;
                if (progress == null || progress.IsFinished) return;
                if (!Counter.IsBelow(progress.Processed, 2) && progress.Total > 0
                        && !Counter.HasReached(progress.Processed, progress.Total))
                {
                    float elapsedMs = progress.Stopwatch.ElapsedMilliseconds - progress.StartOffsetMs;
                    if (elapsedMs > 10000f)
                    {
                        double itemsPerSecond = 1000d * progress.Processed.Value / elapsedMs;
                        int secondsLeft = (int)((progress.Total - progress.Processed.Value) / itemsPerSecond);
                        int minutesLeft = secondsLeft / 60, hoursLeft = secondsLeft / 3600;
                        if (this.remainingLabel.Text != "-" || secondsLeft > 10)
                        {
                            string remainingText;
                            if (secondsLeft < 60)
                            {
                                if (secondsLeft >= 30) secondsLeft = RoundTo(secondsLeft, 10);
                                remainingText = StringUtil.Format(secondsLeft == 1 ? Messages.OneSecond : Messages.SecondsFormat, secondsLeft);
                            }
                            else if (secondsLeft < 120)
                            {
                                remainingText = Messages.OneMinute;
                                secondsLeft = RoundTo(secondsLeft - 60, 10);
                                if (secondsLeft > 0)
                                {
                                    string secondsFormat = Messages.SecondsFormat;
                                    remainingText += " " + StringUtil.Format(secondsFormat, secondsLeft);
                                }
                            }
                            else if (secondsLeft < 3600)
                            {
                                if (minutesLeft >= 20) minutesLeft = RoundTo(minutesLeft, 5);
                                remainingText = StringUtil.Format(Messages.MinutesFormat, minutesLeft);
                            }
                            else if (secondsLeft < 7200)
                            {
                                remainingText = Messages.OneHour;
                                minutesLeft = RoundTo(minutesLeft - 60, 5);
                                if (minutesLeft > 0)
                                {
                                    string minutesFormat = Messages.MinutesFormat;
                                    remainingText += " " + StringUtil.Format(minutesFormat, minutesLeft);
                                }
                            }
                            else
                                remainingText = StringUtil.Format(Messages.HoursFormat, hoursLeft);
                            this.remainingLabel.Text = StringUtil.Format(Messages.RemainingFormat, "~" + remainingText);
                            return;
                        }
                    }
                }
                this.remainingLabel.Text = "-";
            });
        // 
        // emptyContextMenu
        // 
        this.emptyContextMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
        this.emptyContextMenu.Name = "";
        this.emptyContextMenu.Size = new System.Drawing.Size(61, 4);
        // 
        // MainWindow
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.BackColor = System.Drawing.Color.Chartreuse;
        this.ClientSize = new System.Drawing.Size(840, 623);
        this.Controls.Add(this.mainSplit);
        this.Controls.Add(this.mainToolStrip);
        this.Controls.Add(this.mainMenu);
        this.Controls.Add(this.bottomPanel);
        this.Controls.Add(this.statusStrip);
        this.DoubleBuffered = true;
        this.KeyPreview = true;
        this.MinimumSize = new System.Drawing.Size(849, 599);
        this.Name = StringTable.Get(166);
        this.Padding = new Padding(2, 0, 2, 0);
        this.StartPosition = FormStartPosition.CenterScreen;
        this.Activated += new System.EventHandler(OnDeactivateFade);
        this.Deactivate += new System.EventHandler(OnDeactivateFade);
        this.FormClosing += new FormClosingEventHandler((System.Object sender, FormClosingEventArgs e) =>
            {
                try
                {
                    this.scanner.Watcher.Stop();
                    KeyFileReader.Current.Flush();
                    this.settings.LastOutputPath = this.selectedLanguageItem != null && !VersionFormatter.AreSame(this.selectedLanguageItem, this.defaultLanguageMenuItem) ? EncodingNames.FromMenuText(this.selectedLanguageItem.Text ?? "") : StringTable.Get(197);
                    DataGridViewColumn[] columns = this.resultsGrid.Columns.OfType<DataGridViewColumn>().ToArray();
                    bool orderChanged = columns.Any(column => column.DisplayIndex != column.Index);
                    if (orderChanged)
                    {
                        var displayOrder = columns.Select(column => ArrayUtil.ToInvariant(column.DisplayIndex));
                        this.settings.LastFolderOne = string.Join(",", displayOrder);
                    }
                    var widths = columns.Select(column => ArrayUtil.ToInvariant(column.Width));
                    this.settings.LastFolderTwo = string.Join(",", widths);
                    this.settings.LastFolderThree = string.Empty;
                    if (!(this.gridContainer.LeftToolStripPanel.Controls.Contains(this.sideToolStrip) && this.sideToolStrip.Top == 3 && this.sideToolStrip.Left == 0))
                        this.settings.LastFolderThree = string.Format(CultureInfo.InvariantCulture, StringTable.Get(769), this.sideToolStrip.Parent?.Tag, this.sideToolStrip.Left, this.sideToolStrip.Top);
                    this.settings.ShowFileSizes = this.showSizesMenuItem.Checked;
                    this.settings.RecentFolders = this.recentFiles;
                    this.settings.SaveSettings();
                    updater.ApplyKeyFiles();
                }
                catch (System.Exception ex) { ErrorReporter.Log(ex, StringTable.Get(770)); }
            });
        this.FormClosed += new FormClosedEventHandler((System.Object sender, FormClosedEventArgs e) =>
            {
                this.IsBusy = true; this.currentDialog = null;
            });
        this.Shown += new System.EventHandler((System.Object arg0, System.EventArgs arg1) =>
            {
                bool flag = OptionChecks.AllowsFileMenu(FileListModel.GetGlobalOptions());
                this.fileMenu.Available = flag;
                this.RunDeferred(new System.Action(() =>
                    {
                        updater.CheckDependencies();
                        if (updater.HasMissingDependency || System.DateTime.Today > new DateTime(2024, 5, 14))
                            this.supportMenuItem.Visible = false;
                    }));
                this.CheckForUpdates();this.ProcessCommandLine();
            });
        this.SizeChanged += new System.EventHandler((System.Object sender, System.EventArgs e) =>
            {
                this.ResizeSidePanel(null, null);
                if (this.WindowState == FormWindowState.Minimized)
                    this.wasMinimized = true;
                else if (this.wasMinimized)
                {
                    this.wasMinimized = false;
                    if (this.backgroundLoader != null && (this.backgroundLoader.IsDone) == false)
                    {
                        this.backgroundLoader = this.backgroundLoader.Restart();
                        this.backgroundLoader.Start();
                    }
                }
                this.UpdateFilterBarLayout(); this.DisposeToolTips();
                if (!this.mainSplit.Panel2Collapsed)
                    this.mainSplit.SplitterDistance = System.Math.Max(0, this.mainSplit.Height - this.logPanelHeight - this.mainSplit.SplitterWidth);
                this.closeLogButton.Location = new System.Drawing.Point(this.logTextBox.Right - 34, 2);
            });
        this.KeyDown += new System.Windows.Forms.KeyEventHandler((System.Object sender, System.Windows.Forms.KeyEventArgs e) =>
            {
                if (e.KeyData == Keys.Escape)
                {
                    if (this.filterBar.Visible)
                        this.HideFilterBar();
                    return;
                }
                KeyBinding binding = keyBindings.FirstOrDefault(candidate => candidate.Shortcut == e.KeyData);
                if (binding != null)
                {
                    string command = binding.Command;
                    if (command.EndsWith(StringTable.Get(730))) command = command.Substring(0, command.Length - 2);
                    ToolStripMenuItem menuItem = toolbarContextMenu.Items.OfType<ToolStripMenuItem>()
                            .Concat(gridContextMenu.Items.OfType<ToolStripMenuItem>())
                            .FirstOrDefault(item => StringUtil.AsString(item.Tag) == command);
                    if (menuItem != null && menuItem.Enabled)
                        performClickMethod?.Invoke(menuItem, new object[] { EventArgs.Empty });
                }
            });
        ((System.ComponentModel.ISupportInitialize) (this.resultsGrid)).EndInit();
        this.gridContextMenu.ResumeLayout(false);
        this.statusStrip.ResumeLayout(false);
        this.statusStrip.PerformLayout();
        this.mainSplit.Panel1.ResumeLayout(false);
        this.mainSplit.Panel2.ResumeLayout(false);
        this.mainSplit.Panel2.PerformLayout();
        ((System.ComponentModel.ISupportInitialize) (this.mainSplit)).EndInit();
        this.mainSplit.ResumeLayout(false);
        this.gridContainer.ContentPanel.ResumeLayout(false);
        this.gridContainer.ContentPanel.PerformLayout();
        this.gridContainer.LeftToolStripPanel.ResumeLayout(false);
        this.gridContainer.LeftToolStripPanel.PerformLayout();
        this.gridContainer.ResumeLayout(false);
        this.gridContainer.PerformLayout();
        this.gridPanel.ResumeLayout(false);
        this.filterBar.ResumeLayout(false);
        this.filterContextMenu.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize) (this.filterIcon)).EndInit();
        this.filterEditorPanel.ResumeLayout(false);
        this.filterLayout.ResumeLayout(false);
        this.filterLayout.PerformLayout();
        this.sizeFilterPanel.ResumeLayout(false);
        this.sizeFilterPanel.PerformLayout();
        this.sizeFilterLayout.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize) (this.sizeFilterValue)).EndInit();
        this.sideToolStrip.ResumeLayout(false);
        this.sideToolStrip.PerformLayout();
        this.mainToolStrip.ResumeLayout(false);
        this.mainToolStrip.PerformLayout();
        this.mainMenu.ResumeLayout(false);
        this.mainMenu.PerformLayout();
        this.bottomPanel.ResumeLayout(false);
        this.bottomPanel.PerformLayout();
        this.optionsPanel.ResumeLayout(false);
        this.optionsPanel.PerformLayout();
        this.groupModeLayout.ResumeLayout(false);
        this.groupModeLayout.PerformLayout();
        this.copyTextContextMenu.ResumeLayout(false);
        this.folderContextMenu.ResumeLayout(false);
        this.clearLogContextMenu.ResumeLayout(false);
        this.toolbarContextMenu.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
