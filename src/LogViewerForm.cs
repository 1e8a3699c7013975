/*
 * Shows an operation log in a read-only text box, filtered by category checkboxes. ShowLog stores
 * the log, enables the boxes for the categories it holds, renders the text and starts a one-second
 * timer. The timer re-renders when the log's last entry changes. Toggling a box, or using the
 * check-all and uncheck-all menu items, re-renders through RefreshLogText.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

internal sealed class LogViewerForm : Form, IFilterDialog
{
	/// <summary>
	/// Holds the last entry at the latest render. The timer compares the log's current last entry
	/// with it by reference.
	/// </summary>
	private OperationRecord lastShownRecord;
	private readonly Dictionary<LogCategory, CheckBox> categoryCheckBoxes;
	private IContainer components;
	private TextBox logTextBox;
	private FlowLayoutPanel operationTypesPanel;
	private CheckBox deleteCheckBox;
	private CheckBox deletePermanentlyCheckBox;
	private CheckBox copyCheckBox;
	private CheckBox moveLinkedCheckBox;
	private GroupBox operationTypesGroupBox;
	private CheckBox moveCheckBox;
	private CheckBox removedFromListCheckBox;
	private ContextMenuStrip checkMenuStrip;
	private ToolStripMenuItem checkAllToolStripMenuItem;
	private ToolStripMenuItem uncheckAllToolStripMenuItem;
	private Button saveButton;
	private SaveFileDialog saveFileDialog;
	private System.Windows.Forms.Timer refreshTimer;
	private CheckBox mergeCheckBox;
	private CheckBox errorsCheckBox;
	private CheckBox copyWithFoldersCheckBox;
	private CheckBox moveFlaggedCheckBox;

	private OperationLog ShownLog
	{
		get { return shownLog; }
		set { shownLog = value; }
	}

	private Dictionary<LogCategory, CheckBox> CategoryCheckBoxes
	{
		get { return categoryCheckBoxes; }
	}

	private OperationLog shownLog = new OperationLog();

	public LogViewerForm()
	{
		InitializeComponent();
		if (LanguageManager.Overrides != null)
		{
			this.ApplyStrings(LanguageManager.Overrides);
		}

		// ram1 and pcie1 share the delete box, and ram2 and pcie2 share the delete-permanently
		// box, so one check filters both categories.
		categoryCheckBoxes = new Dictionary<LogCategory, CheckBox>
		{
			{ LogCategory.ram1, deleteCheckBox },
			{ LogCategory.pcie1, deleteCheckBox },
			{ LogCategory.ram2, deletePermanentlyCheckBox },
			{ LogCategory.pcie2, deletePermanentlyCheckBox },
			{ LogCategory.pcie3, copyCheckBox },
			{ LogCategory.pcie5, moveLinkedCheckBox },
			{ LogCategory.pcie7, removedFromListCheckBox },
			{ LogCategory.pcie8, moveCheckBox },
			{ LogCategory.pcie9, mergeCheckBox },
			{ LogCategory.pcie10, errorsCheckBox },
			{ LogCategory.pcie4, copyWithFoldersCheckBox },
			{ LogCategory.pcie6, moveFlaggedCheckBox }
		};

		MainWindow.PrepareDialog(this);
	}

	private IEnumerable<Control> GetLocalizableControls()
	{
		return new Control[]
		{
			this, deleteCheckBox, deletePermanentlyCheckBox,
			copyCheckBox, moveLinkedCheckBox, removedFromListCheckBox,
			moveCheckBox, mergeCheckBox, errorsCheckBox,
			copyWithFoldersCheckBox, moveFlaggedCheckBox, saveButton, operationTypesGroupBox
		};
	}

	public void ApplyStrings(Dictionary<string, string> strings)
	{
		foreach (var control in this.GetLocalizableControls())
		{
			// Each control's Tag is its lookup key. A caption changes only when the translation
			// has a value.
			var translated = LanguageManager.LookupString(strings, control.Tag as string, null, null);
			if (FieldValueHelper.HasValue(translated))
			{
				control.Text = FluentString.ToPlainString(translated);
			}
		}
	}

	public void SaveStrings(StringTableLogger logger)
	{
		foreach (var control in this.GetLocalizableControls())
		{
			logger.AddEntry(control.Tag as string, control.Text);
		}
	}

	public void ShowLog(OperationLog log)
	{
		this.ShownLog = log;

		EnableCheckBoxesOfLoggedCategories();
		RefreshLogText();

		Show();
		refreshTimer.Enabled = true;
	}

	/// <summary>
	/// Disables every box, then re-enables the box of each distinct logged category. The timer
	/// doesn't call this, so categories that first appear later keep their boxes disabled.
	/// </summary>
	private void EnableCheckBoxesOfLoggedCategories()
	{
		EnumerableUtil.ForEach(operationTypesPanel.Controls.OfType<CheckBox>(), c => c.Enabled = false);

		EnumerableUtil.ForEach(
			EnumerableUtil.WhereNotNull(
				ShownLog
					.GetEntries().Select(l => l.Operation)
					.Distinct()
					.Select(this.GetCheckBox)),
			c => c.Enabled = true);
	}

	private CheckBox GetCheckBox(LogCategory category)
	{
		return DictionaryHelpers.GetOrDefault(CategoryCheckBoxes, category);
	}

	private void RefreshLogText()
	{
		// Reads the caret before Clear so it can follow new text. A caret at the end of 500
		// characters moves to the end of the new 620. A caret at 120 stays at 120, and a caret at
		// 0 causes no scroll.
		var selectionStart = logTextBox.SelectionStart;
		var oldTextLength = logTextBox.Text.Length;

		logTextBox.Clear();

		try
		{
			var log = this.ShownLog;
			if (log.Count > 0)
			{
				var sb = new StringBuilder(4096);

				foreach (var record in log.GetEntries())
				{
					var checkBox = this.GetCheckBox(record.Operation);
					if (checkBox != null && checkBox.Checked)
					{
						sb.Append(record.Timestamp.ToLongTimeString());
						sb.Append(StringTable.Get(685));
						sb.AppendLine(record.ToString());
					}
				}

				logTextBox.Text = sb.ToString();
			}

			if (selectionStart > 0)
			{
				if (selectionStart == oldTextLength || selectionStart >= logTextBox.Text.Length)
				{
					logTextBox.SelectionStart = logTextBox.Text.Length; // Caret is towards end always
				}
				else
				{
					logTextBox.SelectionStart = selectionStart;
				}

				logTextBox.ScrollToCaret();
			}

			logTextBox.SelectionLength = 1;
			logTextBox.SelectionLength = 0;

			// Recorded even when that entry is filtered out, so the timer waits for a newer entry.
			lastShownRecord =
				log.GetEntries().LastOrDefault();
		}
		catch (Exception e)
		{
			ErrorReporter.Log(e, StringTable.Get(686));
		}
	}

	private void checkAllMenuItem_Click(object sender, EventArgs e)
	{
		// Both menu items share this handler, and the sender picks check or uncheck. Each changed
		// box raises CheckedChanged, so the text is rebuilt once per box.
		var checkAll = sender == checkAllToolStripMenuItem;

		EnumerableUtil.ForEach(
			operationTypesPanel.Controls.OfType<CheckBox>()
				.Where(c => c.Enabled),
			c => c.Checked = checkAll);
	}

	private void operationTypeCheckBox_CheckedChanged(object sender, EventArgs e)
	{
		RefreshLogText();
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}

		base.Dispose(disposing);
	}

	/// <summary>
	/// Save writes the current filtered text as UTF-8 and shows any write error in a message box. A
	/// user close is cancelled, and any close hides the form and stops the timer.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new Container();
		this.logTextBox = new TextBox();
		this.operationTypesPanel = new FlowLayoutPanel();
		this.checkMenuStrip = new ContextMenuStrip(this.components);
		this.checkAllToolStripMenuItem = new ToolStripMenuItem();
		this.uncheckAllToolStripMenuItem = new ToolStripMenuItem();
		this.deleteCheckBox = new CheckBox();
		this.deletePermanentlyCheckBox = new CheckBox();
		this.copyCheckBox = new CheckBox();
		this.moveLinkedCheckBox = new CheckBox();
		this.moveCheckBox = new CheckBox();
		this.removedFromListCheckBox = new CheckBox();
		this.mergeCheckBox = new CheckBox();
		this.errorsCheckBox = new CheckBox();
		this.operationTypesGroupBox = new GroupBox();
		this.saveButton = new Button();
		this.saveFileDialog = new SaveFileDialog();
		this.refreshTimer = new System.Windows.Forms.Timer(this.components);
		this.copyWithFoldersCheckBox = new CheckBox();
		this.moveFlaggedCheckBox = new CheckBox();
		this.operationTypesPanel.SuspendLayout();
		this.checkMenuStrip.SuspendLayout();
		this.operationTypesGroupBox.SuspendLayout();
		this.SuspendLayout();
		// 
		// logTextBox
		// 
		this.logTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom |
		                      AnchorStyles.Left | AnchorStyles.Right;
		this.logTextBox.BackColor = SystemColors.Window;
		this.logTextBox.Location = new Point(15, 83);
		this.logTextBox.Multiline = true;
		this.logTextBox.Name = "";
		this.logTextBox.ReadOnly = true;
		this.logTextBox.ScrollBars = ScrollBars.Both;
		this.logTextBox.Size = new Size(819, 192);
		this.logTextBox.TabIndex = 0;
		// 
		// operationTypesPanel
		// 
		this.operationTypesPanel.ContextMenuStrip = this.checkMenuStrip;
		this.operationTypesPanel.Controls.Add(this.deleteCheckBox);
		this.operationTypesPanel.Controls.Add(this.deletePermanentlyCheckBox);
		this.operationTypesPanel.Controls.Add(this.copyCheckBox);
		this.operationTypesPanel.Controls.Add(this.moveLinkedCheckBox);
		this.operationTypesPanel.Controls.Add(this.moveCheckBox);
		this.operationTypesPanel.Controls.Add(this.removedFromListCheckBox);
		this.operationTypesPanel.Controls.Add(this.mergeCheckBox);
		this.operationTypesPanel.Controls.Add(this.errorsCheckBox);
		this.operationTypesPanel.Controls.Add(this.copyWithFoldersCheckBox);
		this.operationTypesPanel.Controls.Add(this.moveFlaggedCheckBox);
		this.operationTypesPanel.Dock = DockStyle.Fill;
		this.operationTypesPanel.FlowDirection = FlowDirection.TopDown;
		this.operationTypesPanel.Location = new Point(3, 16);
		this.operationTypesPanel.Name = "";
		this.operationTypesPanel.Size = new Size(816, 50);
		this.operationTypesPanel.TabIndex = 1;
		// 
		// checkMenuStrip
		// 
		this.checkMenuStrip.Items.AddRange(new ToolStripItem[]
		{
			this.checkAllToolStripMenuItem, this.uncheckAllToolStripMenuItem
		});
		this.checkMenuStrip.Name = "";
		this.checkMenuStrip.Size = new Size(138, 48);
		// 
		// checkAllToolStripMenuItem
		// 
		this.checkAllToolStripMenuItem.Name = "";
		this.checkAllToolStripMenuItem.Size = new Size(137, 22);
		this.checkAllToolStripMenuItem.Tag = StringTable.Get(665);
		this.checkAllToolStripMenuItem.Text = StringTable.Get(666);
		this.checkAllToolStripMenuItem.Click += this.checkAllMenuItem_Click;
		// 
		// uncheckAllToolStripMenuItem
		// 
		this.uncheckAllToolStripMenuItem.Name = "";
		this.uncheckAllToolStripMenuItem.Size = new Size(137, 22);
		this.uncheckAllToolStripMenuItem.Tag = StringTable.Get(667);
		this.uncheckAllToolStripMenuItem.Text = StringTable.Get(668);
		this.uncheckAllToolStripMenuItem.Click += this.checkAllMenuItem_Click;
		// 
		// deleteCheckBox
		// 
		this.deleteCheckBox.AutoSize = true;
		this.deleteCheckBox.Checked = true;
		this.deleteCheckBox.CheckState = CheckState.Checked;
		this.deleteCheckBox.ContextMenuStrip = this.checkMenuStrip;
		this.deleteCheckBox.Location = new Point(3, 3);
		this.deleteCheckBox.Name = "";
		this.deleteCheckBox.Size = new Size(57, 17);
		this.deleteCheckBox.TabIndex = 0;
		this.deleteCheckBox.Tag = StringTable.Get(688);
		this.deleteCheckBox.Text = StringTable.Get(688);
		this.deleteCheckBox.UseVisualStyleBackColor = true;
		this.deleteCheckBox.CheckedChanged += this.operationTypeCheckBox_CheckedChanged;
		// 
		// deletePermanentlyCheckBox
		// 
		this.deletePermanentlyCheckBox.AutoSize = true;
		this.deletePermanentlyCheckBox.Checked = true;
		this.deletePermanentlyCheckBox.CheckState = CheckState.Checked;
		this.deletePermanentlyCheckBox.ContextMenuStrip = this.checkMenuStrip;
		this.deletePermanentlyCheckBox.Location = new Point(3, 26);
		this.deletePermanentlyCheckBox.Name = "";
		this.deletePermanentlyCheckBox.Size = new Size(133, 17);
		this.deletePermanentlyCheckBox.TabIndex = 1;
		this.deletePermanentlyCheckBox.Tag = StringTable.Get(689);
		this.deletePermanentlyCheckBox.Text = StringTable.Get(690);
		this.deletePermanentlyCheckBox.UseVisualStyleBackColor = true;
		this.deletePermanentlyCheckBox.CheckedChanged += this.operationTypeCheckBox_CheckedChanged;
		// 
		// copyCheckBox
		// 
		this.copyCheckBox.AutoSize = true;
		this.copyCheckBox.Checked = true;
		this.copyCheckBox.CheckState = CheckState.Checked;
		this.copyCheckBox.ContextMenuStrip = this.checkMenuStrip;
		this.copyCheckBox.Location = new Point(142, 3);
		this.copyCheckBox.Name = "";
		this.copyCheckBox.Size = new Size(169, 17);
		this.copyCheckBox.TabIndex = 2;
		this.copyCheckBox.Tag = StringTable.Get(691);
		this.copyCheckBox.Text = StringTable.Get(692);
		this.copyCheckBox.UseVisualStyleBackColor = true;
		this.copyCheckBox.CheckedChanged += this.operationTypeCheckBox_CheckedChanged;
		// 
		// moveLinkedCheckBox
		// 
		this.moveLinkedCheckBox.AutoSize = true;
		this.moveLinkedCheckBox.Checked = true;
		this.moveLinkedCheckBox.CheckState = CheckState.Checked;
		this.moveLinkedCheckBox.ContextMenuStrip = this.checkMenuStrip;
		this.moveLinkedCheckBox.Location = new Point(142, 26);
		this.moveLinkedCheckBox.Name = "";
		this.moveLinkedCheckBox.Size = new Size(115, 17);
		this.moveLinkedCheckBox.TabIndex = 3;
		this.moveLinkedCheckBox.Tag = StringTable.Get(693);
		this.moveLinkedCheckBox.Text = StringTable.Get(694);
		this.moveLinkedCheckBox.UseVisualStyleBackColor = true;
		this.moveLinkedCheckBox.CheckedChanged += this.operationTypeCheckBox_CheckedChanged;
		// 
		// moveCheckBox
		// 
		this.moveCheckBox.AutoSize = true;
		this.moveCheckBox.Checked = true;
		this.moveCheckBox.CheckState = CheckState.Checked;
		this.moveCheckBox.ContextMenuStrip = this.checkMenuStrip;
		this.moveCheckBox.Location = new Point(317, 3);
		this.moveCheckBox.Name = "";
		this.moveCheckBox.Size = new Size(53, 17);
		this.moveCheckBox.TabIndex = 4;
		this.moveCheckBox.Tag = StringTable.Get(695);
		this.moveCheckBox.Text = StringTable.Get(695);
		this.moveCheckBox.UseVisualStyleBackColor = true;
		this.moveCheckBox.CheckedChanged += this.operationTypeCheckBox_CheckedChanged;
		// 
		// removedFromListCheckBox
		// 
		this.removedFromListCheckBox.AutoSize = true;
		this.removedFromListCheckBox.Checked = true;
		this.removedFromListCheckBox.CheckState = CheckState.Checked;
		this.removedFromListCheckBox.ContextMenuStrip = this.checkMenuStrip;
		this.removedFromListCheckBox.Location = new Point(317, 26);
		this.removedFromListCheckBox.Name = "";
		this.removedFromListCheckBox.Size = new Size(66, 17);
		this.removedFromListCheckBox.TabIndex = 5;
		this.removedFromListCheckBox.Tag = StringTable.Get(696);
		this.removedFromListCheckBox.Text = StringTable.Get(696);
		this.removedFromListCheckBox.UseVisualStyleBackColor = true;
		this.removedFromListCheckBox.CheckedChanged += this.operationTypeCheckBox_CheckedChanged;
		// 
		// mergeCheckBox
		// 
		this.mergeCheckBox.AutoSize = true;
		this.mergeCheckBox.Checked = true;
		this.mergeCheckBox.CheckState = CheckState.Checked;
		this.mergeCheckBox.Location = new Point(389, 3);
		this.mergeCheckBox.Name = "";
		this.mergeCheckBox.Size = new Size(72, 17);
		this.mergeCheckBox.TabIndex = 5;
		this.mergeCheckBox.Tag = StringTable.Get(697);
		this.mergeCheckBox.Text = StringTable.Get(697);
		this.mergeCheckBox.UseVisualStyleBackColor = true;
		this.mergeCheckBox.CheckedChanged += this.operationTypeCheckBox_CheckedChanged;
		// 
		// errorsCheckBox
		// 
		this.errorsCheckBox.AutoSize = true;
		this.errorsCheckBox.Checked = true;
		this.errorsCheckBox.CheckState = CheckState.Checked;
		this.errorsCheckBox.Location = new Point(389, 26);
		this.errorsCheckBox.Name = "";
		this.errorsCheckBox.Size = new Size(65, 17);
		this.errorsCheckBox.TabIndex = 5;
		this.errorsCheckBox.Tag = StringTable.Get(698);
		this.errorsCheckBox.Text = StringTable.Get(698);
		this.errorsCheckBox.UseVisualStyleBackColor = true;
		this.errorsCheckBox.CheckedChanged += this.operationTypeCheckBox_CheckedChanged;
		// 
		// operationTypesGroupBox
		// 
		this.operationTypesGroupBox.Controls.Add(this.operationTypesPanel);
		this.operationTypesGroupBox.Location = new Point(12, 8);
		this.operationTypesGroupBox.Name = "";
		this.operationTypesGroupBox.Size = new Size(822, 69);
		this.operationTypesGroupBox.TabIndex = 2;
		this.operationTypesGroupBox.TabStop = false;
		this.operationTypesGroupBox.Tag = StringTable.Get(699);
		this.operationTypesGroupBox.Text = StringTable.Get(700);
		// 
		// saveButton
		// 
		this.saveButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		this.saveButton.Location = new Point(695, 283);
		this.saveButton.Name = "";
		this.saveButton.Size = new Size(139, 23);
		this.saveButton.TabIndex = 3;
		this.saveButton.Tag = StringTable.Get(701);
		this.saveButton.Text = StringTable.Get(702);
		this.saveButton.UseVisualStyleBackColor = true;
		this.saveButton.Click += delegate
		{
			this.saveFileDialog.FileName = string.Format(System.Globalization.CultureInfo.CurrentCulture,
				StringTable.Get(687), DateTime.Now);

			if (this.saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				try
				{
					File.WriteAllText(this.saveFileDialog.FileName, this.logTextBox.Text, Encoding.UTF8);
				}
				catch (Exception e)
				{
					MessageBox.Show(e.Message);
				}
			}
		};
		// 
		// saveFileDialog
		// 
		this.saveFileDialog.DefaultExt = StringTable.Get(703);
		this.saveFileDialog.Tag = StringTable.Get(704);
		this.saveFileDialog.Title = StringTable.Get(705);
		// 
		// refreshTimer
		// 
		this.refreshTimer.Interval = 1000;
		this.refreshTimer.Tick += delegate
		{
			if (ShownLog.GetEntries().LastOrDefault() !=
			    lastShownRecord)
			{
				this.RefreshLogText();
			}
		};
		// 
		// copyWithFoldersCheckBox
		// 
		this.copyWithFoldersCheckBox.AutoSize = true;
		this.copyWithFoldersCheckBox.Checked = true;
		this.copyWithFoldersCheckBox.CheckState = CheckState.Checked;
		this.copyWithFoldersCheckBox.Location = new Point(467, 3);
		this.copyWithFoldersCheckBox.Name = "";
		this.copyWithFoldersCheckBox.Size = new Size(188, 17);
		this.copyWithFoldersCheckBox.TabIndex = 2;
		this.copyWithFoldersCheckBox.Tag = StringTable.Get(706);
		this.copyWithFoldersCheckBox.Text = StringTable.Get(707);
		this.copyWithFoldersCheckBox.UseVisualStyleBackColor = true;
		this.copyWithFoldersCheckBox.CheckedChanged += this.operationTypeCheckBox_CheckedChanged;
		// 
		// moveFlaggedCheckBox
		// 
		this.moveFlaggedCheckBox.AutoSize = true;
		this.moveFlaggedCheckBox.Checked = true;
		this.moveFlaggedCheckBox.CheckState = CheckState.Checked;
		this.moveFlaggedCheckBox.Location = new Point(467, 26);
		this.moveFlaggedCheckBox.Name = "";
		this.moveFlaggedCheckBox.Size = new Size(188, 17);
		this.moveFlaggedCheckBox.TabIndex = 2;
		this.moveFlaggedCheckBox.Tag = StringTable.Get(708);
		this.moveFlaggedCheckBox.Text = StringTable.Get(709);
		this.moveFlaggedCheckBox.UseVisualStyleBackColor = true;
		this.moveFlaggedCheckBox.CheckedChanged += this.operationTypeCheckBox_CheckedChanged;
		// 
		// LogViewerForm
		// 
		this.AutoScaleDimensions = new SizeF(6F, 13F);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.ClientSize = new Size(843, 318);
		this.Controls.Add(this.saveButton);
		this.Controls.Add(this.logTextBox);
		this.Controls.Add(this.operationTypesGroupBox);
		this.Font = new Font(StringTable.Get(544), 8.25F, FontStyle.Regular,
			GraphicsUnit.Point, (byte)204);
		this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
		this.Name = StringTable.Get(710);
		this.Tag = StringTable.Get(711);
		this.Text = StringTable.Get(712);
		this.FormClosing += delegate(object sender, FormClosingEventArgs e)
		{
			if (e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;
			}

			Visible = false;
			refreshTimer.Enabled = false;
		};
		this.operationTypesPanel.ResumeLayout(false);
		this.operationTypesPanel.PerformLayout();
		this.checkMenuStrip.ResumeLayout(false);
		this.operationTypesGroupBox.ResumeLayout(false);
		this.ResumeLayout(false);
		this.PerformLayout();
	}

	void IFilterDialog.ExportTexts(StringTableLogger logger) { SaveStrings(logger); }
	void IFilterDialog.ApplyTexts(Dictionary<string, string> strings) { ApplyStrings(strings); }
}
