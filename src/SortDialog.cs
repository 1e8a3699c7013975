using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

internal sealed class SortDialog : Form, IFilterDialog
{
	private readonly List<ResultEntry> items;
	private IContainer components;
	private Label templateLabel;
	private TextBox templateTextBox;
	private CheckBox keepExtensionCheckBox;
	private Label kindLabel;
	private ComboBox kindComboBox;
	private CheckBox applyToAllCheckBox;
	private ListView previewListView;
	private ColumnHeader nameColumnHeader;
	private ColumnHeader newNameColumnHeader;
	private Button okButton;
	private Button cancelButton;

	public SortDialog(List<ResultEntry> items, string[] kinds)
	{
		this.items = items ?? new List<ResultEntry>();
		this.InitializeComponent();
		MainWindow.PrepareDialog(this);
		if (kinds != null)
		{
			this.kindComboBox.Items.AddRange(kinds.Cast<object>().ToArray());
		}
		if (this.kindComboBox.Items.Count > 0)
		{
			this.kindComboBox.SelectedIndex = 0;
		}
		if (this.items.Count > 0)
		{
			// The template starts as the first item's name without its extension.
			this.templateTextBox.Text = Path.GetFileNameWithoutExtension(this.items[0].Name);
		}
		if (LanguageManager.Overrides != null)
		{
			this.ApplyTexts(LanguageManager.Overrides);
		}
		this.RefreshPreview();
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public string Template
	{
		get { return this.templateTextBox.Text.Trim(); }
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public bool ApplyToAll
	{
		get { return this.applyToAllCheckBox.Checked; }
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public bool KeepExtension
	{
		get { return this.keepExtensionCheckBox.Checked; }
	}

	public List<KeyValuePair<ResultEntry, string>> ShowAndGetRenames()
	{
		if (this.ShowDialog() != DialogResult.OK)
		{
			return null;
		}
		// Returns null on cancel. Otherwise only valid names that differ from the current name are
		// returned.
		return this.GetRenames().Where(pair => pair.Value != null && pair.Value != pair.Key.Name).ToList();
	}

	private List<KeyValuePair<ResultEntry, string>> GetRenames()
	{
		string kind = this.kindComboBox.SelectedItem as string;
		// Every item is included when All types is checked or no kind is selected. Otherwise only
		// items whose DiskNode text equals the selected kind are included.
		List<ResultEntry> selected = this.items.Where(item => this.ApplyToAll || kind == null || item.DiskNode.ToString() == kind).ToList();
		// Numbers are zero-padded to the digit count of the selection so they sort in order, e.g.
		// 120 items give "D3" and names 001 to 120.
		string digits = "D" + selected.Count.ToString(CultureInfo.InvariantCulture).Length.ToString(CultureInfo.InvariantCulture);
		List<KeyValuePair<ResultEntry, string>> result = new List<KeyValuePair<ResultEntry, string>>(selected.Count);
		for (int i = 0; i < selected.Count; i++)
		{
			result.Add(new KeyValuePair<ResultEntry, string>(selected[i], this.MakeName(selected[i].Name, (i + 1).ToString(digits, CultureInfo.InvariantCulture))));
		}
		return result;
	}

	private string MakeName(string oldName, string number)
	{
		string extension = Path.GetExtension(oldName);
		// '#' is replaced before '*', so a '#' inside the old name is kept rather than numbered.
		string name = this.Template.Replace("#", number).Replace("*", Path.GetFileNameWithoutExtension(oldName));
		// The extension is added only when the new name does not already end with it, ignoring
		// case. For example, template "*.jpg" on "a.JPG" stays "a.jpg".
		if (this.KeepExtension && extension.Length > 0 && !name.EndsWith(extension, StringComparison.OrdinalIgnoreCase))
		{
			name += extension;
		}
		// Null marks an unusable name that is blank or has invalid characters. The preview shows
		// "?" for it and it is never returned as a rename.
		if (name.Trim().Length == 0 || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
		{
			return null;
		}
		return name;
	}

	private void RefreshPreview()
	{
		// The kind filter is ignored while All types is checked, so the box is disabled.
		this.kindComboBox.Enabled = !this.ApplyToAll;
		List<KeyValuePair<ResultEntry, string>> renames = this.GetRenames();
		this.previewListView.BeginUpdate();
		this.previewListView.Items.Clear();
		foreach (KeyValuePair<ResultEntry, string> pair in renames)
		{
			this.previewListView.Items.Add(new ListViewItem(new string[] { pair.Key.Name, pair.Value ?? "?" }));
		}
		this.previewListView.EndUpdate();
		// OK is enabled only if at least one item would actually be renamed.
		this.okButton.Enabled = renames.Any(pair => pair.Value != null && pair.Value != pair.Key.Name);
	}

	private IEnumerable<Control> GetLocalizableControls()
	{
		return new Control[] { this, this.templateLabel, this.keepExtensionCheckBox, this.kindLabel, this.applyToAllCheckBox, this.okButton, this.cancelButton };
	}

	public void ApplyTexts(Dictionary<string, string> strings)
	{
		DialogTexts.Apply(strings, this.GetLocalizableControls(), this.previewListView);
	}

	public void ExportTexts(StringTableLogger logger)
	{
		DialogTexts.Export(logger, this.GetLocalizableControls(), this.previewListView);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && this.components != null)
		{
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		this.templateLabel = new Label();
		this.templateTextBox = new TextBox();
		this.keepExtensionCheckBox = new CheckBox();
		this.kindLabel = new Label();
		this.kindComboBox = new ComboBox();
		this.applyToAllCheckBox = new CheckBox();
		this.previewListView = new ListView();
		this.nameColumnHeader = new ColumnHeader();
		this.newNameColumnHeader = new ColumnHeader();
		this.okButton = new Button();
		this.cancelButton = new Button();
		this.SuspendLayout();
		// templateLabel
		this.templateLabel.AutoSize = true;
		this.templateLabel.Location = new Point(12, 15);
		this.templateLabel.Name = "templateLabel";
		this.templateLabel.Size = new Size(220, 13);
		this.templateLabel.TabIndex = 0;
		this.templateLabel.Tag = "RenameTemplate";
		this.templateLabel.Text = "New name (* = current name, # = number):";
		// templateTextBox
		this.templateTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		this.templateTextBox.Location = new Point(12, 34);
		this.templateTextBox.Name = "templateTextBox";
		this.templateTextBox.Size = new Size(456, 20);
		this.templateTextBox.TabIndex = 1;
		this.templateTextBox.TextChanged += (sender, e) => this.RefreshPreview();
		// keepExtensionCheckBox
		this.keepExtensionCheckBox.AutoSize = true;
		this.keepExtensionCheckBox.Checked = true;
		this.keepExtensionCheckBox.CheckState = CheckState.Checked;
		this.keepExtensionCheckBox.Location = new Point(12, 62);
		this.keepExtensionCheckBox.Name = "keepExtensionCheckBox";
		this.keepExtensionCheckBox.Size = new Size(120, 17);
		this.keepExtensionCheckBox.TabIndex = 2;
		this.keepExtensionCheckBox.Tag = "RenameKeepExtension";
		this.keepExtensionCheckBox.Text = "Keep the extension";
		this.keepExtensionCheckBox.UseVisualStyleBackColor = true;
		this.keepExtensionCheckBox.CheckedChanged += (sender, e) => this.RefreshPreview();
		// kindLabel
		this.kindLabel.AutoSize = true;
		this.kindLabel.Location = new Point(12, 90);
		this.kindLabel.Name = "kindLabel";
		this.kindLabel.Size = new Size(34, 13);
		this.kindLabel.TabIndex = 3;
		this.kindLabel.Tag = "RenameType";
		this.kindLabel.Text = "Type:";
		// kindComboBox
		this.kindComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
		this.kindComboBox.Enabled = false;
		this.kindComboBox.FormattingEnabled = true;
		this.kindComboBox.Location = new Point(60, 87);
		this.kindComboBox.Name = "kindComboBox";
		this.kindComboBox.Size = new Size(200, 21);
		this.kindComboBox.TabIndex = 4;
		this.kindComboBox.SelectedIndexChanged += (sender, e) => this.RefreshPreview();
		// applyToAllCheckBox
		this.applyToAllCheckBox.AutoSize = true;
		this.applyToAllCheckBox.Checked = true;
		this.applyToAllCheckBox.CheckState = CheckState.Checked;
		this.applyToAllCheckBox.Location = new Point(276, 89);
		this.applyToAllCheckBox.Name = "applyToAllCheckBox";
		this.applyToAllCheckBox.Size = new Size(66, 17);
		this.applyToAllCheckBox.TabIndex = 5;
		this.applyToAllCheckBox.Tag = "RenameAllTypes";
		this.applyToAllCheckBox.Text = "All types";
		this.applyToAllCheckBox.UseVisualStyleBackColor = true;
		this.applyToAllCheckBox.CheckedChanged += (sender, e) => this.RefreshPreview();
		// previewListView
		this.previewListView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		this.previewListView.Columns.AddRange(new ColumnHeader[] { this.nameColumnHeader, this.newNameColumnHeader });
		this.previewListView.FullRowSelect = true;
		this.previewListView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
		this.previewListView.Location = new Point(12, 118);
		this.previewListView.Name = "previewListView";
		this.previewListView.Size = new Size(456, 200);
		this.previewListView.TabIndex = 6;
		this.previewListView.UseCompatibleStateImageBehavior = false;
		this.previewListView.View = View.Details;
		// nameColumnHeader
		this.nameColumnHeader.Tag = "RenameOldName";
		this.nameColumnHeader.Text = "Name";
		this.nameColumnHeader.Width = 220;
		// newNameColumnHeader
		this.newNameColumnHeader.Tag = "RenameNewName";
		this.newNameColumnHeader.Text = "New name";
		this.newNameColumnHeader.Width = 220;
		// okButton
		this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		this.okButton.DialogResult = DialogResult.OK;
		this.okButton.Location = new Point(290, 328);
		this.okButton.Name = "okButton";
		this.okButton.Size = new Size(86, 23);
		this.okButton.TabIndex = 7;
		this.okButton.Tag = StringTable.Get(581);
		this.okButton.Text = StringTable.Get(581);
		this.okButton.UseVisualStyleBackColor = true;
		// cancelButton
		this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		this.cancelButton.DialogResult = DialogResult.Cancel;
		this.cancelButton.Location = new Point(382, 328);
		this.cancelButton.Name = "cancelButton";
		this.cancelButton.Size = new Size(86, 23);
		this.cancelButton.TabIndex = 8;
		this.cancelButton.Tag = StringTable.Get(580);
		this.cancelButton.Text = StringTable.Get(580);
		this.cancelButton.UseVisualStyleBackColor = true;
		// SortDialog
		this.AcceptButton = this.okButton;
		this.AutoScaleDimensions = new SizeF(6F, 13F);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.CancelButton = this.cancelButton;
		this.ClientSize = new Size(480, 363);
		this.Controls.Add(this.templateLabel);
		this.Controls.Add(this.templateTextBox);
		this.Controls.Add(this.keepExtensionCheckBox);
		this.Controls.Add(this.kindLabel);
		this.Controls.Add(this.kindComboBox);
		this.Controls.Add(this.applyToAllCheckBox);
		this.Controls.Add(this.previewListView);
		this.Controls.Add(this.okButton);
		this.Controls.Add(this.cancelButton);
		this.MinimizeBox = false;
		this.MinimumSize = new Size(400, 300);
		this.Name = "SortDialog";
		this.ShowIcon = false;
		this.ShowInTaskbar = false;
		this.StartPosition = FormStartPosition.CenterParent;
		this.Tag = "RenameMatchDialog";
		this.Text = "Rename to Match";
		this.ResumeLayout(false);
		this.PerformLayout();
	}
}
