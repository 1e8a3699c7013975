/*
 * Shows a modal message box like the single-check version, but with two check boxes stacked in a
 * table. Each check box has its own text, tooltip and ref state. The static method fills the form,
 * picks Yes/No or OK buttons, loads an icon, shows the dialog, then copies both check states back
 * before disposing the form and the icon bitmap.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

internal sealed class MessageBoxWithTwoChecks : Form
{
    private readonly static Dictionary<MessageBoxIcon, Icon> Icons = new Dictionary<MessageBoxIcon, Icon>()
    {
        { MessageBoxIcon.None, null },
        { MessageBoxIcon.Hand, SystemIcons.Error },
        { MessageBoxIcon.Question, SystemIcons.Question },
        { MessageBoxIcon.Exclamation, SystemIcons.Exclamation },
        { MessageBoxIcon.Asterisk, SystemIcons.Information }
    };
    /// <summary>
    /// Each check box is visible only when StringUtil.HasText accepts its text. Both states are
    /// still written back after the dialog closes, even for a hidden box.
    /// </summary>
    public static DialogResult ShowMessageBoxWithChecks(string message, string caption, string firstCheckText, ref bool firstChecked, string firstToolTip, string secondCheckText, ref bool secondChecked, string secondToolTip = null, MessageBoxButtons buttons = MessageBoxButtons.YesNo, MessageBoxIcon icon = MessageBoxIcon.Question)
    {
        var form = new MessageBoxWithTwoChecks();
        form.Text = caption;
        form.messageLabel.Text = message;
        form.firstCheckBox.Visible = StringUtil.HasText(firstCheckText);
        form.firstCheckBox.Text = firstCheckText;
        form.firstCheckBox.Checked = firstChecked;
        form.secondCheckBox.Visible = StringUtil.HasText(secondCheckText);
        form.secondCheckBox.Text = secondCheckText;
        form.secondCheckBox.Checked = secondChecked;
        if (StringUtil.HasText(firstToolTip))
        {
            form.toolTip.SetToolTip(form.firstCheckBox, firstToolTip);
        }
        if (StringUtil.HasText(secondToolTip))
        {
            form.toolTip.SetToolTip(form.secondCheckBox, secondToolTip);
        }
        if (buttons == MessageBoxButtons.YesNo || buttons == MessageBoxButtons.YesNoCancel)
        {
            form.yesButton.Visible = true;
            form.noButton.Visible = true;
            form.yesButton.Text = Messages.Yes;
            form.noButton.Text = Messages.No;
            form.okButton.Visible = false;
            form.AcceptButton = form.yesButton;
        }
        else if (buttons == MessageBoxButtons.OK || buttons == MessageBoxButtons.OKCancel)
        {
            form.yesButton.Visible = false;
            form.noButton.Visible = false;
            form.okButton.Visible = true;
            form.okButton.Text = Messages.Ok;
            form.AcceptButton = form.okButton;
        }
        // Error, Stop, Warning and Information share values with the listed keys, so every
        // MessageBoxIcon name is found. A ToBitmap failure is logged and the box shows without an
        // icon.
        if (Icons[icon] != null)
        {
            try
            {
                form.iconBox.Image = Icons[icon].ToBitmap();
            }
            catch (Exception e)
            {
                ErrorReporter.Log(e, StringTable.Get(608));
            }
        }
        // The box appears in the taskbar only when shown from a background thread.
        form.ShowInTaskbar = Thread.CurrentThread.IsBackground;
        var result = form.ShowDialog();
        firstChecked = form.firstCheckBox.Checked;
        secondChecked = form.secondCheckBox.Checked;
        // ToBitmap returns a new bitmap that the components container does not hold, so it is
        // freed here before the form.
        form.iconBox.Image?.Dispose();
        form.Dispose();
        return result;
    }
    private System.ComponentModel.IContainer components;
    private PictureBox iconBox;
    private Label messageLabel;
    private CheckBox firstCheckBox;
    private Button noButton, yesButton, okButton;
    private Panel buttonPanel;
    private ToolTip toolTip;
    private CheckBox secondCheckBox;
    private TableLayoutPanel checkBoxTable;

    private MessageBoxWithTwoChecks()
    {
        InitializeComponent();
        iconBox.Image = null;
        MainWindow.PrepareDialog(this);
        // On Windows versions before Vista, the white window background falls back to the control
        // colour.
        if (Environment.OSVersion.Version.Major < 6)
        {
            BackColor = SystemColors.Control;
        }
        // Limits height to the working area minus 20 pixels, so the TextChanged growth cannot
        // exceed the screen.
        var workingArea = Screen.GetWorkingArea(this);
        MaximumSize = new Size(MaximumSize.Width, workingArea.Height - 20);
    }
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    /// <summary>
    /// The table splits its 61 pixels into two 50 percent rows, about 30 each, and is anchored top,
    /// bottom and left so it stretches when the form grows. When the message wraps past two lines,
    /// the label handler adds (label bottom + 5) minus the panel top to the form height. For
    /// example, a bottom of 120 against a top of 145 adds nothing, while a bottom of 160 adds 20.
    /// </summary>
    private void InitializeComponent()
    {
        components = new Container();
        iconBox = new PictureBox();
        messageLabel = new Label();
        firstCheckBox = new CheckBox();
        noButton = new Button();
        yesButton = new Button();
        buttonPanel = new Panel();
        checkBoxTable = new TableLayoutPanel();
        secondCheckBox = new CheckBox();
        okButton = new Button();
        toolTip = new ToolTip(components);
        ((ISupportInitialize)iconBox).BeginInit();
        buttonPanel.SuspendLayout();
        checkBoxTable.SuspendLayout();
        SuspendLayout();
        iconBox.Location = new Point(12, 12);
        iconBox.Name = "";
        iconBox.Size = new Size(41, 38);
        iconBox.TabIndex = 0;
        iconBox.TabStop = false;
        messageLabel.Location = new Point(59, 23);
        messageLabel.Name = "";
        messageLabel.Size = new Size(420, 52);
        messageLabel.TabIndex = 1;
        messageLabel.Text = StringTable.Get(609);
        messageLabel.TextChanged += (object sender, EventArgs args) =>
        {
            var lineSize = TextRenderer.MeasureText(StringTable.Get(607), messageLabel.Font);
            var textSize = TextRenderer.MeasureText(messageLabel.Text, messageLabel.Font, messageLabel.Size, TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak);
            if ((lineSize.Height * 2) - 1 < textSize.Height)
            {
                messageLabel.Location = new Point(messageLabel.Location.X, iconBox.Location.Y);
                messageLabel.Height = textSize.Height + 10;
                if (messageLabel.Bottom + 5 > buttonPanel.Location.Y)
                {
                    var growth = (messageLabel.Bottom + 5) - buttonPanel.Location.Y;
                    Height += growth;
                }
                if (messageLabel.Bottom + 5 > buttonPanel.Location.Y)
                {
                    var overflow = (messageLabel.Bottom + 5) - buttonPanel.Location.Y;
                    messageLabel.Height -= overflow;
                }
            }
        };
        firstCheckBox.Dock = DockStyle.Fill;
        firstCheckBox.FlatStyle = FlatStyle.System;
        firstCheckBox.Location = new Point(3, 3);
        firstCheckBox.Name = "";
        firstCheckBox.Size = new Size(461, 24);
        firstCheckBox.TabIndex = 2;
        firstCheckBox.UseVisualStyleBackColor = true;
        noButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        noButton.DialogResult = DialogResult.No;
        noButton.Location = new Point(389, 6);
        noButton.Name = "";
        noButton.Size = new Size(86, 23);
        noButton.TabIndex = 3;
        noButton.Tag = StringTable.Get(247);
        noButton.Text = StringTable.Get(247);
        noButton.UseVisualStyleBackColor = true;
        yesButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        yesButton.DialogResult = DialogResult.Yes;
        yesButton.Location = new Point(297, 6);
        yesButton.Name = "";
        yesButton.Size = new Size(86, 23);
        yesButton.TabIndex = 4;
        yesButton.Tag = StringTable.Get(246);
        yesButton.Text = StringTable.Get(246);
        yesButton.UseVisualStyleBackColor = true;
        buttonPanel.BackColor = SystemColors.Control;
        buttonPanel.Controls.Add(yesButton);
        buttonPanel.Controls.Add(noButton);
        buttonPanel.Controls.Add(okButton);
        buttonPanel.Dock = DockStyle.Bottom;
        buttonPanel.Location = new Point(0, 145);
        buttonPanel.Name = "";
        buttonPanel.Size = new Size(487, 35);
        buttonPanel.TabIndex = 5;
        checkBoxTable.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
        checkBoxTable.ColumnCount = 1;
        checkBoxTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        checkBoxTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20f));
        checkBoxTable.Controls.Add(firstCheckBox, 0, 0);
        checkBoxTable.Controls.Add(secondCheckBox, 0, 1);
        checkBoxTable.Location = new Point(12, 78);
        checkBoxTable.Name = "";
        checkBoxTable.RowCount = 2;
        checkBoxTable.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
        checkBoxTable.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
        checkBoxTable.Size = new Size(467, 61);
        checkBoxTable.TabIndex = 6;
        secondCheckBox.Dock = DockStyle.Fill;
        secondCheckBox.FlatStyle = FlatStyle.System;
        secondCheckBox.Location = new Point(3, 33);
        secondCheckBox.Name = "";
        secondCheckBox.Size = new Size(461, 25);
        secondCheckBox.TabIndex = 2;
        secondCheckBox.UseVisualStyleBackColor = true;
        okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        okButton.DialogResult = DialogResult.OK;
        okButton.Location = new Point(389, 6);
        okButton.Name = "";
        okButton.Size = new Size(86, 23);
        okButton.TabIndex = 3;
        okButton.Text = StringTable.Get(553);
        okButton.UseVisualStyleBackColor = true;
        AcceptButton = yesButton;
        AutoScaleDimensions = new SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = SystemColors.Window;
        CancelButton = noButton;
        ClientSize = new Size(487, 180);
        Controls.Add(checkBoxTable);
        Controls.Add(messageLabel);
        Controls.Add(iconBox);
        Controls.Add(buttonPanel);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MaximumSize = new Size(503, 506);
        MinimizeBox = false;
        MinimumSize = new Size(143, 141);
        Name = StringTable.Get(611);
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        ((ISupportInitialize)iconBox).EndInit();
        buttonPanel.ResumeLayout(false);
        checkBoxTable.ResumeLayout(false);
        ResumeLayout(false);
    }
}
