/*
 * Dialog for editing keyboard shortcuts. Each list row is a command, and shortcuts holds an edited
 * copy of their keys at the same index. Pressing keys in the box, or clicking Remove, sets the
 * selected row's key through SetShortcut, which then refreshes the list. Only OK writes the copy
 * back into the KeyBinding objects, so Cancel leaves them unchanged.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

internal sealed class KeyBindingsDialog : Form, IFilterDialog
{
	private static readonly TypeConverter keysConverter = TypeDescriptor.GetConverter(typeof(Keys));
	private readonly List<KeyBinding> bindings;
	private readonly Keys[] shortcuts;
	private IContainer components;
	private ListView commandListView;
	private ColumnHeader commandColumnHeader;
	private ColumnHeader shortcutColumnHeader;
	private Label hintLabel;
	private TextBox shortcutTextBox;
	private Button removeButton;
	private Button okButton;
	private Button cancelButton;

	public KeyBindingsDialog(IEnumerable<KeyBinding> bindings)
	{
		// The list is new, but the KeyBinding objects are the caller's, so OK changes them in
		// place.
		this.bindings = bindings == null ? new List<KeyBinding>() : bindings.ToList();
		this.shortcuts = this.bindings.Select(b => b.Shortcut).ToArray();
		this.InitializeComponent();
		MainWindow.PrepareDialog(this);
		foreach (KeyBinding binding in this.bindings)
		{
			this.commandListView.Items.Add(new ListViewItem(new string[] { binding.Command, string.Empty }));
		}
		this.RefreshShortcuts();
		if (LanguageManager.Overrides != null)
		{
			this.ApplyTexts(LanguageManager.Overrides);
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public IEnumerable<KeyBinding> Bindings
	{
		// Commands left without a key are dropped from the result.
		get { return this.bindings.Where(b => b.Shortcut != Keys.None).ToList(); }
	}

	private int SelectedIndex
	{
		get { return this.commandListView.SelectedIndices.Count > 0 ? this.commandListView.SelectedIndices[0] : -1; }
	}

	private static string KeyText(Keys keys)
	{
		return keys == Keys.None ? string.Empty : keysConverter.ConvertToString(keys);
	}

	private void RefreshShortcuts()
	{
		for (int i = 0; i < this.shortcuts.Length; i++)
		{
			this.commandListView.Items[i].SubItems[1].Text = KeyText(this.shortcuts[i]);
		}
		int index = this.SelectedIndex;
		this.shortcutTextBox.Enabled = this.removeButton.Enabled = index >= 0;
		this.shortcutTextBox.Text = index >= 0 ? KeyText(this.shortcuts[index]) : string.Empty;
	}

	private void SetShortcut(Keys keys)
	{
		int index = this.SelectedIndex;
		if (index < 0)
		{
			return;
		}
		if (keys != Keys.None)
		{
			// A key combination belongs to at most one command, so taking it clears it from every
			// other row. For example, pressing Ctrl+D on row 2 while row 0 has it leaves row 0
			// empty.
			for (int i = 0; i < this.shortcuts.Length; i++)
			{
				if (this.shortcuts[i] == keys)
				{
					this.shortcuts[i] = Keys.None;
				}
			}
		}
		this.shortcuts[index] = keys;
		this.RefreshShortcuts();
	}

	private IEnumerable<Control> GetLocalizableControls()
	{
		return new Control[] { this, this.hintLabel, this.removeButton, this.okButton, this.cancelButton };
	}

	public void ApplyTexts(Dictionary<string, string> strings)
	{
		DialogTexts.Apply(strings, this.GetLocalizableControls(), this.commandListView);
	}

	public void ExportTexts(StringTableLogger logger)
	{
		DialogTexts.Export(logger, this.GetLocalizableControls(), this.commandListView);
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
	/// The shortcut box ignores a press of a lone modifier or Tab, and otherwise records e.KeyData,
	/// which carries the modifiers too.
	/// </summary>
	private void InitializeComponent()
	{
		this.commandListView = new ListView();
		this.commandColumnHeader = new ColumnHeader();
		this.shortcutColumnHeader = new ColumnHeader();
		this.hintLabel = new Label();
		this.shortcutTextBox = new TextBox();
		this.removeButton = new Button();
		this.okButton = new Button();
		this.cancelButton = new Button();
		this.SuspendLayout();
		// commandListView
		this.commandListView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		this.commandListView.Columns.AddRange(new ColumnHeader[] { this.commandColumnHeader, this.shortcutColumnHeader });
		this.commandListView.FullRowSelect = true;
		this.commandListView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
		this.commandListView.HideSelection = false;
		this.commandListView.Location = new Point(12, 12);
		this.commandListView.MultiSelect = false;
		this.commandListView.Name = "commandListView";
		this.commandListView.Size = new Size(400, 260);
		this.commandListView.TabIndex = 0;
		this.commandListView.UseCompatibleStateImageBehavior = false;
		this.commandListView.View = View.Details;
		this.commandListView.SelectedIndexChanged += (sender, e) => this.RefreshShortcuts();
		// commandColumnHeader
		this.commandColumnHeader.Tag = "KeyBindingCommand";
		this.commandColumnHeader.Text = "Command";
		this.commandColumnHeader.Width = 250;
		// shortcutColumnHeader
		this.shortcutColumnHeader.Tag = "KeyBindingShortcut";
		this.shortcutColumnHeader.Text = "Shortcut";
		this.shortcutColumnHeader.Width = 130;
		// hintLabel
		this.hintLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
		this.hintLabel.AutoSize = true;
		this.hintLabel.Location = new Point(12, 282);
		this.hintLabel.Name = "hintLabel";
		this.hintLabel.Size = new Size(300, 13);
		this.hintLabel.TabIndex = 1;
		this.hintLabel.Tag = "KeyBindingHint";
		this.hintLabel.Text = "Select a command, click in the box below and press the new keys:";
		// shortcutTextBox
		this.shortcutTextBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		this.shortcutTextBox.Location = new Point(12, 300);
		this.shortcutTextBox.Name = "shortcutTextBox";
		this.shortcutTextBox.ReadOnly = true;
		this.shortcutTextBox.ShortcutsEnabled = false;
		this.shortcutTextBox.Size = new Size(308, 20);
		this.shortcutTextBox.TabIndex = 2;
		this.shortcutTextBox.KeyDown += (sender, e) =>
		{
			e.Handled = true;
			e.SuppressKeyPress = true;
			Keys key = e.KeyCode;
			if (key == Keys.ControlKey || key == Keys.ShiftKey || key == Keys.Menu || key == Keys.LWin || key == Keys.RWin || key == Keys.Tab)
			{
				return;
			}
			this.SetShortcut(e.KeyData);
		};
		// removeButton
		this.removeButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		this.removeButton.Location = new Point(326, 298);
		this.removeButton.Name = "removeButton";
		this.removeButton.Size = new Size(86, 23);
		this.removeButton.TabIndex = 3;
		this.removeButton.Tag = "KeyBindingRemove";
		this.removeButton.Text = "Remove";
		this.removeButton.UseVisualStyleBackColor = true;
		this.removeButton.Click += (sender, e) => this.SetShortcut(Keys.None);
		// okButton
		this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		this.okButton.DialogResult = DialogResult.OK;
		this.okButton.Location = new Point(234, 336);
		this.okButton.Name = "okButton";
		this.okButton.Size = new Size(86, 23);
		this.okButton.TabIndex = 4;
		this.okButton.Tag = StringTable.Get(581);
		this.okButton.Text = StringTable.Get(581);
		this.okButton.UseVisualStyleBackColor = true;
		this.okButton.Click += (sender, e) =>
		{
			for (int i = 0; i < this.shortcuts.Length; i++)
			{
				this.bindings[i].Shortcut = this.shortcuts[i];
			}
		};
		// cancelButton
		this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		this.cancelButton.DialogResult = DialogResult.Cancel;
		this.cancelButton.Location = new Point(326, 336);
		this.cancelButton.Name = "cancelButton";
		this.cancelButton.Size = new Size(86, 23);
		this.cancelButton.TabIndex = 5;
		this.cancelButton.Tag = StringTable.Get(580);
		this.cancelButton.Text = StringTable.Get(580);
		this.cancelButton.UseVisualStyleBackColor = true;
		// KeyBindingsDialog
		this.AutoScaleDimensions = new SizeF(6F, 13F);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.ClientSize = new Size(424, 371);
		this.Controls.Add(this.commandListView);
		this.Controls.Add(this.hintLabel);
		this.Controls.Add(this.shortcutTextBox);
		this.Controls.Add(this.removeButton);
		this.Controls.Add(this.okButton);
		this.Controls.Add(this.cancelButton);
		this.MinimizeBox = false;
		this.MinimumSize = new Size(360, 300);
		this.Name = "KeyBindingsDialog";
		this.ShowIcon = false;
		this.ShowInTaskbar = false;
		this.StartPosition = FormStartPosition.CenterParent;
		this.Tag = "KeyBindingsDialog";
		this.Text = "Keyboard Shortcuts";
		this.ResumeLayout(false);
		this.PerformLayout();
	}
}
