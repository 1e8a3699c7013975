/*
 * Builds and maintains the main window's command surface and its grid interaction. Toolbar buttons
 * and copied menus are clones whose Tag points back at the original menu item, and one shared
 * click handler replays the original's click through a cached non-public method, which the grid's
 * key handler also uses for shortcuts. RefreshCommandStates then copies enabled, available, text
 * and tooltip state from each source item to its clone, gated by whether the grid holds rows
 * beyond headerRowCount. Other methods handle the recent-files list, language and font switching,
 * sorting, column sizing, command-line start-up and the update prompt.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

internal sealed partial class MainWindow : Form, IFilterDialog, RuleSource, ViewCallback
{
    /// <summary>
    /// Makes a toolbar item for a menu item, with its Tag set to the source so later refreshes and
    /// clicks can find the original. Items with children become drop-down buttons whose entries are
    /// tagged copies of the children. The open and open-folder items are excluded and always become
    /// plain buttons, because RefreshCommandStates rewrites their text and clears any drop-down
    /// entries.
    /// </summary>
    private ToolStripItem CloneMenuForToolbar(ToolStripItem source)
    {
        var keysConverter = TypeDescriptor.GetConverter(typeof(Keys));

        if(source is ToolStripSeparator)
            return(new ToolStripSeparator());

        // The method is looked up once by a name taken from the string table and cached; if the
        // lookup finds nothing, the null-conditional Invoke below makes clicks do nothing instead
        // of throwing.
        if(performClickMethod == null)
            performClickMethod = typeof(ToolStripItem).GetMethod(StringTable.Get(766), BindingFlags.NonPublic | BindingFlags.Instance);

        if(forwardClickHandler == null)
            forwardClickHandler = (sender, e) => 
            {
                var target = ((sender as ToolStripItem)?.Tag as ToolStripItem);

                if(target != null)
                    performClickMethod?.Invoke(target, ArgArrays.Create(new object[] { e }));
            };

        ToolStripItem result = null;

        if(source is ToolStripMenuItem menuItem && menuItem.DropDownItems.Count > 0 && menuItem != openMenuItem && menuItem != openFolderMenuItem)
        {
            var dropDownButton = new ToolStripDropDownButton(source.Text, source.Image, forwardClickHandler);

            // Hovering opens the drop-down, so submenu entries can be reached without clicking.
            dropDownButton.MouseHover += OpenDropDownOnHover;

            for(var index = 0; index < menuItem.DropDownItems.Count; index++)
            {
                var child = menuItem.DropDownItems[index];
                var copy = new ToolStripMenuItem(child.Text, child.Image, forwardClickHandler) { Tag=child };
                var tip = StringUtil.AsString(child.Text);

                if(child is ToolStripMenuItem childMenuItem && childMenuItem.ShortcutKeys != 0)
                {
                    // The tooltip gets the shortcut text appended, with a string-table fragment
                    // before it and a closing parenthesis after it.
                    tip = tip + StringTable.Get(767) + keysConverter.ConvertToString(childMenuItem.ShortcutKeys) + ")";
                    copy.ShortcutKeys = childMenuItem.ShortcutKeys;
                }

                // Removing '&' drops the mnemonic markers from the tooltip; the item text keeps
                // them.
                copy.ToolTipText = tip.Replace("&", string.Empty);
                copy.AutoToolTip = true;
                copy.Available = child.Available;
                dropDownButton.DropDownItems.Add(copy);
            }

            result = dropDownButton;
        }

        if(result == null)
            result = new ToolStripMenuItem(source.Text, source.Image, forwardClickHandler);

        result.Tag = source;

        // A null ToolTipText falls back to the item text.
        var toolTip = source.ToolTipText ?? StringUtil.AsString(source.Text);

        if(source is ToolStripMenuItem shortcutItem && shortcutItem.ShortcutKeys != 0)
            toolTip = toolTip + StringTable.Get(732) + keysConverter.ConvertToString(shortcutItem.ShortcutKeys) + ")";

        result.ToolTipText = toolTip.Replace("&", string.Empty);
        // Only the image is shown on the strip, so the tooltip is the only place the label
        // appears.
        result.DisplayStyle = ToolStripItemDisplayStyle.Image;
        result.Available = source.Available;
        result.AutoToolTip = true;

        return result;
    }

    /// <summary>
    /// Static hover handler; it opens the drop-down only when there is at least one entry, so an
    /// empty button shows no empty popup.
    /// </summary>
    private static void OpenDropDownOnHover(object sender, EventArgs e)
    {
        var button = sender as ToolStripDropDownButton;

        if(button != null)
        {
            var items = button.DropDownItems;

            if(items != null && items.Count > 0)
                button.ShowDropDown();
        }
    }

    /// <summary>
    /// Copies a menu item and one level of its children into new items that forward clicks to the
    /// originals through their Tag. Unlike CloneMenuForToolbar, it keeps the existing tooltips
    /// unchanged and builds no drop-down buttons. Grandchildren are not copied.
    /// </summary>
    private ToolStripItem CopyMenuItem(ToolStripItem source)
    {
        if(source is ToolStripSeparator)
            return(new ToolStripSeparator());

        var copy = new ToolStripMenuItem(source.Text, source.Image, forwardClickHandler);

        copy.Tag = source;
        copy.ToolTipText = source.ToolTipText;
        copy.Available = source.Available;

        if(source is ToolStripMenuItem menuItem)
        {
            copy.ShortcutKeys = menuItem.ShortcutKeys;

            for(var index = 0; index < menuItem.DropDownItems.Count; index++)
            {
                var child = menuItem.DropDownItems[index];
                var childCopy = new ToolStripMenuItem(child.Text, child.Image, forwardClickHandler) { Tag=child, ToolTipText=child.ToolTipText };

                if(child is ToolStripMenuItem childMenuItem && childMenuItem.ShortcutKeys != 0)
                    childCopy.ShortcutKeys = childMenuItem.ShortcutKeys;

                childCopy.Available = child.Available;
                copy.DropDownItems.Add(childCopy);
            }
        }

        return copy;
    }

    /// <summary>
    /// Pushes the current state of the source menu items onto the toolbar and sets the
    /// grid-dependent controls. It returns at once while stateUpdatesEnabled is false, which
    /// SelectRowAt relies on during bulk deselection.
    /// </summary>
    private void RefreshCommandStates()
    {
        if(!stateUpdatesEnabled)
            return;

        UpdateMenuItemStates();

        var keysConverter=TypeDescriptor.GetConverter(typeof(Keys));

        for(var index = 0; index < mainToolStrip.Items.Count; index++)
        {
            var toolItem=mainToolStrip.Items[index];
            var source=toolItem.Tag as ToolStripItem;

            if(source == null)
                continue;

            // A toolbar button is enabled only if its source is enabled and available and the grid
            // holds at least one row beyond headerRowCount.
            toolItem.Enabled = source.Enabled && resultsGrid.RowCount > headerRowCount && source.Available;
            toolItem.Available = source.Available;

            toolItem.Text = source.Text;
            toolItem.ToolTipText = source.ToolTipText;

            var sourceTag= StringUtil.AsString(source.Tag);

            if(toolItem.Enabled)
            {
                toolItem.Text = source.Text;

                // Only sources whose Tag is empty or "1" get their tooltip rebuilt from the text
                // and shortcut. When disabled, these same items lose their text and tooltip; items
                // with other tags keep the values copied just above.
                if(StringUtil.IsEmpty(sourceTag) || sourceTag == "1")
                {
                    toolItem.ToolTipText = source.Text;

                    if(source is ToolStripMenuItem sourceMenuItem && sourceMenuItem.ShortcutKeys != 0)
                        toolItem.ToolTipText = toolItem.ToolTipText + StringTable.Get(767) + keysConverter.ConvertToString(sourceMenuItem.ShortcutKeys) + ")";
                }
            }
            else if(StringUtil.IsEmpty(sourceTag) || sourceTag == "1")
            {
                toolItem.Text = null;
                toolItem.ToolTipText = null;
            }
        }

        var firstItem=fileList.FirstItem;
        // The open and open-folder buttons are found by their Tag. Their text and tooltip name the
        // file list's first item, and stay empty when the button is disabled or there is no first
        // item.
        var primaryButton = mainToolStrip.Items.OfType<ToolStripItem>().FirstOrDefault(candidate 
        => 
        {
            return(candidate.Tag == openMenuItem);
        });

        if(primaryButton != null)
        {
            var primaryText = string.Empty;

            if(primaryButton.Enabled && firstItem != null)
                primaryText = StringUtil.Format(Messages.OpenFirstItemFormat, firstItem.Name);

            primaryButton.ToolTipText = primaryText;
            primaryButton.Text = primaryText;

            if(primaryButton is ToolStripDropDownButton primaryDropDown)
                primaryDropDown.DropDownItems.Clear();
        }

        var secondaryButton = mainToolStrip.Items.OfType<ToolStripItem>().FirstOrDefault(candidate 
        => 
        {
            return(candidate.Tag == openFolderMenuItem);
        });

        if(secondaryButton != null)
        {
            var secondaryText = string.Empty;

            if(secondaryButton.Enabled && firstItem != null)
                secondaryText = StringUtil.Format(Messages.ShowFirstItemFormat, firstItem.Name);

            secondaryButton.ToolTipText = secondaryText;
            secondaryButton.Text = secondaryText;

            if(secondaryButton is ToolStripDropDownButton secondaryDropDown)
                secondaryDropDown.DropDownItems.Clear();
        }

        var hasRows = resultsGrid.RowCount > headerRowCount;

        groupMenu.Enabled = hasRows;
        // The show-checked toggle stays enabled while it is checked even with an empty grid, so
        // the user can still switch it off.
        showCheckedButton.Enabled = hasRows || showCheckedButton.Checked;
        checkMenu.Enabled = hasRows;
        uncheckMenu.Enabled = hasRows;
        viewDropDown.Enabled = hasRows;
        // The single '&' evaluates both operands; the result is true only if loading is allowed
        // and there are rows.
        saveResultsMenuItem.Enabled = FeatureFlagExtensions.AllowsLoad(featureFlags) & hasRows;

        if(viewDropDown.Enabled)
            for(var index = 0; index < viewDropDown.DropDownItems.Count; index++)
            {
                var subItem=viewDropDown.DropDownItems[index];
                var subSource=subItem.Tag as ToolStripItem;

                if(subSource == null)
                    continue;

                subItem.Enabled = subSource.Enabled;
            }

        findButton.Enabled = resultsGrid.RowCount > headerRowCount;

        // An empty grid hides the search window, since there is nothing left to search.
        if(searchForm != null && resultsGrid.RowCount == headerRowCount)
            searchForm.Visible = false;

        logButton.Enabled = fileList.OperationHistory.Count > 0;

        // With no checked entries, the anchor rule is switched off both on the button and in the
        // file list, and the button is disabled, so the two cannot stay on without a checked
        // entry.
        if(!checkedEntries.Any())
        {
            anchorRuleButton.Checked = false;
            fileList.UseAnchorRule = false;
            anchorRuleButton.Enabled = false;
        }
        else
            anchorRuleButton.Enabled = true;

        // When this option is set and the grid has rows, disabled toolbar items are hidden. This
        // overrides the Available value copied from the source earlier in this method.
        if(hideDisabledToolItems & hasRows)
        {
            var toolItems = mainToolStrip.Items.Cast<ToolStripItem>();

            foreach(var visibleItem in toolItems)
                visibleItem.Available = visibleItem.Enabled;
        }

        // The complete-groups check box is only usable while the file list reports incomplete
        // groups.
        completeGroupsCheckBox.Enabled = fileList.HasIncomplete;
    }

    /// <summary>
    /// Acts only when Control, Alt and Shift are all held at the moment of the event; each such
    /// event flips the menu's visibility.
    /// </summary>
    private void ToggleHiddenPanelOnModifiers(object sender, EventArgs e)
    {
        var modifiers=ModifierKeys;

        // unlock hidden menu
        if((modifiers & Keys.Control) != 0 && (modifiers & Keys.Alt) != 0 && (modifiers & Keys.Shift) != 0)
            debugMenu.Visible = !debugMenu.Visible;
    }

    /// <summary>
    /// Switches the UI language from a language menu item. The default item resets with null
    /// translations. Other items take the part of their text before the first '|' as the language
    /// file. The language is applied, and the joined translations become the tooltip, only when
    /// parsing yields at least one entry. The check mark moves to the clicked item either way.
    /// </summary>
    private void SelectLanguageMenuItem(object sender, EventArgs e)
    {
        var item=sender as ToolStripMenuItem;

        // Clicking the already-checked item does nothing.
        if(item == null || item.Checked)
            return;

        // reset to default settings
        if(VersionFormatter.AreSame(item, defaultLanguageMenuItem))
            LanguageManager.SetLanguage(null, StringUtil.AsString(defaultLanguageMenuItem.Text));
        else
        {
            var translations=LanguageManager.ParseLanguageFile(EnumerableUtil.FirstOr(StringUtil.AsString(item.Text).Split('|'), string.Empty));

            if(translations.Count > 0)
            {
                LanguageManager.SetLanguage(translations, StringUtil.AsString(item.Text));
                item.ToolTipText = DictionaryHelpers.Join(translations, StringTable.Get(768), null);
            }
        }

        // The first switch has no previous selection on record, so the default item is treated as
        // the one to uncheck.
        if(selectedLanguageItem == null)
            selectedLanguageItem = defaultLanguageMenuItem;

        selectedLanguageItem.Checked = false;
        item.Checked = true;
        selectedLanguageItem = item;
    }

    /// <summary>
    /// Plain wrapper around the busy field, with no side effects on get or set.
    /// </summary>
    private bool IsBusy
    {
        get
        {
            return busy;
        }
        set
        {
            busy = value;
        }
    }

    /// <summary>
    /// Keyboard handling for the results grid. Ctrl combinations jump between rows and groups, Home
    /// and End scroll horizontally, and Space checks or marks rows. Plus and minus collapse or
    /// expand groups. Letters feed a rolling typed-key buffer, and other keys are matched against
    /// menu shortcuts. Each branch sets e.Handled so later branches and the shortcut loop skip the
    /// key.
    /// </summary>
    private void HandleGridKeyDown(object sender, KeyEventArgs e)
    {
        var modifiers= ModifierKeys;

        // select first/last element
        if(modifiers == Keys.Control)
        {
            // move to first element
            if(e.KeyCode == Keys.PageUp || e.KeyCode == Keys.Home)
            {
                keyboardRowIndex = 0;
                SelectRowAt(keyboardRowIndex);
                e.Handled = true;

                return;
            }

            // move to last element
            if(e.KeyCode == Keys.PageDown || e.KeyCode == Keys.End)
            {
                keyboardRowIndex = resultsGrid.RowCount-1;
                SelectRowAt(resultsGrid.RowCount-1);
                e.Handled = true;

                return;
            }

            // move up
            if(e.KeyCode == Keys.Up)
            {
                if(resultsGrid.CurrentCell != null)
                {
                    // Example: with the cursor in a group, the row index is first moved to that
                    // group's header. The scan then looks upward for the previous header and
                    // selects the row after it, which is the first entry of the previous group. If
                    // no earlier header exists at or after headerRowCount, nothing moves.
                    var rowIndex = resultsGrid.CurrentCell.RowIndex;

                    rowIndex = GetGroupHeaderIndex(rowIndex);

                    for(var index = rowIndex-1; index >= headerRowCount; index--)
                        if(IsGroupRow(index))
                        {
                            SelectRowAt(index + 1);

                            break;
                        }

                    e.Handled = true;

                    return;
                }

                e.Handled = true;

                return;
            }

            // move down
            if(e.KeyCode == Keys.Down)
            {
                if(resultsGrid.CurrentCell != null)
                {
                    // Selects the first entry after the next group header below the cursor; if
                    // there is no later header, the selection stays.
                    for(var index = resultsGrid.CurrentCell.RowIndex + 1; index < resultsGrid.RowCount; index++)
                        if(IsGroupRow(index))
                        {
                            SelectRowAt(index + 1);

                            break;
                        }

                    e.Handled = true;

                    return;
                }

                e.Handled = true;

                return;
            }
        }

        // move the scroll to the very left
        if(e.KeyCode == Keys.Home && modifiers == 0)
        {
            // Plain Home and End only change the horizontal scroll, and they are not marked
            // handled, so the grid's own handling still runs.
            resultsGrid.HorizontalScrollingOffset = 0;

            return;
        }

        // move the scroll to the very right
        if(e.KeyCode == Keys.End && modifiers == 0)
        {
            // Int32.MaxValue relies on the grid clamping the offset to its maximum, which scrolls
            // fully right.
            resultsGrid.HorizontalScrollingOffset = Int32.MaxValue;

            return;
        }

        if(e.KeyCode == Keys.Space)
        {
            if(resultsGrid.SelectedRows.Count == 1)
            {
                var row = resultsGrid.CurrentRow;

                if(row == null)
                    return;

                // Space on a group header without Control unchecks the whole group if any entry in
                // it is checked, and otherwise checks all of its entries.
                if(IsGroupRow(row.Index))
                {
                    if((modifiers & Keys.Control) == 0)
                    {
                        var bucket = GetBucketForRow(row);

                        if(bucket != null)
                        {
                            var anyChecked = bucket.Any(entry => 
                            {
                                return(entry.IsChecked);
                            });

                            SetBucketChecked(row.Index, !anyChecked);
                            e.Handled = true;
                        }
                    }
                }
                else if((modifiers & Keys.Control) == 0)
                {
                    SetRowChecked(row.Index, !IsRowChecked(row.Index));
                    e.Handled = true;
                }
                else if(CanMarkRow(row.Index))
                {
                    SetRowMarked(row.Index, !IsRowMarked(row.Index));
                    e.Handled = true;
                }
            }
            else
            {
                if((modifiers & Keys.Control) == 0)
                {
                    // With several rows selected, plain Space toggles each selected entry through
                    // the file list in one call; Control+Space does nothing here.
                    var selectedEntries = GetSelectedEntries(true).ToHashSet();

                    fileList.ApplyCheckModeItems(selectedEntries, CheckMode.Toggle);
                    e.Handled = true;
                }
            }

            // exit quickly if possible
            if(e.Handled)
                return;
        }

        // Any key that is not an unshifted letter clears the typed-key buffer further down.
        var resetTypedKeys = true;

        // expand/collapse rows in Group-by-view mode
        if(e.KeyCode == Keys.Add || e.KeyCode == Keys.Subtract)
        {
            var row = resultsGrid.CurrentRow;

            if(row != null && IsGroupRow(row.Index))
            {
                if(e.KeyCode == Keys.Subtract && !IsGroupCollapsed(row.Index))
                {
                    SetGroupCollapsed(row.Index, true);
                    e.Handled = true;
                }
                else if(e.KeyCode == Keys.Add && IsGroupCollapsed(row.Index))
                {
                    SetGroupCollapsed(row.Index, false);
                    e.Handled = true;
                }
            }
        }
        else if((modifiers & Keys.Shift) == 0)
        {
            var keyValue = e.KeyValue;

            if(keyValue >= (int)Keys.A && keyValue <= (int)Keys.Z)
            {
                resetTypedKeys = false;

                // The buffer keeps at most as many letters as the string-table sequence; the
                // oldest letter is dropped before the new one is added. When the buffer equals the
                // sequence, the debug menu is shown.
                if(typedKeys.Length == StringTable.Get(774).Length)
                    typedKeys.Remove(0, 1);

                typedKeys.Append((Char) e.KeyValue);

                if(typedKeys.Length == StringTable.Get(774).Length && typedKeys.ToString() == StringTable.Get(774))
                {
                    debugMenu.Visible = true;
                    e.Handled = true;

                    return;
                }
            }
        }

        // open search window
        if(e.KeyData == (Keys.F | Keys.Control))
        {
            ShowFindBar();
            e.Handled = true;
        }

        // highlight next
        if(e.KeyData == Keys.F3)
        {
            if(searchForm != null && searchForm.Visible)
                searchForm.FindNext();

            e.Handled = true;
        }

        // reset key sequence filter if only this key was pressed
        if(resetTypedKeys)
            typedKeys.Remove(0, typedKeys.Length);

        // process pre-defined user key-bindings
        for(var itemIndex = 0; itemIndex < mainMenu.Items.Count && !e.Handled; itemIndex++)
            if(mainMenu.Items[itemIndex] is ToolStripMenuItem menuItem && menuItem.Enabled && menuItem.Available)
            {
                if(menuItem.ShortcutKeys == e.KeyData)
                {
                    performClickMethod?.Invoke(menuItem, ArgArrays.EmptyEventArgs);
                    e.Handled = true;
                }
                else
                    for(var subIndex = 0; subIndex < menuItem.DropDownItems.Count && !e.Handled; subIndex++)
                        if(menuItem.DropDownItems[subIndex] is ToolStripMenuItem subItem && subItem.Enabled && subItem.Available && subItem.ShortcutKeys == e.KeyData)
                        {
                            performClickMethod?.Invoke(subItem, ArgArrays.EmptyEventArgs);
                            e.Handled = true;
                        }
            }
    }

    /// <summary>
    /// Selects exactly one row and makes its first cell current. Out-of-range indexes are ignored.
    /// </summary>
    private void SelectRowAt(int rowIndex)
    {
        if(rowIndex < 0 || resultsGrid.Rows.Count <= rowIndex)
            return;

        try
        {
            // While stateUpdatesEnabled is false, any RefreshCommandStates call made during the
            // deselection loop returns early. The finally block makes sure the flag is restored
            // even if selection throws.
            stateUpdatesEnabled = false;

            foreach(var row in resultsGrid.SelectedRows.OfType<DataGridViewRow>())
                row.Selected = false;

            stateUpdatesEnabled = true;
            resultsGrid.Rows[rowIndex].Selected = true;
            resultsGrid.CurrentCell = resultsGrid.Rows[rowIndex].Cells[0];
        }
        finally
        {
            stateUpdatesEnabled = true;
        }
    }

    /// <summary>
    /// While the progress bar is visible, the bar is sized from the options panel and the size and
    /// checked labels are hidden. When it is hidden, the labels are shown again.
    /// </summary>
    private void ResizeSidePanel(object sender, EventArgs e)
    {
        if(progressBar.Visible)
        {
            // Math.Min with 0 gives 0 for any non-negative width, so the bar ends up at
            // optionsPanel.Width-50, for example 200 for a 250-pixel panel.
            progressBar.Width = Math.Min(0, progressBar.Width);
            progressBar.Width += optionsPanel.Width-50;
        }

        foreach(var item in new[] {sizeCaptionLabel, sizeLabel, selectedLabel, checkedCaptionLabel, checkedLabel})
            item.Visible = !progressBar.Visible;
    }

    /// <summary>
    /// Sets the sort glyph and bold header on one column, clears them on every other sortable
    /// column, and hands the resulting field and order to the file list.
    /// </summary>
    private void ApplySortGlyph(DataGridViewColumn sortColumn, SortOrder defaultOrder)
    {
        var order=defaultOrder;

        // A column that already shows a glyph flips its direction, for example Descending to
        // Ascending. A column with no glyph takes defaultOrder.
        if(sortColumn.HeaderCell.SortGlyphDirection != SortOrder.None)
            order = sortColumn.HeaderCell.SortGlyphDirection == SortOrder.Descending ? SortOrder.Ascending : SortOrder.Descending;

        sortColumn.HeaderCell.SortGlyphDirection = order;
        sortColumn.HeaderCell.Style.Font = FontUtil.WithStyle(resultsGrid.Font, FontStyle.Bold);

        foreach(DataGridViewColumn column in resultsGrid.Columns)
        {
            if(column.SortMode == DataGridViewColumnSortMode.NotSortable)
                continue;

            if(column == sortColumn)
                continue;

            column.HeaderCell.SortGlyphDirection = SortOrder.None;
            column.HeaderCell.Style.Font = null;
        }

        // The sort field comes from columnSortFields keyed by this column object.
        fileList.SortSpec = (columnSortFields[sortColumn], order);
    }

    /// <summary>
    /// Opens a results document, either chosen in the open dialog or taken from a recent-files item
    /// whose text is the path. Any failure is logged and shown in a message box.
    /// </summary>
    private void OpenFileFromMenu(object sender, EventArgs e)
    {
        try
        {
            string fileName = null;

            if(sender == openResultsMenuItem)
            {
                var result=DialogResult.Cancel;

                try
                {
                    result = openResultsDialog.ShowDialog();
                }
                catch(Exception dialogError)
                {
                    // If the dialog throws, the error is logged and the dialog is shown once more
                    // with AutoUpgradeEnabled off, which uses the older dialog style.
                    ErrorReporter.Log(dialogError, StringTable.Get(779));
                    openResultsDialog.AutoUpgradeEnabled = false;
                    result = openResultsDialog.ShowDialog();
                }

                if(result == DialogResult.OK)
                    fileName = openResultsDialog.FileName;
            }
            else if(sender is ToolStripItem item)
                fileName = item.Text;

            if(StringUtil.HasText(fileName))
            {
                // The current results and cached tooltips are cleared, and a collection is forced
                // before loading, so the old data is released first.
                ClearResults();
                toolTipCache.Clear();

                GC.Collect();
                OpenDocument(fileName);
            }
        }
        catch(Exception ex)
        {
            ErrorReporter.Log(ex, StringTable.Get(780));
            MessageBox.Show(ex.Message);
        }
    }

    /// <summary>
    /// Moves a path to the top of the recent list. Earlier copies are removed case-insensitively
    /// under the current culture, and the list is capped at 8. Example: with 8 entries and a new
    /// path, the new path goes in at position 0 and the ninth entry is dropped.
    /// </summary>
    internal void AddRecentFile(string path)
    {
        if(StringUtil.IsEmpty(path))
            return;

        try
        {
            // move project to top if already defined
            for(var index=0; index < recentFiles.Count; index++)
                if(recentFiles[index].Equals(path, StringComparison.CurrentCultureIgnoreCase))
                    recentFiles.RemoveAt(index--);

            recentFiles.Insert(0, path);

            while(recentFiles.Count > 8)
                recentFiles.RemoveAt(8);

            RebuildRecentMenu();
        }
        catch(Exception ex)
        {
            ErrorReporter.Log(ex, StringTable.Get(781));
        }
    }

    /// <summary>
    /// Rebuilds the recent-files submenu from the list. Paths that no longer exist on disk are also
    /// removed from the list itself, and the submenu is disabled when nothing remains.
    /// </summary>
    private void RebuildRecentMenu()
    {
        recentFilesMenuItem.DropDownItems.Clear();

        // ToArray iterates over a snapshot, so removing from recentFiles inside the loop is
        // allowed.
        foreach(var file in recentFiles.ToArray())
        {
            if(File.Exists(file))
                recentFilesMenuItem.DropDownItems.Add(file, null, OpenFileFromMenu);
            else
                recentFiles.Remove(file);
        }

        recentFilesMenuItem.Enabled = recentFilesMenuItem.DropDownItems.Count > 0;
    }

    /// <summary>
    /// Fits the visible columns to the grid width by shrinking or widening only the name, folder
    /// and, when visible, comment columns, each in proportion to its own width.
    /// </summary>
    private void ResizeColumnsToFit()
    {
        if(markColumn.Visible)
            resultsGrid.AutoResizeColumn(markColumn.Index, DataGridViewAutoSizeColumnMode.ColumnHeader);

        var excess = resultsGrid.Columns.OfType<DataGridViewColumn>().Where(visible => visible.Visible).Aggregate(0, (sum, column) =>
        {
            return(column.Width + sum);
        }) - resultsGrid.Width;

        var resizable = nameColumn.Width + folderColumn.Width + (commentColumn.Visible ? commentColumn.Width : 0);

        // Example: name 300, folder 200, comment hidden, excess 100. Then resizable is 500, name
        // loses 60 and becomes 240, and folder loses 40 and becomes 160. A negative excess widens
        // the columns. Integer division truncates, so the fit can be off by a pixel or two.
        nameColumn.Width -= (nameColumn.Width * excess / resizable);
        folderColumn.Width -= (folderColumn.Width * excess / resizable);

        if(commentColumn.Visible)
            commentColumn.Width -= (commentColumn.Width * excess / resizable);
    }

    /// <summary>
    /// Renames the entry on the edited row inside the bucket that belongs to the row's group
    /// header.
    /// </summary>
    private void ApplyCellEdit(int rowIndex, string newName)
    {
        var entry = GetEntryAt(rowIndex);
        var bucket = GetBucketAt(GetGroupHeaderIndex(rowIndex));

        fileList.RenameItem(bucket, entry, newName);
    }

    public void OnAboutClicked(object sender, EventArgs e)
    {
        UpdateManager.OpenHelpPage();
    }

    /// <summary>
    /// Offers the newest version found by the updater. If an update file is already available
    /// locally, it is installed directly without a prompt. Otherwise the change lines are
    /// formatted, and the user is asked to confirm before download and install.
    /// </summary>
    private void OfferUpdate()
    {
        if(updater.LatestVersion == null)
            return;

        string versionName;

        if(updater.TryLocateUpdateFile())
        {
            InstallUpdate();

            return;
        }
        else
            versionName = updater.LatestVersionName;

        string details;
        var lines = updater.ChangeLines;

        // only show a single error
        if(lines.Count == 1 && lines[0].StartsWith(StringTable.Get(79), StringComparison.Ordinal))
            details = lines[0];
        else
        {
            var builder = new StringBuilder(256);

            // The header and prefixed lines are added only if at least one line has visible text;
            // otherwise details stays empty.
            if(lines.Any(line => StringUtil.HasText(line.Trim())))
            {
                var count = lines.Count;

                builder.AppendLine(Messages.DuplicateNamesHeader);
                builder.AppendLine();

                for(int i = 0; i < count; i++)
                {
                    builder.Append(StringTable.Get(782));
                    builder.AppendLine(lines[i]);
                }
            }

            details = builder.ToString();
        }

        var message = StringUtil.Format(Messages.DuplicateSetsFormat, versionName) + lineBreak + Messages.ContinueWithDuplicates;

        // A Yes answer records acceptance in updateAccepted before the download starts.
        if(DialogHelper.ShowConfirmation(details, message, versionName, updater.LatestVersion) == DialogResult.Yes)
        {
            updateAccepted = true;

            DownloadAndInstallUpdate(false);
        }
    }

    private void CheckForUpdates()
    {
        // exit if we did not look-up online-resources yet
        if(!settings.AutoCheckUpdates)
            return;

        // A negative span means the last-run date is in the future, and it triggers a check just
        // like 24 or more hours. For example, a last run 30 hours ago starts the background load.
        var elapsed = (DateTime.Now-settings.LastRunDate);

        if(elapsed.Ticks < 0 || elapsed.TotalHours >= 24)
            StartBackgroundLoad(null);
    }

    /// <summary>
    /// Handles start-up arguments. args[0] is the program path, so options start at index 1. A help
    /// option shows the text dialog, and processing then continues. A first argument with a
    /// particular string-table suffix, or one naming an existing file, is opened as a document.
    /// Otherwise option/value pairs are collected and a batch search starts if there are patterns
    /// and the user did not cancel.
    /// </summary>
    private void ProcessCommandLine()
    {
        var args = Environment.GetCommandLineArgs().Select(arg => arg.Trim()).ToArray();

        if(args.Length > 1)
        {
            var settingsFile = string.Empty;
            var firstArg = args[1];

            // show info dialog, if the first CL argument is "?"
            if((new[] {"?", StringTable.Get(783), StringTable.Get(784), StringTable.Get(785), StringTable.Get(786)}).Any(helpOption => helpOption == firstArg))
            {
                using var helpDialog = new TextViewerDialog();

                helpDialog.ShowDialog();
            }

            if(args[1].EndsWith(StringTable.Get(787), StringComparison.Ordinal) || File.Exists(args[1]))
                OpenDocument(args[1]);
            else
            {
                var patterns = new List<String>();
                var cancel = false;
                var hashType = String.Empty;

                // The loop stops one short of the end, so args[index + 1] always exists. A
                // trailing option with no value is ignored, and values are also checked as
                // options.
                for(var index = 1; index < args.Length-1; index++)
                {
                    var option = args[index];

                    if(option.Equals(StringTable.Get(788), StringComparison.OrdinalIgnoreCase))
                    {
                        // Quotes and asterisks are trimmed only from the whole value's ends before
                        // splitting. For example, "*.jpg;*.png" becomes ".jpg" and "*.png".
                        var parts = args[index + 1].Trim().Trim('"', '*').Split(';').ToArray();

                        patterns.AddRange(parts);
                    }
                    else if(option.Equals(StringTable.Get(789), StringComparison.OrdinalIgnoreCase) || option.Equals(StringTable.Get(790), StringComparison.OrdinalIgnoreCase))
                    {
                        hashType = args[index + 1];

                        // An unknown hash type lists the known profile names and lets the user
                        // answer No to cancel the batch. On Yes, the unknown name is still passed
                        // on.
                        if(settings.MatchRules.Profiles.FindProfile(hashType) == null)
                        {
                            var knownTypes = StringUtil.Join(settings.MatchRules.Profiles.AllProfiles.Select(profile => "'" + profile.Name + "'"), StringTable.Get(236));

                            if(MessageBox.Show(StringUtil.Format(Messages.UnknownHashTypeFormat, hashType) + lineBreak + StringUtil.Format(Messages.KnownHashTypesFormat, knownTypes) + lineBreak + Messages.ContinuePrompt, AboutForm.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
                                cancel = true;
                        }
                    }
                    else if(option.Equals(StringTable.Get(791), StringComparison.OrdinalIgnoreCase) || option.Equals(StringTable.Get(792), StringComparison.OrdinalIgnoreCase))
                    {
                        // A settings file is accepted only when FileListModel reports it is
                        // available and the file exists; a missing file produces a warning.
                        if(FileListModel.IsAvailable)
                        {
                            var candidate = args[index + 1];

                            if(File.Exists(candidate))
                                settingsFile = candidate;
                            else
                                ShowWarning(StringTable.Get(793) + candidate + StringTable.Get(794));
                        }
                    }
                }

                if(patterns.Count > 0 && !cancel)
                    StartBatchSearch(patterns.ToArray(), hashType, settingsFile);
            }
        }
    }

    /// <summary>
    /// Starts the background update work. The request-history call gets OnUpdateInfo as its
    /// callback. The key list is requested only while the debug menu is available and the global
    /// options exist and are not of the special kind. The update-info request begins last.
    /// </summary>
    private void StartBackgroundLoad(object state)
    {
        updater.RunRequestHistoryInBackground(state, applicationId, arg => OnUpdateInfo(arg));

        var options = FileListModel.GetGlobalOptions();

        if(debugMenu.Available && options != null && !options.IsSpecialKind())
        {
            updater.RequestKeyList(applicationId);
        }

        updater.BeginRequestUpdateInfo();
    }

    /// <summary>
    /// Loading runs through RunBusy as an OpenDocumentTask bound to this window.
    /// </summary>
    private void OpenDocument(string path)
    {
        RunBusy(new OpenDocumentTask { Window = this, FilePath = path }.Run);
    }

    private void OnFindClicked(object sender, EventArgs e)
    {
        ShowFindBar();
    }

    /// <summary>
    /// Shows the search window only while the find button is enabled. On first use, the window is
    /// created at the right edge of this window, level with the grid container, and made an owned
    /// form. Later calls hide and show it again.
    /// </summary>
    private void ShowFindBar()
    {
        if(!findButton.Enabled)
            return;

        if(searchForm == null)
        {
            searchForm = new SearchForm();
            searchForm.Location = new Point(Location.X + Size.Width - searchForm.Size.Width, Location.Y + gridContainer.Location.Y);

            AddOwnedForm(searchForm);
        }
        else
        {
            searchForm.Visible = false;
            searchForm.Show();
        }

        searchForm.Show();
    }

    /// <summary>
    /// When the main window deactivates while the search window is visible and not active, the
    /// search window turns partly transparent.
    /// </summary>
    private void OnDeactivateFade(object sender, EventArgs e)
    {
        if(searchForm != null && searchForm.Visible && ActiveForm != searchForm)
            searchForm.Opacity = 0.7;
    }

    /// <summary>
    /// Disposes every ToolTip in the component container; any exception is caught and ignored.
    /// </summary>
    private void DisposeToolTips()
    {
        try
        {
            var toolTips = components.Components.OfType<ToolTip>();

            foreach(var toolTip in toolTips)
                toolTip.Dispose();
        }
        catch
        {}
    }

    private void OpenDropDownOnClick(object sender, EventArgs e)
    {
        (sender as ToolStripDropDownItem)?.ShowDropDown();
    }

    /// <summary>
    /// Toggles the log window. It is recreated when missing or when its Handle is zero, hidden if
    /// visible, and otherwise shown with the current operation history.
    /// </summary>
    private void ToggleLogWindow(object sender, EventArgs e)
    {
        if(logViewer == null || logViewer.Handle == IntPtr.Zero)
            logViewer = new LogViewerForm();

        if(logViewer.Visible)
        {
            logViewer.Hide();

            return;
        }

        logViewer.ShowLog(fileList.OperationHistory);
    }

    /// <summary>
    /// Returns the position of the window's current font within the fonts array.
    /// </summary>
    public int GetCurrentFontIndex()
    {
        return(VersionFormatter.IndexOf(fonts, this.Font));
    }

    /// <summary>
    /// Applies one of the predefined font sizes to the window, menus, status strip, context menu
    /// and toolbar. The index is clamped, so 7 with four fonts becomes 3. Selecting the current
    /// size does nothing.
    /// </summary>
    public void SetFontSize(int sizeIndex)
    {
        sizeIndex = Math.Min(Math.Max(sizeIndex, 0), fonts.Length-1);

        if(sizeIndex == GetCurrentFontIndex())
            return;

        var items=fontSizeMenuItems;
        var font=menuFonts[sizeIndex];

        menuFont = font;
        statusStrip.Font = font;
        gridContextMenu.Font = font;
        mainToolStrip.Font = font;
        // The filter bar is hidden when the font changes.
        filterBar.Visible = false;

        Font = fonts[sizeIndex];

        // The bold font is rebuilt from the grid's new font so that bold cells keep the new size.
        boldFont = FontUtil.WithStyle(resultsGrid.Font, FontStyle.Bold);

        // Each size menu item is drawn in its own size and unchecked, and then only the selected
        // one is checked.
        for(int i = 0; i < items.Length; i++)
        {
            items[i].Checked = false;
            items[i].Font = menuFonts[i];
        }

        items[sizeIndex].Checked = true;

        ApplyFontLayout();

        // The options, statistics and log windows are closed and their references dropped, so
        // later requests create new instances.
        optionsForm?.Close();
        statisticsForm?.Close();
        logViewer?.Close();

        optionsForm = null;
        statisticsForm = null;
        logViewer = null;

        RefreshGrid();
    }

    private void OnFontSizeSelected(object sender, EventArgs e)
    {
        var item=sender as ToolStripMenuItem;

        if(item == null || item.Checked)
            return;

        // An item that is not in the list gives IndexOf -1, which becomes 0, the smallest size.
        var index = Math.Max(VersionFormatter.IndexOf(fontSizeMenuItems, item), 0);

        SetFontSize(index);
    }

    /// <summary>
    /// Checks or unchecks the entries on the rows above the right-clicked row, from row 1 up to but
    /// not including it. If the item's Tag contains a particular string-table text, it uses the
    /// rows below it, up to the end of the grid. For example, with the right-clicked row at 5, rows
    /// 1 to 4 are used.
    /// </summary>
    private void SelectMatchingRows(object sender, EventArgs e)
    {
        var item = sender as ToolStripItem;

        if(item == null)
            return;

        var row = contextRow;

        if(row == null)
            return;

        // The item checks when its Tag equals one of the two check items' tags, and otherwise
        // unchecks.
        var check = item.Tag == checkMenuMatchingItem.Tag || item.Tag == checkMenuMatchingAltItem.Tag;
        var entries = new HashSet<ResultEntry>();
        var index = 1;
        var end = row.Index;

        if(StringUtil.AsString(item.Tag).Contains(StringTable.Get(796)))
        {
            index = row.Index + 1;
            end = resultsGrid.RowCount;
        }

        while(index < end)
        {
            var entry = GetEntryAt(index);

            // Rows without an entry, such as group headers, are skipped. The HashSet prevents
            // duplicate entries.
            if(entry != null)
                entries.Add(entry);

            index++;
        }

        if(entries.Count > 0)
            fileList.CheckItems(entries, check);
    }

    /// <summary>
    /// Switches the button image to match its checked state, stores that state, and redraws the
    /// checked view.
    /// </summary>
    private void ToggleCheckedImage(object sender, EventArgs e)
    {
        showCheckedButton.Image = showCheckedButton.Checked ? Images.Stop_and_Favorite_Image : Images.star4_Image;
        showCheckedImage = showCheckedButton.Checked;

        RefreshCheckedView();
    }

    /// <summary>
    /// Menu clicks from anything other than a ToolStripMenuItem are ignored; the rest go to
    /// ExecuteCommand.
    /// </summary>
    private void RunMenuCommand(object sender, EventArgs e)
    {
        var item= sender as ToolStripMenuItem;

        if(item == null)
            return;

        ExecuteCommand(item);
    }
}
