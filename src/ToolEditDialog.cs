/*
 * Modal dialog asking for a trimmed name; OK stays disabled while the box is empty or holds only
 * whitespace, and language overrides replace the default form and button texts.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

internal sealed class ToolEditDialog : Form, IFilterDialog
{
	private IContainer components;
	private Label nameLabel;
	private TextBox nameTextBox;
	private Button okButton;
	private Button cancelButton;

	public ToolEditDialog(string currentName, string caption)
	{
		this.InitializeComponent();
		MainWindow.PrepareDialog(this);
		this.nameLabel.Text = caption ?? string.Empty;
		this.nameTextBox.Text = currentName ?? string.Empty;
		this.nameTextBox.SelectAll();
		// Sets the initial OK state; the TextChanged handler keeps it in step after that.
		this.okButton.Enabled = this.EnteredName.Length > 0;
		// Runs after the defaults are in place so that override texts win.
		if (LanguageManager.Overrides != null)
		{
			this.ApplyTexts(LanguageManager.Overrides);
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public string EnteredName
	{
		get { return this.nameTextBox.Text.Trim(); }
	}

	private IEnumerable<Control> GetLocalizableControls()
	{
		// Only the form and its two buttons are translated; the label text comes from the caller.
		return new Control[] { this, this.okButton, this.cancelButton };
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
		this.nameLabel = new Label();
		this.nameTextBox = new TextBox();
		this.okButton = new Button();
		this.cancelButton = new Button();
		this.SuspendLayout();
		// nameLabel
		this.nameLabel.AutoSize = true;
		this.nameLabel.Location = new Point(12, 15);
		this.nameLabel.Name = "nameLabel";
		this.nameLabel.Size = new Size(35, 13);
		this.nameLabel.TabIndex = 0;
		// nameTextBox
		this.nameTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		this.nameTextBox.Location = new Point(12, 34);
		this.nameTextBox.Name = "nameTextBox";
		this.nameTextBox.Size = new Size(360, 20);
		this.nameTextBox.TabIndex = 1;
		this.nameTextBox.TextChanged += (sender, e) => this.okButton.Enabled = this.EnteredName.Length > 0;
		// okButton
		this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		this.okButton.DialogResult = DialogResult.OK;
		this.okButton.Location = new Point(194, 68);
		this.okButton.Name = "okButton";
		this.okButton.Size = new Size(86, 23);
		this.okButton.TabIndex = 2;
		this.okButton.Tag = StringTable.Get(581);
		this.okButton.Text = StringTable.Get(581);
		this.okButton.UseVisualStyleBackColor = true;
		// cancelButton
		this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		this.cancelButton.DialogResult = DialogResult.Cancel;
		this.cancelButton.Location = new Point(286, 68);
		this.cancelButton.Name = "cancelButton";
		this.cancelButton.Size = new Size(86, 23);
		this.cancelButton.TabIndex = 3;
		this.cancelButton.Tag = StringTable.Get(580);
		this.cancelButton.Text = StringTable.Get(580);
		this.cancelButton.UseVisualStyleBackColor = true;
		// ToolEditDialog
		this.AcceptButton = this.okButton;
		this.AutoScaleDimensions = new SizeF(6F, 13F);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.CancelButton = this.cancelButton;
		this.ClientSize = new Size(384, 103);
		this.Controls.Add(this.nameLabel);
		this.Controls.Add(this.nameTextBox);
		this.Controls.Add(this.okButton);
		this.Controls.Add(this.cancelButton);
		this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
		this.Name = "ToolEditDialog";
		this.ShowIcon = false;
		this.ShowInTaskbar = false;
		this.StartPosition = FormStartPosition.CenterParent;
		this.Tag = "ToolEditDialog";
		this.Text = "External Tool";
		this.ResumeLayout(false);
		this.PerformLayout();
	}
}
