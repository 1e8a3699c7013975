/*
 * Shows a modal message box with an optional check box and passes the box's final state back
 * through a ref argument. ShowMessageBox builds the private form and sets its text, buttons and
 * icon. It then shows the form and reads the check state before disposing both the form and its
 * icon bitmap.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

internal sealed class MessageBoxWithCheck : Form
{
    /// <summary>
    /// None maps to null, so no icon image is set for it.
    /// </summary>
    private readonly static Dictionary<MessageBoxIcon, Icon> Icons = new Dictionary<MessageBoxIcon, Icon>()
    {
        { MessageBoxIcon.None, null },
        { MessageBoxIcon.Hand, SystemIcons.Error },
        { MessageBoxIcon.Question, SystemIcons.Question },
        { MessageBoxIcon.Exclamation, SystemIcons.Exclamation },
        { MessageBoxIcon.Asterisk, SystemIcons.Information }
    };
    public static DialogResult ShowMessageBox(string message, string caption, string checkText, ref bool isChecked, string toolTipText = null, MessageBoxButtons buttons = MessageBoxButtons.YesNo, MessageBoxIcon icon = MessageBoxIcon.Question)
    {
        var form = new MessageBoxWithCheck();
        form.Text = caption;
        form.messageLabel.Text = message;
        form.optionCheckBox.Visible = StringUtil.HasText(checkText);
        form.optionCheckBox.Text = checkText;
        form.optionCheckBox.Checked = isChecked;
        if (StringUtil.HasText(toolTipText))
        {
            form.toolTip.SetToolTip(form.optionCheckBox, toolTipText);
        }
        // Other button values keep the layout set in InitializeComponent.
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
        // Read after ShowDialog returns, so it holds the last state whichever button closed the
        // box.
        isChecked = form.optionCheckBox.Checked;
        form.iconBox.Image?.Dispose();
        form.Dispose();
        return result;
    }
    private System.ComponentModel.IContainer components;
    private PictureBox iconBox;
    private Label messageLabel;
    private CheckBox optionCheckBox;
    private Button noButton, yesButton, okButton;
    private Panel buttonPanel;
    private ToolTip toolTip;

    private MessageBoxWithCheck()
    {
        InitializeComponent();
        iconBox.Image = null;
        MainWindow.PrepareDialog(this);
        if (Environment.OSVersion.Version.Major < 6)
        {
            BackColor = SystemColors.Control;
        }
        // Caps the height at the working area minus 20, which bounds the growth done by the
        // label's TextChanged handler.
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
    /// The label handler acts only when the wrapped text is taller than two single lines. It moves
    /// the label to the icon's top, sizes it to the text plus 10, grows the form until the label
    /// ends 5 above the button panel, then trims the label if MaximumSize blocked that growth. For
    /// example, a label bottom of 120 against a panel top of 99 adds 26 to the form's height.
    /// </summary>
    private void InitializeComponent()
    {
        components = new Container();
        iconBox = new PictureBox();
        messageLabel = new Label();
        optionCheckBox = new CheckBox();
        noButton = new Button();
        yesButton = new Button();
        buttonPanel = new Panel();
        okButton = new Button();
        toolTip = new ToolTip(components);
        ((ISupportInitialize)iconBox).BeginInit();
        buttonPanel.SuspendLayout();
        SuspendLayout();
        iconBox.Location = new Point(16, 15);
        iconBox.Margin = new Padding(4);
        iconBox.Name = "";
        iconBox.Size = new Size(43, 39);
        iconBox.TabIndex = 0;
        iconBox.TabStop = false;
        messageLabel.Location = new Point(67, 27);
        messageLabel.Margin = new Padding(4, 0, 4, 0);
        messageLabel.Name = "";
        messageLabel.Size = new Size(572, 52);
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
        optionCheckBox.FlatStyle = FlatStyle.System;
        optionCheckBox.Location = new Point(16, 4);
        optionCheckBox.Margin = new Padding(4);
        optionCheckBox.Name = "";
        optionCheckBox.Size = new Size(381, 53);
        optionCheckBox.TabIndex = 2;
        optionCheckBox.UseVisualStyleBackColor = true;
        noButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        noButton.DialogResult = DialogResult.No;
        noButton.Location = new Point(528, 16);
        noButton.Margin = new Padding(4);
        noButton.Name = "";
        noButton.Size = new Size(115, 28);
        noButton.TabIndex = 3;
        noButton.Tag = StringTable.Get(247);
        noButton.Text = StringTable.Get(247);
        noButton.UseVisualStyleBackColor = true;
        yesButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        yesButton.DialogResult = DialogResult.Yes;
        yesButton.Location = new Point(405, 16);
        yesButton.Margin = new Padding(4);
        yesButton.Name = "";
        yesButton.Size = new Size(115, 28);
        yesButton.TabIndex = 4;
        yesButton.Tag = StringTable.Get(246);
        yesButton.Text = StringTable.Get(246);
        yesButton.UseVisualStyleBackColor = true;
        buttonPanel.BackColor = SystemColors.Control;
        buttonPanel.Controls.Add(yesButton);
        buttonPanel.Controls.Add(noButton);
        buttonPanel.Controls.Add(optionCheckBox);
        buttonPanel.Controls.Add(okButton);
        buttonPanel.Dock = DockStyle.Bottom;
        buttonPanel.Location = new Point(0, 99);
        buttonPanel.Margin = new Padding(4);
        buttonPanel.Name = "";
        buttonPanel.Size = new Size(659, 60);
        buttonPanel.TabIndex = 5;
        okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        okButton.DialogResult = DialogResult.OK;
        okButton.Location = new Point(528, 16);
        okButton.Margin = new Padding(4);
        okButton.Name = "";
        okButton.Size = new Size(115, 28);
        okButton.TabIndex = 3;
        okButton.Text = StringTable.Get(553);
        okButton.UseVisualStyleBackColor = true;
        AcceptButton = yesButton;
        AutoScaleDimensions = new SizeF(8f, 16f);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = SystemColors.Window;
        CancelButton = noButton;
        ClientSize = new Size(659, 159);
        Controls.Add(messageLabel);
        Controls.Add(iconBox);
        Controls.Add(buttonPanel);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        Margin = new Padding(4);
        MaximizeBox = false;
        MaximumSize = new Size(665, 614);
        MinimizeBox = false;
        MinimumSize = new Size(185, 165);
        Name = StringTable.Get(610);
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        ((ISupportInitialize)iconBox).EndInit();
        buttonPanel.ResumeLayout(false);
        ResumeLayout(false);
    }
}
