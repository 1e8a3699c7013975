/*
 * Dialog that collects the folders and the profile for a new search. Folders come from the
 * constructor or from the Add button's folder browser, both through AddFolder; the Remove button
 * drops the selected folder. Profiles are listed on Load, and a ProfileName set before then picks
 * the initial entry. Search closes the dialog with DialogResult.OK and is enabled only while at
 * least one folder is listed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

internal sealed class NewSearchDialog : Form, IFilterDialog
{
	public bool IsHidden = true;
	/// <summary>
	/// Kept parallel to foldersListBox.Items, index for index: AddFolder appends to both, and
	/// Remove deletes the same index from both.
	/// </summary>
	private readonly List<string> folders = new List<string>();
	private string profileName = string.Empty;
	private IContainer components;
	private Label foldersLabel;
	private ListBox foldersListBox;
	private Button addButton;
	private Button removeButton;
	private Label profileLabel;
	private ComboBox profileComboBox;
	private Button okButton;
	private Button cancelButton;

	public NewSearchDialog(IEnumerable<string> folders)
	{
		this.InitializeComponent();
		MainWindow.PrepareDialog(this);
		if (folders != null)
		{
			foreach (string folder in folders)
			{
				this.AddFolder(folder);
			}
		}
		this.UpdateButtons();
		if (LanguageManager.Overrides != null)
		{
			this.ApplyTexts(LanguageManager.Overrides);
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public string[] Folders
	{
		get { return this.folders.ToArray(); }
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public string ProfileName
	{
		get { return this.profileName; }
		set { this.profileName = value ?? string.Empty; }
	}

	public string GetStateText()
	{
		return this.profileName + StringTable.Get(24) + string.Join(StringTable.Get(236), this.folders);
	}

	public void AddFolder(string folder)
	{
		// Blank paths are ignored, and so are paths already listed, compared without case; adding
		// C:\Data after c:\data changes nothing.
		if (string.IsNullOrWhiteSpace(folder) || this.folders.Contains(folder, StringComparer.OrdinalIgnoreCase))
		{
			return;
		}
		this.folders.Add(folder);
		this.foldersListBox.Items.Add(folder);
		this.UpdateButtons();
	}

	private void UpdateButtons()
	{
		this.removeButton.Enabled = this.foldersListBox.SelectedIndex >= 0;
		this.okButton.Enabled = this.folders.Count > 0;
	}

	private void LoadProfiles()
	{
		this.profileComboBox.Items.Clear();
		try
		{
			this.profileComboBox.Items.AddRange(SearchSettings.Current.MatchRules.Profiles.AllProfiles.Select(p => (object)p.Name).ToArray());
		}
		catch (Exception ex)
		{
			ErrorReporter.Log(ex, "Error while listing the search profiles");
		}
		int index = this.profileComboBox.FindStringExact(this.profileName);
		// Selects the entry that matches ProfileName; otherwise Math.Min(0, Count - 1) gives 0
		// (the first entry), or -1 (no selection) when the list is empty. Selecting an entry
		// raises SelectedIndexChanged, which copies its text into profileName, so an unknown name
		// is replaced by the first profile's name.
		this.profileComboBox.SelectedIndex = index >= 0 ? index : Math.Min(0, this.profileComboBox.Items.Count - 1);
	}

	private IEnumerable<Control> GetLocalizableControls()
	{
		return new Control[] { this, this.foldersLabel, this.addButton, this.removeButton, this.profileLabel, this.okButton, this.cancelButton };
	}

	public void ApplyTexts(Dictionary<string, string> strings)
	{
		DialogTexts.Apply(strings, this.GetLocalizableControls());
	}

	public void ExportTexts(StringTableLogger logger)
	{
		DialogTexts.Export(logger, this.GetLocalizableControls());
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
		this.foldersLabel = new Label();
		this.foldersListBox = new ListBox();
		this.addButton = new Button();
		this.removeButton = new Button();
		this.profileLabel = new Label();
		this.profileComboBox = new ComboBox();
		this.okButton = new Button();
		this.cancelButton = new Button();
		this.SuspendLayout();
		// foldersLabel
		this.foldersLabel.AutoSize = true;
		this.foldersLabel.Location = new Point(12, 12);
		this.foldersLabel.Name = "foldersLabel";
		this.foldersLabel.Size = new Size(90, 13);
		this.foldersLabel.TabIndex = 0;
		this.foldersLabel.Tag = "NewSearchFolders";
		this.foldersLabel.Text = "Folders to search:";
		// foldersListBox
		this.foldersListBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		this.foldersListBox.FormattingEnabled = true;
		this.foldersListBox.HorizontalScrollbar = true;
		this.foldersListBox.IntegralHeight = false;
		this.foldersListBox.Location = new Point(12, 30);
		this.foldersListBox.Name = "foldersListBox";
		this.foldersListBox.Size = new Size(368, 160);
		this.foldersListBox.TabIndex = 1;
		this.foldersListBox.SelectedIndexChanged += (sender, e) => this.UpdateButtons();
		// addButton
		this.addButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
		this.addButton.Location = new Point(386, 30);
		this.addButton.Name = "addButton";
		this.addButton.Size = new Size(86, 23);
		this.addButton.TabIndex = 2;
		this.addButton.Tag = "NewSearchAdd";
		this.addButton.Text = "Add...";
		this.addButton.UseVisualStyleBackColor = true;
		this.addButton.Click += (sender, e) =>
		{
			using (System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog())
			{
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					this.AddFolder(dialog.SelectedPath);
				}
			}
		};
		// removeButton
		this.removeButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
		this.removeButton.Location = new Point(386, 59);
		this.removeButton.Name = "removeButton";
		this.removeButton.Size = new Size(86, 23);
		this.removeButton.TabIndex = 3;
		this.removeButton.Tag = "NewSearchRemove";
		this.removeButton.Text = "Remove";
		this.removeButton.UseVisualStyleBackColor = true;
		this.removeButton.Click += (sender, e) =>
		{
			int index = this.foldersListBox.SelectedIndex;
			if (index < 0)
			{
				return;
			}
			this.folders.RemoveAt(index);
			this.foldersListBox.Items.RemoveAt(index);
			this.UpdateButtons();
		};
		// profileLabel
		this.profileLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
		this.profileLabel.AutoSize = true;
		this.profileLabel.Location = new Point(12, 203);
		this.profileLabel.Name = "profileLabel";
		this.profileLabel.Size = new Size(39, 13);
		this.profileLabel.TabIndex = 4;
		this.profileLabel.Tag = "NewSearchProfile";
		this.profileLabel.Text = "Profile:";
		// profileComboBox
		this.profileComboBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		this.profileComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
		this.profileComboBox.FormattingEnabled = true;
		this.profileComboBox.Location = new Point(80, 200);
		this.profileComboBox.Name = "profileComboBox";
		this.profileComboBox.Size = new Size(300, 21);
		this.profileComboBox.TabIndex = 5;
		this.profileComboBox.SelectedIndexChanged += (sender, e) => this.profileName = this.profileComboBox.Text;
		// okButton
		this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		this.okButton.DialogResult = DialogResult.OK;
		this.okButton.Location = new Point(294, 236);
		this.okButton.Name = "okButton";
		this.okButton.Size = new Size(86, 23);
		this.okButton.TabIndex = 6;
		this.okButton.Tag = "NewSearchStart";
		this.okButton.Text = "Search";
		this.okButton.UseVisualStyleBackColor = true;
		// cancelButton
		this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		this.cancelButton.DialogResult = DialogResult.Cancel;
		this.cancelButton.Location = new Point(386, 236);
		this.cancelButton.Name = "cancelButton";
		this.cancelButton.Size = new Size(86, 23);
		this.cancelButton.TabIndex = 7;
		this.cancelButton.Tag = StringTable.Get(580);
		this.cancelButton.Text = StringTable.Get(580);
		this.cancelButton.UseVisualStyleBackColor = true;
		// NewSearchDialog
		this.AcceptButton = this.okButton;
		this.AutoScaleDimensions = new SizeF(6F, 13F);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.CancelButton = this.cancelButton;
		this.ClientSize = new Size(484, 271);
		this.Controls.Add(this.foldersLabel);
		this.Controls.Add(this.foldersListBox);
		this.Controls.Add(this.addButton);
		this.Controls.Add(this.removeButton);
		this.Controls.Add(this.profileLabel);
		this.Controls.Add(this.profileComboBox);
		this.Controls.Add(this.okButton);
		this.Controls.Add(this.cancelButton);
		this.MinimizeBox = false;
		this.MinimumSize = new Size(400, 250);
		this.Name = "NewSearchDialog";
		this.ShowIcon = false;
		this.ShowInTaskbar = false;
		this.StartPosition = FormStartPosition.CenterParent;
		this.Tag = "NewSearchDialog";
		this.Text = "New Search";
		this.Load += (sender, e) => this.LoadProfiles();
		this.VisibleChanged += (sender, e) => this.IsHidden = !this.Visible;
		this.ResumeLayout(false);
		this.PerformLayout();
	}
}
