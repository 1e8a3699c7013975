/*
 * Dialog for editing a list of external tool entries, each with a caption, path, arguments and run
 * mode. The Commands list is the model, and the command combo box shows its captions at matching
 * indexes. Choosing an entry loads its fields into the editors. Each edit builds a new
 * ExternalTool and writes it back through SelectedCommand, which replaces the list slot. Control
 * texts and tooltips are localized by using each control's Tag as a key, with a suffix marking
 * tooltip keys.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

internal sealed class ExtToolsForm : Form, IFilterDialog
{
    /// <summary>
    /// The list the dialog edits; item i always corresponds to combo item i, and entries are
    /// replaced whole rather than changed in place.
    /// </summary>
    public List<ExternalTool> Commands = new List<ExternalTool>();
    #region Event Handlers
    /// <summary>
    /// Blocks a nested rebuild while RefreshCommandList is running.
    /// </summary>
    private bool refreshing;
    public void RefreshCommandList()
        // ツール項目に格納されているデータをビューに反映する
    {
        if (this.refreshing) return;
        this.refreshing = true;
        try
        {
            // Clearing the items resets the selection to -1, so clearing the text boxes next
            // cannot write empty values into an entry through their TextChanged handlers.
            int selIdx = this.commandComboBox.SelectedIndex;

            this.commandComboBox.Items.Clear();
            this.commandComboBox.Items.AddRange(this.Commands.Select(i => (object)i.Caption).ToArray());
            this.pathTextBox.Text = string.Empty;
            this.argumentsTextBox.Text = string.Empty;

            // Restores the old index clamped to the new count. For example, with 3 items and index
            // 2, removing one gives Min(2, 1) = 1. An empty list gives -1, which leaves nothing
            // selected.
            this.commandComboBox.SelectedIndex = Math.Min(selIdx, this.Commands.Count - 1);
        }
        finally
        {
            this.refreshing = false;
        }
    }
    #endregion
    #region Methods
    /// <summary>
    /// Enables the editors only while an entry is selected. Filling the boxes fires their change
    /// handlers, which store the trimmed path and arguments back into the entry.
    /// </summary>
    private void UpdateEditorState()
    {
        int selIdx = this.commandComboBox.SelectedIndex;
        bool enabled = selIdx >= 0;

        this.browseButton.Enabled = this.pathTextBox.Enabled = this.argumentsTextBox.Enabled = enabled;
        this.removeButton.Enabled = this.renameButton.Enabled = enabled;

        var tool = this.SelectedCommand;
        if (tool != null)
        {
            this.pathTextBox.Text = tool.Path;
            this.argumentsTextBox.Text = tool.Arguments;
            // Assumes RunMode values are 0 to 2, matching the three items the constructor adds.
            this.runModeComboBox.SelectedIndex = (int)tool.RunMode;
        }
    }

    /// <summary>
    /// The setter ignores null and out-of-range indexes. It does not refresh the captions in the
    /// combo box, so rename calls RefreshCommandList afterwards.
    /// </summary>
    private ExternalTool SelectedCommand
    {
        get { return this.commandComboBox.SelectedIndex < 0 ? null : this.Commands[this.commandComboBox.SelectedIndex]; }
        set
        {
            if (value == null) return;
            if (this.commandComboBox.SelectedIndex >= 0 && this.commandComboBox.SelectedIndex < this.Commands.Count)
            {
                this.Commands[this.commandComboBox.SelectedIndex] = value;
            }
        }
    }
    #endregion
    private OpenFileDialog openFileDialog;
    private ToolTip toolTip;
    private ComboBox runModeComboBox;
    private TableLayoutPanel mainLayout;
    private TableLayoutPanel buttonLayout;
    private Button cancelButton;
    private Button okButton;
    private Button addButton;
    private Button removeButton;
    private Button browseButton;
    private TextBox pathTextBox;
    private Label argumentsLabel;
    private TextBox argumentsTextBox;
    private Label pathLabel;
    private Label nameLabel;
    private ComboBox commandComboBox;
    private Button renameButton;
    private Label runModeLabel;
    private IContainer components;
    public ExtToolsForm(IList<ExternalTool> extToolCommands)
    {
        this.InitializeComponent();
        MainWindow.PrepareDialog(this);
        // The run-mode items must exist before UpdateEditorState selects one by index.
        this.runModeComboBox.Items.Clear();
        this.runModeComboBox.Items.Add(Messages.CommandScopeOption1);
        this.runModeComboBox.Items.Add(Messages.CommandScopeOption2);
        this.runModeComboBox.Items.Add(Messages.CommandScopeOption3);
        this.runModeComboBox.SelectedIndex = 0;

        // Copies the entries into this dialog's own list; a null argument gives an empty list.
        this.Commands.AddRange(extToolCommands ?? Array.Empty<ExternalTool>());
        // At this point the selection is -1, so the editors start disabled. Selecting item 0 then
        // fires UpdateEditorState to load the first entry.
        this.RefreshCommandList();
        this.UpdateEditorState();
        if (this.commandComboBox.Items.Count > 0) this.commandComboBox.SelectedIndex = 0;

        this.openFileDialog.Filter = StringTable.Get(585);

        // 上書きテキストが存在する場合、その値をコントロールへ反映する。
        if (LanguageManager.Overrides != null) this.ApplyLocalization(LanguageManager.Overrides);
    }

    public void ApplyLocalization(Dictionary<string, string> strings)
    {
        foreach (Control control in GetLocalizableControls())
        {
            var key = (control.Tag as string) + string.Empty;
            var translated = LanguageManager.LookupString(strings, key, null, null);
            string toolTipText;
            // Keys that already end with the tooltip suffix only supply a tooltip. Other keys
            // update the control text when a translation exists, then look up their tooltip under
            // the key plus the suffix.
            if (!key.EndsWith(StringTable.Get(513), StringComparison.OrdinalIgnoreCase))
            {
                if (FieldValueHelper.HasValue(translated)) control.Text = FluentString.ToPlainString(translated);
                toolTipText = FluentString.ToPlainString(LanguageManager.LookupString(strings, key, StringTable.Get(513), string.Empty));
            }
            else
            {
                toolTipText = FluentString.ToPlainString(translated);
            }
            if (StringUtil.HasText(toolTipText)) this.toolTip.SetToolTip(control, toolTipText);
        }
        this.Text = StringUtil.NormalizeEllipsis(this.Text, '…');
    }

    public void SaveLocalization(StringTableLogger logger)
    {
        foreach (Control control in GetLocalizableControls())
        {
            // The export mirrors ApplyLocalization: text goes under the Tag, and tooltip text goes
            // under the Tag plus the suffix, which is added only when missing.
            var key = StringUtil.EmptyIfNull(control.Tag as string);
            if (!key.EndsWith(StringTable.Get(513), StringComparison.OrdinalIgnoreCase)) logger.AddEntry(control.Tag as string, control.Text);
            var toolTipText = this.toolTip.GetToolTip(control);
            if (StringUtil.HasText(toolTipText))
            {
                if (!key.EndsWith(StringTable.Get(513), StringComparison.OrdinalIgnoreCase)) key += StringTable.Get(513);
                logger.AddEntry(key, toolTipText);
            }
        }
    }
    /// <summary>
    /// Shared by apply and export so both cover the same controls, including the form itself for
    /// its title.
    /// </summary>
    private Control[] GetLocalizableControls()
    {
        return new Control[] {
            this,
            this.nameLabel, this.pathLabel, this.argumentsLabel, this.addButton, this.removeButton, this.renameButton, this.runModeLabel,
            this.okButton, this.cancelButton
        };
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
            this.components.Dispose();
        base.Dispose(disposing);
    }
    /// <summary>
    /// Add appends an entry with the next number in its caption and selects it. Remove deletes at
    /// the selected index and lets RefreshCommandList clamp the selection. Rename and run mode keep
    /// the other fields and replace only the one that changed.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new Container();
        ComponentResourceManager resources = new ComponentResourceManager(typeof(ExtToolsForm));
        this.mainLayout = new TableLayoutPanel();
        this.runModeComboBox = new ComboBox();
        this.buttonLayout = new TableLayoutPanel();
        this.renameButton = new Button();
        this.addButton = new Button();
        this.removeButton = new Button();
        this.pathTextBox = new TextBox();
        this.argumentsLabel = new Label();
        this.argumentsTextBox = new TextBox();
        this.pathLabel = new Label();
        this.nameLabel = new Label();
        this.commandComboBox = new ComboBox();
        this.browseButton = new Button();
        this.runModeLabel = new Label();
        this.toolTip = new ToolTip(this.components);
        this.cancelButton = new Button();
        this.okButton = new Button();
        this.openFileDialog = new OpenFileDialog();
        this.mainLayout.SuspendLayout();
        this.buttonLayout.SuspendLayout();
        this.SuspendLayout();
        // mainLayout
        this.mainLayout.ColumnCount = 3;
        this.mainLayout.ColumnStyles.Add(new ColumnStyle());
        this.mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        this.mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 84F));
        this.mainLayout.Controls.Add(this.runModeComboBox, 1, 3);
        this.mainLayout.Controls.Add(this.buttonLayout, 2, 0);
        this.mainLayout.Controls.Add(this.pathTextBox, 1, 1);
        this.mainLayout.Controls.Add(this.argumentsLabel, 0, 2);
        this.mainLayout.Controls.Add(this.argumentsTextBox, 1, 2);
        this.mainLayout.Controls.Add(this.pathLabel, 0, 1);
        this.mainLayout.Controls.Add(this.nameLabel, 0, 0);
        this.mainLayout.Controls.Add(this.commandComboBox, 1, 0);
        this.mainLayout.Controls.Add(this.browseButton, 2, 1);
        this.mainLayout.Controls.Add(this.runModeLabel, 0, 3);
        this.mainLayout.Location = new Point(12, 12);
        this.mainLayout.Name = StringTable.Get(339);
        this.mainLayout.RowCount = 4;
        this.mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
        this.mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
        this.mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
        this.mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
        this.mainLayout.Size = new Size(708, 124);
        this.mainLayout.TabIndex = 0;
        // runModeComboBox
        this.runModeComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.runModeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        this.runModeComboBox.FormattingEnabled = true;
        this.runModeComboBox.Location = new Point(177, 93);
        this.runModeComboBox.Name = StringTable.Get(586);
        this.runModeComboBox.Size = new Size(444, 21);
        this.runModeComboBox.TabIndex = 6;
        this.runModeComboBox.SelectedIndexChanged += (sender, e) =>
        {
            var tool = this.SelectedCommand;
            if (tool != null) this.SelectedCommand = new ExternalTool(tool.Caption, tool.Path, tool.Arguments, (CommandScope)this.runModeComboBox.SelectedIndex);
        };
        // buttonLayout
        this.buttonLayout.ColumnCount = 3;
        this.buttonLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 25F));
        this.buttonLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 25F));
        this.buttonLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 26F));
        this.buttonLayout.Controls.Add(this.renameButton, 2, 0);
        this.buttonLayout.Controls.Add(this.addButton, 0, 0);
        this.buttonLayout.Controls.Add(this.removeButton, 1, 0);
        this.buttonLayout.Location = new Point(627, 3);
        this.buttonLayout.Name = StringTable.Get(333);
        this.buttonLayout.RowCount = 1;
        this.buttonLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        this.buttonLayout.Size = new Size(76, 24);
        this.buttonLayout.TabIndex = 5;
        // renameButton
        this.renameButton.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
        this.renameButton.Enabled = false;
        this.renameButton.Image = (Image)resources.GetObject(StringTable.Get(567));
        this.renameButton.Location = new Point(52, 1);
        this.renameButton.Margin = new Padding(2, 1, 2, 3);
        this.renameButton.Name = StringTable.Get(335);
        this.renameButton.Size = new Size(22, 20);
        this.renameButton.TabIndex = 5;
        this.renameButton.Tag = StringTable.Get(568);
        this.toolTip.SetToolTip(this.renameButton, StringTable.Get(569));
        this.renameButton.UseVisualStyleBackColor = true;
        this.renameButton.Click += (sender, e) =>
        {
            // 送り先の名前を修正する
            if (this.commandComboBox.SelectedIndex < 0) return;
            var sourceTool = this.SelectedCommand;
            if (sourceTool == null) return;
            using var dialog = new ToolEditDialog(sourceTool.Caption, this.nameLabel.Text);
            if (dialog.ShowDialog() != DialogResult.OK || StringUtil.IsEmpty(dialog.EnteredName)) return;
            this.SelectedCommand = new ExternalTool(dialog.EnteredName, sourceTool.Path, sourceTool.Arguments, sourceTool.RunMode);
            this.RefreshCommandList();
        };
        // addButton
        this.addButton.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
        this.addButton.Image = Images.application_lightning_Image;
        this.addButton.Location = new Point(2, 1);
        this.addButton.Margin = new Padding(2, 1, 2, 3);
        this.addButton.Name = StringTable.Get(338);
        this.addButton.Size = new Size(21, 20);
        this.addButton.TabIndex = 3;
        this.addButton.Tag = StringTable.Get(570);
        this.toolTip.SetToolTip(this.addButton, StringTable.Get(571));
        this.addButton.UseVisualStyleBackColor = true;
        this.addButton.Click += (sender, e) =>
        {
            using var dialog = new ToolEditDialog(string.Format(StringTable.Get(565), this.Commands.Count + 1), this.nameLabel.Text);
            if (dialog.ShowDialog() != DialogResult.OK || StringUtil.IsEmpty(dialog.EnteredName)) return;
            this.Commands.Add(new ExternalTool(dialog.EnteredName, null, StringTable.Get(566), default(CommandScope)));
            this.RefreshCommandList();
            this.commandComboBox.SelectedIndex = this.Commands.Count - 1;
        };
        // removeButton
        this.removeButton.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
        this.removeButton.Image = Images.Trash_Image;
        this.removeButton.Location = new Point(27, 1);
        this.removeButton.Margin = new Padding(2, 1, 2, 3);
        this.removeButton.Name = StringTable.Get(344);
        this.removeButton.Size = new Size(21, 20);
        this.removeButton.TabIndex = 4;
        this.removeButton.Tag = StringTable.Get(572);
        this.toolTip.SetToolTip(this.removeButton, StringTable.Get(573));
        this.removeButton.UseVisualStyleBackColor = true;
        this.removeButton.Click += (sender, e) =>
        {
            if (this.commandComboBox.SelectedIndex < 0) return;
            this.Commands.RemoveAt(this.commandComboBox.SelectedIndex);
            this.RefreshCommandList();
        };
        // pathTextBox
        this.pathTextBox.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
        this.pathTextBox.Location = new Point(177, 33);
        this.pathTextBox.Name = StringTable.Get(347);
        this.pathTextBox.Size = new Size(444, 20);
        this.pathTextBox.TabIndex = 0;
        this.pathTextBox.TextChanged += (sender, e) =>
        {
            var tool = this.SelectedCommand;
            if (tool != null) this.SelectedCommand = new ExternalTool(tool.Caption, this.pathTextBox.Text.Trim(), tool.Arguments, tool.RunMode);
        };
        // argumentsLabel
        this.argumentsLabel.AutoSize = true;
        this.argumentsLabel.Location = new Point(3, 66);
        this.argumentsLabel.Margin = new Padding(3, 6, 3, 0);
        this.argumentsLabel.Name = StringTable.Get(348);
        this.argumentsLabel.Size = new Size(125, 13);
        this.argumentsLabel.TabIndex = 1;
        this.argumentsLabel.Tag = StringTable.Get(574);
        this.argumentsLabel.Text = StringTable.Get(575);
        this.toolTip.SetToolTip(this.argumentsLabel, StringTable.Get(576));
        // argumentsTextBox
        this.argumentsTextBox.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
        this.argumentsTextBox.Location = new Point(177, 63);
        this.argumentsTextBox.Name = StringTable.Get(352);
        this.argumentsTextBox.Size = new Size(444, 20);
        this.argumentsTextBox.TabIndex = 0;
        this.argumentsTextBox.TextChanged += (sender, e) =>
        {
            var tool = this.SelectedCommand;
            if (tool != null) this.SelectedCommand = new ExternalTool(tool.Caption, tool.Path, this.argumentsTextBox.Text.Trim(), tool.RunMode);
        };
        // pathLabel
        this.pathLabel.AutoSize = true;
        this.pathLabel.Location = new Point(3, 36);
        this.pathLabel.Margin = new Padding(3, 6, 3, 0);
        this.pathLabel.Name = StringTable.Get(353);
        this.pathLabel.Size = new Size(168, 13);
        this.pathLabel.TabIndex = 1;
        this.pathLabel.Tag = StringTable.Get(577);
        this.pathLabel.Text = StringTable.Get(578);
        // nameLabel
        this.nameLabel.AutoSize = true;
        this.nameLabel.Location = new Point(3, 6);
        this.nameLabel.Margin = new Padding(3, 6, 0, 0);
        this.nameLabel.Name = StringTable.Get(356);
        this.nameLabel.Size = new Size(43, 13);
        this.nameLabel.TabIndex = 1;
        this.nameLabel.Tag = StringTable.Get(387);
        this.nameLabel.Text = StringTable.Get(387);
        // commandComboBox
        this.commandComboBox.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
        this.commandComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        this.commandComboBox.FormattingEnabled = true;
        this.commandComboBox.Location = new Point(177, 3);
        this.commandComboBox.Name = StringTable.Get(358);
        this.commandComboBox.Size = new Size(444, 21);
        this.commandComboBox.TabIndex = 3;
        this.commandComboBox.SelectedIndexChanged += (sender, e) => this.UpdateEditorState();
        // browseButton
        this.browseButton.Location = new Point(627, 33);
        this.browseButton.Name = StringTable.Get(359);
        this.browseButton.Size = new Size(23, 20);
        this.browseButton.TabIndex = 2;
        this.browseButton.Text = "…";
        this.browseButton.UseVisualStyleBackColor = true;
        this.browseButton.Click += (sender, e) =>
        {
            if (this.openFileDialog.ShowDialog() == DialogResult.OK) this.pathTextBox.Text = this.openFileDialog.FileName;
        };
        // runModeLabel
        this.runModeLabel.AutoSize = true;
        this.runModeLabel.Location = new Point(3, 96);
        this.runModeLabel.Margin = new Padding(3, 6, 3, 0);
        this.runModeLabel.Name = StringTable.Get(361);
        this.runModeLabel.Size = new Size(75, 13);
        this.runModeLabel.TabIndex = 1;
        this.runModeLabel.Tag = StringTable.Get(390);
        this.runModeLabel.Text = StringTable.Get(579);
        // cancelButton
        this.cancelButton.DialogResult = DialogResult.Cancel;
        this.cancelButton.Location = new Point(626, 142);
        this.cancelButton.Name = StringTable.Get(364);
        this.cancelButton.Size = new Size(97, 23);
        this.cancelButton.TabIndex = 1;
        this.cancelButton.Tag = StringTable.Get(580);
        this.cancelButton.Text = StringTable.Get(580);
        this.cancelButton.UseVisualStyleBackColor = true;
        // okButton
        this.okButton.DialogResult = DialogResult.OK;
        this.okButton.Location = new Point(523, 142);
        this.okButton.Name = StringTable.Get(366);
        this.okButton.Size = new Size(97, 23);
        this.okButton.TabIndex = 1;
        this.okButton.Tag = StringTable.Get(581);
        this.okButton.Text = StringTable.Get(581);
        this.okButton.UseVisualStyleBackColor = true;
        // ExtToolsForm
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.ClientSize = new Size(734, 172);
        this.Controls.Add(this.okButton);
        this.Controls.Add(this.cancelButton);
        this.Controls.Add(this.mainLayout);
        this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
        this.Name = StringTable.Get(582);
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.StartPosition = FormStartPosition.CenterParent;
        this.Tag = StringTable.Get(583);
        this.Text = StringTable.Get(584);
        this.mainLayout.ResumeLayout(false);
        this.mainLayout.PerformLayout();
        this.buttonLayout.ResumeLayout(false);
        this.ResumeLayout(false);
    }

    void IFilterDialog.ExportTexts(StringTableLogger logger) { SaveLocalization(logger); }
    void IFilterDialog.ApplyTexts(Dictionary<string, string> strings) { ApplyLocalization(strings); }
}
