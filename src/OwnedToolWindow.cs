/*
 * A script tool window that shows a FileListModel's log messages as its text and lets the user
 * toggle recording, run or check that text, and clear the log. The model's LogChanged event is
 * subscribed in the constructor and removed in Dispose. Texts come from string tables keyed by
 * each item's Tag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

internal sealed class OwnedToolWindow : TextWindow, IFilterDialog
{
	/// <summary>
	/// May be null; the toolbar is then disabled, so the button handlers that use it cannot be
	/// reached.
	/// </summary>
	private readonly FileListModel model;
	/// <summary>
	/// Shown on success; ApplyTexts and ExportTexts both use the "ScriptNoErrors" key for it.
	/// </summary>
	private string noErrorsText = "No errors.";
	private ToolStrip toolStrip;
	private ToolStripButton recordButton;
	private ToolStripButton runButton;
	private ToolStripButton checkButton;
	private ToolStripButton clearButton;
	private Label resultLabel;

	public OwnedToolWindow(FileListModel model)
	{
		this.model = model;
		this.InitializeComponent();
		if (model != null)
		{
			this.recordButton.Checked = model.LoggingEnabled;
			model.LogChanged += this.OnLogChanged;
			// Shows messages already in the log without waiting for the next LogChanged.
			this.OnLogChanged();
		}
		else
		{
			this.toolStrip.Enabled = false;
		}
		if (LanguageManager.Overrides != null)
		{
			this.ApplyTexts(LanguageManager.Overrides);
		}
	}

	private void OnLogChanged()
	{
		// BeginInvoke re-queues this method on the window's thread without blocking the thread
		// that raised the event.
		if (this.InvokeRequired)
		{
			this.BeginInvoke(new Action(this.OnLogChanged));
			return;
		}
		this.Content = string.Join(Environment.NewLine, this.model.LogMessages.ToArray());
	}

	private void RunScript(bool execute)
	{
		StringBuilder output = new StringBuilder();
		Action<string> write = line => output.AppendLine(line);
		bool success = execute ? this.model.RunScript(this.Content, false, write) : this.model.ValidateScript(this.Content, write);
		// AppendLine leaves a trailing newline, which Trim removes before the collected lines are
		// shown.
		this.resultLabel.Text = success ? this.noErrorsText : output.ToString().Trim();
	}

	private IEnumerable<ToolStripItem> GetLocalizableItems()
	{
		// ApplyTexts and ExportTexts share this list, so an item added here is both localized and
		// exported.
		return new ToolStripItem[] { this.recordButton, this.runButton, this.checkButton, this.clearButton };
	}

	public void ApplyTexts(Dictionary<string, string> strings)
	{
		DialogTexts.Apply(strings, new Control[] { this });
		foreach (ToolStripItem item in this.GetLocalizableItems())
		{
			MainWindow.SetValueToComponent(strings, item);
		}
		string text = DialogTexts.Lookup(strings, "ScriptNoErrors");
		if (text != null)
		{
			this.noErrorsText = text;
		}
	}

	public void ExportTexts(StringTableLogger logger)
	{
		logger.AddEntry(this.Tag as string, this.Text);
		foreach (ToolStripItem item in this.GetLocalizableItems())
		{
			logger.AddEntry(item.Tag as string, item.Text);
		}
		logger.AddEntry("ScriptNoErrors", this.noErrorsText);
	}

	protected override void Dispose(bool disposing)
	{
		// Removing the handler drops the model's reference to this window, so log changes no
		// longer reach a disposed control.
		if (disposing && this.model != null)
		{
			this.model.LogChanged -= this.OnLogChanged;
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		this.toolStrip = new ToolStrip();
		this.recordButton = new ToolStripButton();
		this.runButton = new ToolStripButton();
		this.checkButton = new ToolStripButton();
		this.clearButton = new ToolStripButton();
		this.resultLabel = new Label();
		this.toolStrip.SuspendLayout();
		this.SuspendLayout();
		// toolStrip
		this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
		this.toolStrip.Items.AddRange(new ToolStripItem[] { this.recordButton, this.runButton, this.checkButton, this.clearButton });
		this.toolStrip.Name = "toolStrip";
		this.toolStrip.TabIndex = 1;
		// recordButton
		this.recordButton.CheckOnClick = true;
		this.recordButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
		this.recordButton.Name = "recordButton";
		this.recordButton.Tag = "ScriptRecord";
		this.recordButton.Text = "Record";
		this.recordButton.CheckedChanged += (sender, e) => this.model.LoggingEnabled = this.recordButton.Checked;
		// runButton
		this.runButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
		this.runButton.Name = "runButton";
		this.runButton.Tag = "ScriptRun";
		this.runButton.Text = "Run";
		this.runButton.Click += (sender, e) => this.RunScript(true);
		// checkButton
		this.checkButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
		this.checkButton.Name = "checkButton";
		this.checkButton.Tag = "ScriptCheck";
		this.checkButton.Text = "Check";
		this.checkButton.Click += (sender, e) => this.RunScript(false);
		// clearButton
		this.clearButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
		this.clearButton.Name = "clearButton";
		this.clearButton.Tag = "ScriptClear";
		this.clearButton.Text = "Clear";
		this.clearButton.Click += (sender, e) =>
		{
			this.model.ClearLog();
			this.resultLabel.Text = string.Empty;
		};
		// resultLabel
		this.resultLabel.Dock = DockStyle.Bottom;
		this.resultLabel.Name = "resultLabel";
		this.resultLabel.Padding = new Padding(3);
		this.resultLabel.Size = new Size(300, 40);
		this.resultLabel.TabIndex = 2;
		// OwnedToolWindow
		this.ClientSize = new Size(300, 360);
		this.Controls.Add(this.toolStrip);
		this.Controls.Add(this.resultLabel);
		this.Name = "OwnedToolWindow";
		this.ShowInTaskbar = false;
		this.Tag = "ScriptWindow";
		this.Text = "Script";
		this.toolStrip.ResumeLayout(false);
		this.toolStrip.PerformLayout();
		this.ResumeLayout(false);
		this.PerformLayout();
	}
}
