using System.ComponentModel;
using System.Windows.Forms;

internal sealed partial class TextViewerDialog : Form {
  private readonly IContainer components;
  private TextBox contentTextBox;
  private Button cancelButton;
  private Button okButton;

  private void InitializeComponent() {
    ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof (TextViewerDialog));
    this.contentTextBox = new TextBox();
    this.cancelButton = new Button();
    this.okButton = new Button();
    this.SuspendLayout();
    this.contentTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
    this.contentTextBox.Location = new System.Drawing.Point(12, 12);
    this.contentTextBox.Multiline = true;
    this.contentTextBox.Name = "contentTextBox";
    this.contentTextBox.ReadOnly = true;
    this.contentTextBox.ScrollBars = ScrollBars.Both;
    this.contentTextBox.Size = new System.Drawing.Size(567, 101);
    this.contentTextBox.TabIndex = 0;
    this.contentTextBox.TabStop = false;
    this.contentTextBox.Text = componentResourceManager.GetString(StringTable.Get(603));
    this.cancelButton.DialogResult = DialogResult.Cancel;
    this.cancelButton.Location = new System.Drawing.Point(542, 119);
    this.cancelButton.Name = "cancelButton";
    this.cancelButton.Size = new System.Drawing.Size(37, 23);
    this.cancelButton.TabIndex = 1;
    this.cancelButton.Text = StringTable.Get(580);
    this.cancelButton.UseVisualStyleBackColor = true;
    this.okButton.DialogResult = DialogResult.OK;
    this.okButton.Location = new System.Drawing.Point(506, 119);
    this.okButton.Name = "okButton";
    this.okButton.Size = new System.Drawing.Size(30, 23);
    this.okButton.TabIndex = 2;
    this.okButton.Text = StringTable.Get(604);
    this.okButton.UseVisualStyleBackColor = true;
    this.AcceptButton = this.okButton;
    this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
    this.AutoScaleMode = AutoScaleMode.Font;
    this.CancelButton = this.cancelButton;
    this.ClientSize = new System.Drawing.Size(591, 154);
    this.Controls.Add(this.contentTextBox);
    this.Controls.Add(this.okButton);
    this.Controls.Add(this.cancelButton);
    this.FormBorderStyle = FormBorderStyle.FixedDialog;
    this.Name = StringTable.Get(605);
    this.ShowInTaskbar = false;
    this.StartPosition = FormStartPosition.CenterParent;
    this.Text = StringTable.Get(606);
    this.ResumeLayout(false);
    this.PerformLayout();
  }
}
