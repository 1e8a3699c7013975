/*
 * Asks for a target folder and whether to keep the folder structure. OK stays disabled until the
 * trimmed folder text is non-empty, and the browse button fills the box. The constructor applies
 * LanguageManager.Overrides when present, and texts are localized and exported through DialogTexts
 * over a fixed list of controls.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

internal sealed class CopyTargetDialog : Form, IFilterDialog
{
	private IContainer components;
	private Label folderLabel;
	private TextBox folderTextBox;
	private Button browseButton;
	private CheckBox keepStructureCheckBox;
	private Button okButton;
	private Button cancelButton;

	public CopyTargetDialog(bool keepStructure)
	{
		this.InitializeComponent();
		MainWindow.PrepareDialog(this);
		this.keepStructureCheckBox.Checked = keepStructure;
		// Starts off because TextChanged fires only on a change, so an empty box at open would
		// otherwise leave OK on.
		this.okButton.Enabled = false;
		if (LanguageManager.Overrides != null)
		{
			this.ApplyTexts(LanguageManager.Overrides);
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public string TargetFolder
	{
		get { return this.folderTextBox.Text.Trim(); }
		set { this.folderTextBox.Text = value ?? string.Empty; }
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public bool KeepStructure
	{
		get { return this.keepStructureCheckBox.Checked; }
	}

	private IEnumerable<Control> GetLocalizableControls()
	{
		// The text box and the browse button are left out, so their texts are never localized or
		// exported.
		return new Control[] { this, this.folderLabel, this.keepStructureCheckBox, this.okButton, this.cancelButton };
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

	/// <summary>
	/// Setting TargetFolder, including from the browse button, raises TextChanged, which recomputes
	/// whether OK is enabled.
	/// </summary>
	private void InitializeComponent()
	{
		this.folderLabel = new Label();
		this.folderTextBox = new TextBox();
		this.browseButton = new Button();
		this.keepStructureCheckBox = new CheckBox();
		this.okButton = new Button();
		this.cancelButton = new Button();
		this.SuspendLayout();
		// folderLabel
		this.folderLabel.AutoSize = true;
		this.folderLabel.Location = new Point(12, 15);
		this.folderLabel.Name = "folderLabel";
		this.folderLabel.Size = new Size(70, 13);
		this.folderLabel.TabIndex = 0;
		this.folderLabel.Tag = "CopyTargetFolder";
		this.folderLabel.Text = "Target folder:";
		// folderTextBox
		this.folderTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		this.folderTextBox.Location = new Point(12, 34);
		this.folderTextBox.Name = "folderTextBox";
		this.folderTextBox.Size = new Size(371, 20);
		this.folderTextBox.TabIndex = 1;
		this.folderTextBox.TextChanged += (sender, e) => this.okButton.Enabled = this.TargetFolder.Length > 0;
		// browseButton
		this.browseButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
		this.browseButton.Location = new Point(389, 33);
		this.browseButton.Name = "browseButton";
		this.browseButton.Size = new Size(23, 22);
		this.browseButton.TabIndex = 2;
		this.browseButton.Text = "…";
		this.browseButton.UseVisualStyleBackColor = true;
		this.browseButton.Click += (sender, e) =>
		{
			using (System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog())
			{
				dialog.SelectedPath = this.TargetFolder;
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					this.TargetFolder = dialog.SelectedPath;
				}
			}
		};
		// keepStructureCheckBox
		this.keepStructureCheckBox.AutoSize = true;
		this.keepStructureCheckBox.Location = new Point(12, 64);
		this.keepStructureCheckBox.Name = "keepStructureCheckBox";
		this.keepStructureCheckBox.Size = new Size(150, 17);
		this.keepStructureCheckBox.TabIndex = 3;
		this.keepStructureCheckBox.Tag = "CopyKeepStructure";
		this.keepStructureCheckBox.Text = "Keep the folder structure";
		this.keepStructureCheckBox.UseVisualStyleBackColor = true;
		// okButton
		this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		this.okButton.DialogResult = DialogResult.OK;
		this.okButton.Location = new Point(234, 96);
		this.okButton.Name = "okButton";
		this.okButton.Size = new Size(86, 23);
		this.okButton.TabIndex = 4;
		this.okButton.Tag = StringTable.Get(581);
		this.okButton.Text = StringTable.Get(581);
		this.okButton.UseVisualStyleBackColor = true;
		// cancelButton
		this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		this.cancelButton.DialogResult = DialogResult.Cancel;
		this.cancelButton.Location = new Point(326, 96);
		this.cancelButton.Name = "cancelButton";
		this.cancelButton.Size = new Size(86, 23);
		this.cancelButton.TabIndex = 5;
		this.cancelButton.Tag = StringTable.Get(580);
		this.cancelButton.Text = StringTable.Get(580);
		this.cancelButton.UseVisualStyleBackColor = true;
		// CopyTargetDialog
		this.AcceptButton = this.okButton;
		this.AutoScaleDimensions = new SizeF(6F, 13F);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.CancelButton = this.cancelButton;
		this.ClientSize = new Size(424, 131);
		this.Controls.Add(this.folderLabel);
		this.Controls.Add(this.folderTextBox);
		this.Controls.Add(this.browseButton);
		this.Controls.Add(this.keepStructureCheckBox);
		this.Controls.Add(this.okButton);
		this.Controls.Add(this.cancelButton);
		this.FormBorderStyle = FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "CopyTargetDialog";
		this.ShowIcon = false;
		this.ShowInTaskbar = false;
		this.StartPosition = FormStartPosition.CenterParent;
		this.Tag = "CopyTargetDialog";
		this.Text = "Target Folder";
		this.ResumeLayout(false);
		this.PerformLayout();
	}
}
