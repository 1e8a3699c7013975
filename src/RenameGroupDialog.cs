using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

internal sealed class RenameGroupDialog : Form, IFilterDialog
{
	private IContainer components;
	private Label newNameLabel;
	private ComboBox nameComboBox;
	private CheckBox applyToAllCheckBox;
	private Button okButton;
	private Button cancelButton;

	public RenameGroupDialog(List<string> names)
	{
		this.InitializeComponent();
		MainWindow.PrepareDialog(this);
		if (names != null)
		{
			this.nameComboBox.Items.AddRange(names.Where(n => !string.IsNullOrEmpty(n)).Distinct(StringComparer.Ordinal).Cast<object>().ToArray());
			if (this.nameComboBox.Items.Count > 0)
			{
				this.nameComboBox.Text = (string)this.nameComboBox.Items[0];
			}
		}
		this.UpdateOkButton();
		if (LanguageManager.Overrides != null)
		{
			this.ApplyTexts(LanguageManager.Overrides);
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public string NewName
	{
		get { return this.nameComboBox.Text.Trim(); }
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public bool ApplyToAll
	{
		get { return this.applyToAllCheckBox.Checked; }
	}

	private void UpdateOkButton()
	{
		string name = this.NewName;
		this.okButton.Enabled = name.Length > 0 && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
	}

	private IEnumerable<Control> GetLocalizableControls()
	{
		return new Control[] { this, this.newNameLabel, this.applyToAllCheckBox, this.okButton, this.cancelButton };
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
		this.newNameLabel = new Label();
		this.nameComboBox = new ComboBox();
		this.applyToAllCheckBox = new CheckBox();
		this.okButton = new Button();
		this.cancelButton = new Button();
		this.SuspendLayout();
		// newNameLabel
		this.newNameLabel.AutoSize = true;
		this.newNameLabel.Location = new Point(12, 15);
		this.newNameLabel.Name = "newNameLabel";
		this.newNameLabel.Size = new Size(61, 13);
		this.newNameLabel.TabIndex = 0;
		this.newNameLabel.Tag = "GroupNewName";
		this.newNameLabel.Text = "New name:";
		// nameComboBox
		this.nameComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		this.nameComboBox.FormattingEnabled = true;
		this.nameComboBox.Location = new Point(12, 34);
		this.nameComboBox.Name = "nameComboBox";
		this.nameComboBox.Size = new Size(400, 21);
		this.nameComboBox.TabIndex = 1;
		this.nameComboBox.TextChanged += (sender, e) => this.UpdateOkButton();
		// applyToAllCheckBox
		this.applyToAllCheckBox.AutoSize = true;
		this.applyToAllCheckBox.Checked = true;
		this.applyToAllCheckBox.CheckState = CheckState.Checked;
		this.applyToAllCheckBox.Location = new Point(12, 66);
		this.applyToAllCheckBox.Name = "applyToAllCheckBox";
		this.applyToAllCheckBox.Size = new Size(310, 17);
		this.applyToAllCheckBox.TabIndex = 2;
		this.applyToAllCheckBox.Tag = "GroupRenameAll";
		this.applyToAllCheckBox.Text = "Rename all files of the group, not only the checked ones";
		this.applyToAllCheckBox.UseVisualStyleBackColor = true;
		// okButton
		this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		this.okButton.DialogResult = DialogResult.OK;
		this.okButton.Location = new Point(234, 98);
		this.okButton.Name = "okButton";
		this.okButton.Size = new Size(86, 23);
		this.okButton.TabIndex = 3;
		this.okButton.Tag = StringTable.Get(581);
		this.okButton.Text = StringTable.Get(581);
		this.okButton.UseVisualStyleBackColor = true;
		// cancelButton
		this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		this.cancelButton.DialogResult = DialogResult.Cancel;
		this.cancelButton.Location = new Point(326, 98);
		this.cancelButton.Name = "cancelButton";
		this.cancelButton.Size = new Size(86, 23);
		this.cancelButton.TabIndex = 4;
		this.cancelButton.Tag = StringTable.Get(580);
		this.cancelButton.Text = StringTable.Get(580);
		this.cancelButton.UseVisualStyleBackColor = true;
		// RenameGroupDialog
		this.AcceptButton = this.okButton;
		this.AutoScaleDimensions = new SizeF(6F, 13F);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.CancelButton = this.cancelButton;
		this.ClientSize = new Size(424, 133);
		this.Controls.Add(this.newNameLabel);
		this.Controls.Add(this.nameComboBox);
		this.Controls.Add(this.applyToAllCheckBox);
		this.Controls.Add(this.okButton);
		this.Controls.Add(this.cancelButton);
		this.FormBorderStyle = FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "RenameGroupDialog";
		this.ShowIcon = false;
		this.ShowInTaskbar = false;
		this.StartPosition = FormStartPosition.CenterParent;
		this.Tag = "RenameGroupDialog";
		this.Text = "Rename Group";
		this.ResumeLayout(false);
		this.PerformLayout();
	}
}
