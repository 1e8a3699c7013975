/*
 * Shows text in a read-only dialog; Content reads and writes the text box directly, so setting it
 * before ShowDialog fills the view.
 */
using System.ComponentModel;
using System.Windows.Forms;

internal sealed partial class TextViewerDialog : Form {
  public TextViewerDialog() {
    this.InitializeComponent();
    MainWindow.PrepareDialog(this);
  }

  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public string Content {
    get {
      return this.contentTextBox.Text;
    }
    set {
      this.contentTextBox.Text = value;
    }
  }

  protected override void Dispose(bool disposing) {
    if (disposing && this.components != null) {
      this.components.Dispose();
    }
    base.Dispose(disposing);
  }
}
