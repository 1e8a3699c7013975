/*
 * A tool window that shows text with the caret placed at the end. A user close only hides it and
 * clears PositionSaved. Moving it while it is visible sets PositionSaved.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

public class TextWindow : Form
{
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public bool PositionSaved
	{
		get { return _positionSaved; }
		private set { _positionSaved = value; }
	}

	private bool _positionSaved;
	private IContainer components;
	private TextBox textBox;

	public TextWindow()
	{
		InitializeComponent();
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public string Content
	{
		get { return textBox.Text; }
		// Places the caret after the new text with nothing selected.
		set
		{
			textBox.Text = value;
			textBox.SelectionStart = value.Length;
			textBox.SelectionLength = 0;
		}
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
		this.textBox = new TextBox();
		this.SuspendLayout();
		// 
		// textBox
		// 
		this.textBox.BackColor = SystemColors.Control;
		this.textBox.Dock = DockStyle.Fill;
		this.textBox.Location = new System.Drawing.Point(0, 0);
		this.textBox.Multiline = true;
		this.textBox.Name = "";
		this.textBox.ScrollBars = ScrollBars.Both;
		this.textBox.Size = new System.Drawing.Size(203, 187);
		this.textBox.TabIndex = 0;
		this.textBox.TabStop = false;
		this.textBox.WordWrap = false;
		// 
		// TextWindow
		// 
		this.AutoScaleDimensions = new SizeF(6F, 13F);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.ClientSize = new System.Drawing.Size(203, 187);
		this.Controls.Add(this.textBox);
		this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
		this.Name = StringTable.Get(684);
		this.StartPosition = FormStartPosition.Manual;
		this.Text = StringTable.Get(684);
		this.FormClosing += delegate(object sender, FormClosingEventArgs e)
		{
			if (e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;
				PositionSaved = false;
			}

			Visible = false;
		};

		this.Move += delegate
		{
			if (this.Visible)
			{
				this.PositionSaved = true;
			}
		};
		this.ResumeLayout(false);
		this.PerformLayout();
	}
}
