/*
 * Borderless, semi-transparent popup that shows a single web page. ShowOrActivate creates one
 * shared instance on first use and reuses it until closing clears the static field.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

internal sealed class HelpPopupForm : Form
{
    private static HelpPopupForm instance;
    private string expectedUrl = string.Empty;
    private WebBrowser browser;
    private IContainer components;
    private Button closeButton;
    public HelpPopupForm()
    {
        this.InitializeComponent();
    }

    public static void ShowOrActivate(Form owner)
    {
        if (instance == null)
        {
            var frm = new HelpPopupForm();
            frm.Owner = owner;
            instance = frm;
        }
        instance.Show();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
            this.components.Dispose();
        base.Dispose(disposing);
    }
    /// <summary>
    /// Navigated goes back whenever the current URL differs from the one requested in Shown.
    /// </summary>
    private void InitializeComponent()
    {
        this.browser = new WebBrowser();
        this.closeButton = new Button();
        this.SuspendLayout();
        // browser
        this.browser.AllowWebBrowserDrop = false;
        this.browser.Dock = DockStyle.Fill;
        this.browser.Location = new Point(0, 0);
        this.browser.Margin = new Padding(0);
        this.browser.MinimumSize = new Size(20, 20);
        this.browser.Name = StringTable.Get(396);
        this.browser.ScriptErrorsSuppressed = true;
        this.browser.ScrollBarsEnabled = false;
        this.browser.Size = new Size(740, 100);
        this.browser.TabIndex = 0;
        this.browser.WebBrowserShortcutsEnabled = false;
        this.browser.DocumentCompleted += (sender, e) =>
        {
        };
        this.browser.Navigated += (sender, e) =>
        {
            // URLが不正の場合はなかったことにする
            if (StringUtil.UriToString(this.browser.Url) != this.expectedUrl) { this.browser.GoBack(); }
        };
        this.browser.Move += (sender, e) =>
        {
        };
        // closeButton
        this.closeButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        this.closeButton.FlatStyle = FlatStyle.Flat;
        this.closeButton.Font = new Font(StringTable.Get(544), 8.25F, FontStyle.Bold, GraphicsUnit.Point, 204);
        this.closeButton.Location = new Point(720, 0);
        this.closeButton.Name = StringTable.Get(398);
        this.closeButton.Size = new Size(20, 20);
        this.closeButton.TabIndex = 1;
        this.closeButton.Text = "X";
        this.closeButton.TextAlign = ContentAlignment.TopCenter;
        this.closeButton.UseVisualStyleBackColor = true;
        this.closeButton.Click += (sender, e) =>
        {
            this.Close();
        };
        // HelpPopupForm
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.ClientSize = new Size(740, 100);
        this.Controls.Add(this.closeButton);
        this.Controls.Add(this.browser);
        this.FormBorderStyle = FormBorderStyle.None;
        this.Name = StringTable.Get(587);
        this.Opacity = 0.8D;
        this.ShowInTaskbar = false;
        this.StartPosition = FormStartPosition.CenterParent;
        this.FormClosing += (sender, e) =>
        {
            instance = null;
        };
        this.Shown += (sender, e) =>
        {
            try
            {
                var url = StringTable.Get(152);
                this.expectedUrl = url; this.browser.Navigate(url);
            }
            catch (Exception ex) { ErrorReporter.Log(ex, StringTable.Get(586)); }
        };
        this.MouseDown += (sender, e) =>
        {
        };
        this.ResumeLayout(false);
    }
}
