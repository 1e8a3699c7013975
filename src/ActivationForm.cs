/*
 * Checks pasted license text and, on activation, writes the accepted bytes to a new file in the
 * data folder and then restarts the application. Each edit clears the held bytes and rejects text
 * under 300 characters. It then looks for a base64 block of at least 200 bytes whose last four
 * bytes read as 5 and whose four bytes before those hold a checksum of everything ahead of them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

internal sealed class ActivationForm : Form, IFilterDialog
{
    /// <summary>
    /// Null after every edit until a block passes; while it is null, the activate click does
    /// nothing.
    /// </summary>
    private byte[] licenseData;
    public ActivationForm()
    {
        InitializeComponent();
        MainWindow.PrepareDialog(this);
        if (LanguageManager.Overrides != null)
        {
            LoadValues(LanguageManager.Overrides);
        }
    }
    private static int ComputeChecksum(byte[] data, int offset, int count) => AboutForm.ComputeChecksum(data, offset, count);
    public void LoadValues(System.Collections.Generic.Dictionary<string, string> values)
    {
        foreach (var control in GetTranslatableControls())
        {
            var value = LanguageManager.LookupString(values, control.Tag as string, null, null);
            if (FieldValueHelper.HasValue(value))
            {
                control.Text = FluentString.ToPlainString(value);
            }
        }
    }
    public void SaveValues(StringTableLogger logger)
    {
        foreach (var control in GetTranslatableControls())
        {
            logger.AddEntry(control.Tag as string, control.Text);
        }
    }
    private System.Collections.Generic.IEnumerable<Control> GetTranslatableControls() => new Control[] { this, activateButton };
    private System.ComponentModel.IContainer components;
    private TextBox licenseTextBox;
    private Button activateButton;
    private Label messageLabel;
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    /// <summary>
    /// The click handler skips writing when a data-folder file of equal length already holds
    /// identical bytes.
    /// </summary>
    private void InitializeComponent()
    {
        licenseTextBox = new TextBox();
        activateButton = new Button();
        messageLabel = new Label();
        SuspendLayout();
        licenseTextBox.Location = new Point(1, 1);
        licenseTextBox.Multiline = true;
        licenseTextBox.Name = "";
        licenseTextBox.Size = new Size(282, 151);
        licenseTextBox.TabIndex = 0;
        licenseTextBox.TextChanged += (object sender, EventArgs args) =>
        {
            licenseData = null;
            activateButton.Enabled = false;
            messageLabel.Text = licenseTextBox.Text.Trim().Length == 0 ? string.Empty : Messages.InvalidLicenseFile;
            try
            {
                var text = licenseTextBox.Text;
                if (text.Length < 300)
                {
                    return;
                }
                var matches = System.Text.RegularExpressions.Regex.Matches(text, StringTable.Get(612));
                foreach (var match in matches)
                {
                    var data = Convert.FromBase64String(((System.Text.RegularExpressions.Match)match).Groups[StringTable.Get(613)].Value);
                    if (data.Length >= 200)
                    {
                        if (BitConverter.ToInt32(data, data.Length - 4) != 5)
                        {
                            return;
                        }
                        var computed = ComputeChecksum(data, 0, data.Length - 8);
                        var stored = BitConverter.ToInt32(data, data.Length - 8);
                        activateButton.Enabled = stored == computed;
                        if (activateButton.Enabled)
                        {
                            licenseData = data;
                            messageLabel.Text = string.Empty;
                            return;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorReporter.Log(ex, StringTable.Get(614));
            }
        };
        activateButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        activateButton.DialogResult = DialogResult.OK;
        activateButton.Enabled = false;
        activateButton.Location = new Point(208, 158);
        activateButton.Name = "";
        activateButton.Size = new Size(75, 23);
        activateButton.TabIndex = 1;
        activateButton.Tag = StringTable.Get(581);
        activateButton.Text = StringTable.Get(581);
        activateButton.UseVisualStyleBackColor = true;
        activateButton.Click += (object sender, EventArgs args) =>
        {
            if (licenseData == null)
            {
                return;
            }
            var files = FileSearch.GetFiles(PathHelper.Resolve(SearchSettings.DataFolder), StringTable.Get(533));
            foreach (var file in files)
            {
                try
                {
                    var info = new System.IO.FileInfo(file);
                    if (info.Length == licenseData.Length)
                    {
                        var content = System.IO.File.ReadAllBytes(file);
                        if (ByteComparer.Compare(licenseData, content, licenseData.Length) == 0)
                        {
                            return;
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorReporter.Log(ex, StringTable.Get(615));
                }
            }
            try
            {
                var fileName = "$" + Guid.NewGuid().ToString() + StringTable.Get(616);
                System.IO.File.WriteAllBytes(System.IO.Path.Combine(PathHelper.Resolve(SearchSettings.DataFolder), fileName), licenseData);
                Application.Exit();
                System.Diagnostics.Process.Start(Application.ExecutablePath);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Messages.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        };
        messageLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        messageLabel.ForeColor = Color.Red;
        messageLabel.Location = new Point(1, 158);
        messageLabel.Name = "";
        messageLabel.Size = new Size(201, 23);
        messageLabel.TextAlign = ContentAlignment.MiddleLeft;
        AutoScaleDimensions = new SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(284, 186);
        Controls.Add(activateButton);
        Controls.Add(messageLabel);
        Controls.Add(licenseTextBox);
        FormBorderStyle = FormBorderStyle.FixedToolWindow;
        Name = StringTable.Get(617);
        StartPosition = FormStartPosition.CenterParent;
        Tag = StringTable.Get(618);
        Text = StringTable.Get(619);
        ResumeLayout(false);
        PerformLayout();
    }

    void IFilterDialog.ExportTexts(StringTableLogger logger) { SaveValues(logger); }
    void IFilterDialog.ApplyTexts(System.Collections.Generic.Dictionary<string, string> strings) { LoadValues(strings); }
}
