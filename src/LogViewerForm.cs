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
	private OperationRecord lastRecordAddedToTextRepresentation;
	private readonly Dictionary<LogCategory, CheckBox> _regexToCheckbox;
	private IContainer components;
	private TextBox textBox;
	private FlowLayoutPanel exceptionTypesPanel;
	private CheckBox exceptionTypeOtherCheckBox;
	private CheckBox exceptionTypePageFaultWinCheckBox;
	private CheckBox exceptionTypePageFaultPcieCheckBox;
	private CheckBox exceptionTypePageDirtyCheckBox;
	private GroupBox exceptionTypesGroupBox;
	private CheckBox exceptionTypeProcessUnresponsiveCheckBox;
	private CheckBox exceptionTypeProcess26TimeoutCheckBox;
	private ContextMenuStrip copyMenuStrip;
	private ToolStripMenuItem checkAllToolStripMenuItem;
	private ToolStripMenuItem uncheckAllToolStripMenuItem;
	private Button copyButton;
	private SaveFileDialog saveFileDialog;
	private System.Windows.Forms.Timer timerWhichPrintsTheNewestContent;
	private CheckBox exceptionTypePteCheckBox;
	private CheckBox exceptionTypeBadHandleCheckBox;
	private CheckBox exceptionTypeProcess2ACrashCheckBox;
	private CheckBox exceptionTypeDpcCheckBox;

	private OperationLog textRepresentation
	{
		get { return _textRepresentation; }
		set { _textRepresentation = value; }
	}

	private Dictionary<LogCategory, CheckBox> checkBoxesByCategory
	{
		get { return _regexToCheckbox; }
	}

	private OperationLog _textRepresentation = new OperationLog();

	public LogViewerForm()
	{
		InitializeComponent();
		if (LanguageManager.Overrides != null)
		{
			this.ApplyStrings(LanguageManager.Overrides);
		}

		_regexToCheckbox = new Dictionary<LogCategory, CheckBox>
		{
			{ LogCategory.ram1, exceptionTypeOtherCheckBox },
			{ LogCategory.pcie1, exceptionTypeOtherCheckBox },
			{ LogCategory.ram2, exceptionTypePageFaultWinCheckBox },
			{ LogCategory.pcie2, exceptionTypePageFaultWinCheckBox },
			{ LogCategory.pcie3, exceptionTypePageFaultPcieCheckBox },
			{ LogCategory.pcie5, exceptionTypePageDirtyCheckBox },
			{ LogCategory.pcie7, exceptionTypeProcess26TimeoutCheckBox },
			{ LogCategory.pcie8, exceptionTypeProcessUnresponsiveCheckBox },
			{ LogCategory.pcie9, exceptionTypePteCheckBox },
			{ LogCategory.pcie10, exceptionTypeBadHandleCheckBox },
			{ LogCategory.pcie4, exceptionTypeProcess2ACrashCheckBox },
			{ LogCategory.pcie6, exceptionTypeDpcCheckBox }
		};

		MainWindow.dmj(this);
	}

	private IEnumerable<Control> localizableControls()
	{
		return new Control[]
		{
			this, exceptionTypeOtherCheckBox, exceptionTypePageFaultWinCheckBox,
			exceptionTypePageFaultPcieCheckBox, exceptionTypePageDirtyCheckBox, exceptionTypeProcess26TimeoutCheckBox,
			exceptionTypeProcessUnresponsiveCheckBox, exceptionTypePteCheckBox, exceptionTypeBadHandleCheckBox,
			exceptionTypeProcess2ACrashCheckBox, exceptionTypeDpcCheckBox, copyButton, exceptionTypesGroupBox
		};
	}

	public void ApplyStrings(Dictionary<string, string> strings)
	{
		foreach (var control in this.localizableControls())
		{
			var text = LanguageManager.LookupString(strings, control.Tag as string, null, null);
			if (FieldValueHelper.hjv(text))
			{
				control.Text = FluentString.ToPlainString(text);
			}
		}
	}

	public void SaveStrings(StringTableLogger logger)
	{
		foreach (var control in this.localizableControls())
		{
			logger.AddEntry(control.Tag as string, control.Text);
		}
	}

	public void ShowLog(OperationLog textRepresentation)
	{
		this.textRepresentation = textRepresentation;

		checkBoxesToReflectContent();
		newestContentToCheckedCheckboxes();

		Show();
		timerWhichPrintsTheNewestContent.Enabled = true;
	}

	private void checkBoxesToReflectContent()
	{
		EnumerableUtil.ForEach(exceptionTypesPanel.Controls.OfType<CheckBox>(), c => c.Enabled = false);

		EnumerableUtil.ForEach(
			EnumerableUtil.WhereNotNull(
				textRepresentation
					.GetEntries().Select(l => l.Operation)
					.Distinct()
					.Select(this.checkboxForRegexMatch)),
			c => c.Enabled = true);
	}

	private CheckBox checkboxForRegexMatch(LogCategory regexMatchType)
	{
		return DictionaryHelpers.GetOrDefault(checkBoxesByCategory, regexMatchType);
	}

	private void newestContentToCheckedCheckboxes()
	{
		var selectionStart = textBox.SelectionStart;
		var oldTextLength = textBox.Text.Length;

		textBox.Clear();

		try
		{
			var currentTextRepresentation = this.textRepresentation;
			if (currentTextRepresentation.Count > 0)
			{
				var sb = new StringBuilder(4096);

				foreach (var line in currentTextRepresentation.GetEntries())
				{
					var checkBox = this.checkboxForRegexMatch(line.Operation);
					if (checkBox != null && checkBox.Checked)
					{
						sb.Append(line.Timestamp.ToLongTimeString());
						sb.Append(StringTable.Get(685));
						sb.AppendLine(line.ToString());
					}
				}

				textBox.Text = sb.ToString();
			}

			if (selectionStart > 0)
			{
				if (selectionStart == oldTextLength || selectionStart >= textBox.Text.Length)
				{
					textBox.SelectionStart = textBox.Text.Length; // Caret is towards end always
				}
				else
				{
					textBox.SelectionStart = selectionStart;
				}

				textBox.ScrollToCaret();
			}

			textBox.SelectionLength = 1;
			textBox.SelectionLength = 0;

			lastRecordAddedToTextRepresentation =
				currentTextRepresentation.GetEntries().LastOrDefault();
		}
		catch (Exception e)
		{
			ErrorReporter.Log(e, StringTable.Get(686));
		}
	}

	private void checkAllMenuItem_Click(object sender, EventArgs e)
	{
		var check = sender == checkAllToolStripMenuItem;

		EnumerableUtil.ForEach(
			exceptionTypesPanel.Controls.OfType<CheckBox>()
				.Where(c => c.Enabled),
			c => c.Checked = check);
	}

	private void exceptionTypeCheckBox_CheckedChanged(object sender, EventArgs e)
	{
		newestContentToCheckedCheckboxes();
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}

		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		this.components = new Container();
		this.textBox = new TextBox();
		this.exceptionTypesPanel = new FlowLayoutPanel();
		this.copyMenuStrip = new ContextMenuStrip(this.components);
		this.checkAllToolStripMenuItem = new ToolStripMenuItem();
		this.uncheckAllToolStripMenuItem = new ToolStripMenuItem();
		this.exceptionTypeOtherCheckBox = new CheckBox();
		this.exceptionTypePageFaultWinCheckBox = new CheckBox();
		this.exceptionTypePageFaultPcieCheckBox = new CheckBox();
		this.exceptionTypePageDirtyCheckBox = new CheckBox();
		this.exceptionTypeProcessUnresponsiveCheckBox = new CheckBox();
		this.exceptionTypeProcess26TimeoutCheckBox = new CheckBox();
		this.exceptionTypePteCheckBox = new CheckBox();
		this.exceptionTypeBadHandleCheckBox = new CheckBox();
		this.exceptionTypesGroupBox = new GroupBox();
		this.copyButton = new Button();
		this.saveFileDialog = new SaveFileDialog();
		this.timerWhichPrintsTheNewestContent = new System.Windows.Forms.Timer(this.components);
		this.exceptionTypeProcess2ACrashCheckBox = new CheckBox();
		this.exceptionTypeDpcCheckBox = new CheckBox();
		this.exceptionTypesPanel.SuspendLayout();
		this.copyMenuStrip.SuspendLayout();
		this.exceptionTypesGroupBox.SuspendLayout();
		this.SuspendLayout();
		// 
		// textBox
		// 
		this.textBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom |
		                      AnchorStyles.Left | AnchorStyles.Right;
		this.textBox.BackColor = SystemColors.Window;
		this.textBox.Location = new Point(15, 83);
		this.textBox.Multiline = true;
		this.textBox.Name = "";
		this.textBox.ReadOnly = true;
		this.textBox.ScrollBars = ScrollBars.Both;
		this.textBox.Size = new Size(819, 192);
		this.textBox.TabIndex = 0;
		// 
		// exceptionTypesPanel
		// 
		this.exceptionTypesPanel.ContextMenuStrip = this.copyMenuStrip;
		this.exceptionTypesPanel.Controls.Add(this.exceptionTypeOtherCheckBox);
		this.exceptionTypesPanel.Controls.Add(this.exceptionTypePageFaultWinCheckBox);
		this.exceptionTypesPanel.Controls.Add(this.exceptionTypePageFaultPcieCheckBox);
		this.exceptionTypesPanel.Controls.Add(this.exceptionTypePageDirtyCheckBox);
		this.exceptionTypesPanel.Controls.Add(this.exceptionTypeProcessUnresponsiveCheckBox);
		this.exceptionTypesPanel.Controls.Add(this.exceptionTypeProcess26TimeoutCheckBox);
		this.exceptionTypesPanel.Controls.Add(this.exceptionTypePteCheckBox);
		this.exceptionTypesPanel.Controls.Add(this.exceptionTypeBadHandleCheckBox);
		this.exceptionTypesPanel.Controls.Add(this.exceptionTypeProcess2ACrashCheckBox);
		this.exceptionTypesPanel.Controls.Add(this.exceptionTypeDpcCheckBox);
		this.exceptionTypesPanel.Dock = DockStyle.Fill;
		this.exceptionTypesPanel.FlowDirection = FlowDirection.TopDown;
		this.exceptionTypesPanel.Location = new Point(3, 16);
		this.exceptionTypesPanel.Name = "";
		this.exceptionTypesPanel.Size = new Size(816, 50);
		this.exceptionTypesPanel.TabIndex = 1;
		// 
		// copyMenuStrip
		// 
		this.copyMenuStrip.Items.AddRange(new ToolStripItem[]
		{
			this.checkAllToolStripMenuItem, this.uncheckAllToolStripMenuItem
		});
		this.copyMenuStrip.Name = "";
		this.copyMenuStrip.Size = new Size(138, 48);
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
		// exceptionTypeOtherCheckBox
		// 
		this.exceptionTypeOtherCheckBox.AutoSize = true;
		this.exceptionTypeOtherCheckBox.Checked = true;
		this.exceptionTypeOtherCheckBox.CheckState = CheckState.Checked;
		this.exceptionTypeOtherCheckBox.ContextMenuStrip = this.copyMenuStrip;
		this.exceptionTypeOtherCheckBox.Location = new Point(3, 3);
		this.exceptionTypeOtherCheckBox.Name = "";
		this.exceptionTypeOtherCheckBox.Size = new Size(57, 17);
		this.exceptionTypeOtherCheckBox.TabIndex = 0;
		this.exceptionTypeOtherCheckBox.Tag = StringTable.Get(688);
		this.exceptionTypeOtherCheckBox.Text = StringTable.Get(688);
		this.exceptionTypeOtherCheckBox.UseVisualStyleBackColor = true;
		this.exceptionTypeOtherCheckBox.CheckedChanged += this.exceptionTypeCheckBox_CheckedChanged;
		// 
		// exceptionTypePageFaultWinCheckBox
		// 
		this.exceptionTypePageFaultWinCheckBox.AutoSize = true;
		this.exceptionTypePageFaultWinCheckBox.Checked = true;
		this.exceptionTypePageFaultWinCheckBox.CheckState = CheckState.Checked;
		this.exceptionTypePageFaultWinCheckBox.ContextMenuStrip = this.copyMenuStrip;
		this.exceptionTypePageFaultWinCheckBox.Location = new Point(3, 26);
		this.exceptionTypePageFaultWinCheckBox.Name = "";
		this.exceptionTypePageFaultWinCheckBox.Size = new Size(133, 17);
		this.exceptionTypePageFaultWinCheckBox.TabIndex = 1;
		this.exceptionTypePageFaultWinCheckBox.Tag = StringTable.Get(689);
		this.exceptionTypePageFaultWinCheckBox.Text = StringTable.Get(690);
		this.exceptionTypePageFaultWinCheckBox.UseVisualStyleBackColor = true;
		this.exceptionTypePageFaultWinCheckBox.CheckedChanged += this.exceptionTypeCheckBox_CheckedChanged;
		// 
		// exceptionTypePageFaultPcieCheckBox
		// 
		this.exceptionTypePageFaultPcieCheckBox.AutoSize = true;
		this.exceptionTypePageFaultPcieCheckBox.Checked = true;
		this.exceptionTypePageFaultPcieCheckBox.CheckState = CheckState.Checked;
		this.exceptionTypePageFaultPcieCheckBox.ContextMenuStrip = this.copyMenuStrip;
		this.exceptionTypePageFaultPcieCheckBox.Location = new Point(142, 3);
		this.exceptionTypePageFaultPcieCheckBox.Name = "";
		this.exceptionTypePageFaultPcieCheckBox.Size = new Size(169, 17);
		this.exceptionTypePageFaultPcieCheckBox.TabIndex = 2;
		this.exceptionTypePageFaultPcieCheckBox.Tag = StringTable.Get(691);
		this.exceptionTypePageFaultPcieCheckBox.Text = StringTable.Get(692);
		this.exceptionTypePageFaultPcieCheckBox.UseVisualStyleBackColor = true;
		this.exceptionTypePageFaultPcieCheckBox.CheckedChanged += this.exceptionTypeCheckBox_CheckedChanged;
		// 
		// exceptionTypePageDirtyCheckBox
		// 
		this.exceptionTypePageDirtyCheckBox.AutoSize = true;
		this.exceptionTypePageDirtyCheckBox.Checked = true;
		this.exceptionTypePageDirtyCheckBox.CheckState = CheckState.Checked;
		this.exceptionTypePageDirtyCheckBox.ContextMenuStrip = this.copyMenuStrip;
		this.exceptionTypePageDirtyCheckBox.Location = new Point(142, 26);
		this.exceptionTypePageDirtyCheckBox.Name = "";
		this.exceptionTypePageDirtyCheckBox.Size = new Size(115, 17);
		this.exceptionTypePageDirtyCheckBox.TabIndex = 3;
		this.exceptionTypePageDirtyCheckBox.Tag = StringTable.Get(693);
		this.exceptionTypePageDirtyCheckBox.Text = StringTable.Get(694);
		this.exceptionTypePageDirtyCheckBox.UseVisualStyleBackColor = true;
		this.exceptionTypePageDirtyCheckBox.CheckedChanged += this.exceptionTypeCheckBox_CheckedChanged;
		// 
		// exceptionTypeProcessUnresponsiveCheckBox
		// 
		this.exceptionTypeProcessUnresponsiveCheckBox.AutoSize = true;
		this.exceptionTypeProcessUnresponsiveCheckBox.Checked = true;
		this.exceptionTypeProcessUnresponsiveCheckBox.CheckState = CheckState.Checked;
		this.exceptionTypeProcessUnresponsiveCheckBox.ContextMenuStrip = this.copyMenuStrip;
		this.exceptionTypeProcessUnresponsiveCheckBox.Location = new Point(317, 3);
		this.exceptionTypeProcessUnresponsiveCheckBox.Name = "";
		this.exceptionTypeProcessUnresponsiveCheckBox.Size = new Size(53, 17);
		this.exceptionTypeProcessUnresponsiveCheckBox.TabIndex = 4;
		this.exceptionTypeProcessUnresponsiveCheckBox.Tag = StringTable.Get(695);
		this.exceptionTypeProcessUnresponsiveCheckBox.Text = StringTable.Get(695);
		this.exceptionTypeProcessUnresponsiveCheckBox.UseVisualStyleBackColor = true;
		this.exceptionTypeProcessUnresponsiveCheckBox.CheckedChanged += this.exceptionTypeCheckBox_CheckedChanged;
		// 
		// exceptionTypeProcess26TimeoutCheckBox
		// 
		this.exceptionTypeProcess26TimeoutCheckBox.AutoSize = true;
		this.exceptionTypeProcess26TimeoutCheckBox.Checked = true;
		this.exceptionTypeProcess26TimeoutCheckBox.CheckState = CheckState.Checked;
		this.exceptionTypeProcess26TimeoutCheckBox.ContextMenuStrip = this.copyMenuStrip;
		this.exceptionTypeProcess26TimeoutCheckBox.Location = new Point(317, 26);
		this.exceptionTypeProcess26TimeoutCheckBox.Name = "";
		this.exceptionTypeProcess26TimeoutCheckBox.Size = new Size(66, 17);
		this.exceptionTypeProcess26TimeoutCheckBox.TabIndex = 5;
		this.exceptionTypeProcess26TimeoutCheckBox.Tag = StringTable.Get(696);
		this.exceptionTypeProcess26TimeoutCheckBox.Text = StringTable.Get(696);
		this.exceptionTypeProcess26TimeoutCheckBox.UseVisualStyleBackColor = true;
		this.exceptionTypeProcess26TimeoutCheckBox.CheckedChanged += this.exceptionTypeCheckBox_CheckedChanged;
		// 
		// exceptionTypePteCheckBox
		// 
		this.exceptionTypePteCheckBox.AutoSize = true;
		this.exceptionTypePteCheckBox.Checked = true;
		this.exceptionTypePteCheckBox.CheckState = CheckState.Checked;
		this.exceptionTypePteCheckBox.Location = new Point(389, 3);
		this.exceptionTypePteCheckBox.Name = "";
		this.exceptionTypePteCheckBox.Size = new Size(72, 17);
		this.exceptionTypePteCheckBox.TabIndex = 5;
		this.exceptionTypePteCheckBox.Tag = StringTable.Get(697);
		this.exceptionTypePteCheckBox.Text = StringTable.Get(697);
		this.exceptionTypePteCheckBox.UseVisualStyleBackColor = true;
		this.exceptionTypePteCheckBox.CheckedChanged += this.exceptionTypeCheckBox_CheckedChanged;
		// 
		// exceptionTypeBadHandleCheckBox
		// 
		this.exceptionTypeBadHandleCheckBox.AutoSize = true;
		this.exceptionTypeBadHandleCheckBox.Checked = true;
		this.exceptionTypeBadHandleCheckBox.CheckState = CheckState.Checked;
		this.exceptionTypeBadHandleCheckBox.Location = new Point(389, 26);
		this.exceptionTypeBadHandleCheckBox.Name = "";
		this.exceptionTypeBadHandleCheckBox.Size = new Size(65, 17);
		this.exceptionTypeBadHandleCheckBox.TabIndex = 5;
		this.exceptionTypeBadHandleCheckBox.Tag = StringTable.Get(698);
		this.exceptionTypeBadHandleCheckBox.Text = StringTable.Get(698);
		this.exceptionTypeBadHandleCheckBox.UseVisualStyleBackColor = true;
		this.exceptionTypeBadHandleCheckBox.CheckedChanged += this.exceptionTypeCheckBox_CheckedChanged;
		// 
		// exceptionTypesGroupBox
		// 
		this.exceptionTypesGroupBox.Controls.Add(this.exceptionTypesPanel);
		this.exceptionTypesGroupBox.Location = new Point(12, 8);
		this.exceptionTypesGroupBox.Name = "";
		this.exceptionTypesGroupBox.Size = new Size(822, 69);
		this.exceptionTypesGroupBox.TabIndex = 2;
		this.exceptionTypesGroupBox.TabStop = false;
		this.exceptionTypesGroupBox.Tag = StringTable.Get(699);
		this.exceptionTypesGroupBox.Text = StringTable.Get(700);
		// 
		// copyButton
		// 
		this.copyButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		this.copyButton.Location = new Point(695, 283);
		this.copyButton.Name = "";
		this.copyButton.Size = new Size(139, 23);
		this.copyButton.TabIndex = 3;
		this.copyButton.Tag = StringTable.Get(701);
		this.copyButton.Text = StringTable.Get(702);
		this.copyButton.UseVisualStyleBackColor = true;
		this.copyButton.Click += delegate
		{
			this.saveFileDialog.FileName = string.Format(System.Globalization.CultureInfo.CurrentCulture,
				StringTable.Get(687), DateTime.Now);

			if (this.saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				try
				{
					File.WriteAllText(this.saveFileDialog.FileName, this.textBox.Text, Encoding.UTF8);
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
		// timerWhichPrintsTheNewestContent
		// 
		this.timerWhichPrintsTheNewestContent.Interval = 1000;
		this.timerWhichPrintsTheNewestContent.Tick += delegate
		{
			if (textRepresentation.GetEntries().LastOrDefault() !=
			    lastRecordAddedToTextRepresentation)
			{
				this.newestContentToCheckedCheckboxes();
			}
		};
		// 
		// exceptionTypeProcess2ACrashCheckBox
		// 
		this.exceptionTypeProcess2ACrashCheckBox.AutoSize = true;
		this.exceptionTypeProcess2ACrashCheckBox.Checked = true;
		this.exceptionTypeProcess2ACrashCheckBox.CheckState = CheckState.Checked;
		this.exceptionTypeProcess2ACrashCheckBox.Location = new Point(467, 3);
		this.exceptionTypeProcess2ACrashCheckBox.Name = "";
		this.exceptionTypeProcess2ACrashCheckBox.Size = new Size(188, 17);
		this.exceptionTypeProcess2ACrashCheckBox.TabIndex = 2;
		this.exceptionTypeProcess2ACrashCheckBox.Tag = StringTable.Get(706);
		this.exceptionTypeProcess2ACrashCheckBox.Text = StringTable.Get(707);
		this.exceptionTypeProcess2ACrashCheckBox.UseVisualStyleBackColor = true;
		this.exceptionTypeProcess2ACrashCheckBox.CheckedChanged += this.exceptionTypeCheckBox_CheckedChanged;
		// 
		// exceptionTypeDpcCheckBox
		// 
		this.exceptionTypeDpcCheckBox.AutoSize = true;
		this.exceptionTypeDpcCheckBox.Checked = true;
		this.exceptionTypeDpcCheckBox.CheckState = CheckState.Checked;
		this.exceptionTypeDpcCheckBox.Location = new Point(467, 26);
		this.exceptionTypeDpcCheckBox.Name = "";
		this.exceptionTypeDpcCheckBox.Size = new Size(188, 17);
		this.exceptionTypeDpcCheckBox.TabIndex = 2;
		this.exceptionTypeDpcCheckBox.Tag = StringTable.Get(708);
		this.exceptionTypeDpcCheckBox.Text = StringTable.Get(709);
		this.exceptionTypeDpcCheckBox.UseVisualStyleBackColor = true;
		this.exceptionTypeDpcCheckBox.CheckedChanged += this.exceptionTypeCheckBox_CheckedChanged;
		// 
		// LogViewerForm
		// 
		this.AutoScaleDimensions = new SizeF(6F, 13F);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.ClientSize = new Size(843, 318);
		this.Controls.Add(this.copyButton);
		this.Controls.Add(this.textBox);
		this.Controls.Add(this.exceptionTypesGroupBox);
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
			timerWhichPrintsTheNewestContent.Enabled = false;
		};
		this.exceptionTypesPanel.ResumeLayout(false);
		this.exceptionTypesPanel.PerformLayout();
		this.copyMenuStrip.ResumeLayout(false);
		this.exceptionTypesGroupBox.ResumeLayout(false);
		this.ResumeLayout(false);
		this.PerformLayout();
	}

	void IFilterDialog.__n502efcb2fd8e25e3b2a30ab0(StringTableLogger logger) { SaveStrings(logger); }
	void IFilterDialog.__n80e22b40b6ed7b2d8127bb1c(Dictionary<string, string> strings) { ApplyStrings(strings); }
}
