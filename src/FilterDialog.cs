/*
 * Lets the user define an exclusion filter over result entries. LoadItems fills two sorted combo
 * boxes with folder paths taken from the buckets, the dialog is then shown modally, and Matches
 * tests each ResultEntry against the checked criteria. Control texts can be replaced from a string
 * dictionary, which may widen the form, or exported through a logger.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

internal sealed partial class FilterDialog : 
  Form, 
  IFilterDialog {
  /// <summary>
  /// Form height after construction; LoadItems keeps it when duplicates are included and shrinks
  /// the form by 50 from it otherwise.
  /// </summary>
  private readonly int initialHeight;
  private CheckMode result;
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public CheckMode Result {
    get {
      return this.result;
    }
    private set {
      this.result = value;
    }
  }
  public FilterDialog() {
    this.InitializeComponent();
    if (LanguageManager.Overrides != null) {
      this.ApplyStrings(LanguageManager.Overrides);
    }
    this.initialHeight = this.Height;
    MainWindow.PrepareDialog(this);
  }

  /// <summary>
  /// ApplyStrings and SaveStrings both walk this fixed list, so imported and exported strings cover
  /// the same controls, each keyed by its Tag.
  /// </summary>
  private IEnumerable<Control> LocalizedControls() {
    return (IEnumerable<Control>)new Control[10] {
      (Control) this,
      (Control) this.deleteButton,
      (Control) this.moveButton,
      (Control) this.linkButton,
      (Control) this.excludePathCheckBox,
      (Control) this.andRadioButton,
      (Control) this.orRadioButton,
      (Control) this.excludeMasterCheckBox,
      (Control) this.excludeDuplicateCheckBox,
      (Control) this.cancelButton
    };
  }

  public void SetMode(ViewMode mode) {
    if (mode == ViewMode.Normal) {
      this.moveButton.Visible = true;
      this.linkButton.Visible = true;
      this.deleteButton.Image = Images.Hourglass_Image;
    } else {
      this.moveButton.Visible = false;
      this.linkButton.Visible = false;
      this.deleteButton.Image = Images.ToolsEditText;
    }
  }

  public void ApplyStrings(Dictionary<string, string> strings) {
    // The margin is measured once, from the layout before any text change, and kept in a static
    // field for every later call and instance.
    if (!FilterDialog.minimumRightMargin.HasValue) {
      FilterDialog.minimumRightMargin = new int?(this.Right - this.cancelButton.Right);
    }
    foreach (Control control in this.LocalizedControls()) {
      FluentString translated = LanguageManager.LookupString(strings, control.Tag as string, null, null);
      if (FieldValueHelper.HasValue(translated)) {
        control.Text = FluentString.ToPlainString(translated);
      }
    }
    int rightMargin = this.Right - this.cancelButton.Right;
    // If the margin shrank, e.g. minimum 12 and now 4, the form widens by 8 to restore it.
    if (rightMargin >= FilterDialog.minimumRightMargin.Value) {
      return;
    }
    this.Width = this.Width + FilterDialog.minimumRightMargin.Value - rightMargin;
  }

  public void SaveStrings(StringTableLogger logger) {
    foreach (Control control in this.LocalizedControls()) {
      logger.AddEntry(control.Tag as string, control.Text);
    }
  }

  /// <summary>
  /// Masters are the entries' folders plus all their ancestors with Depth below 85; duplicates are
  /// the LinkTargets of linked masters plus their ancestors, filtered the same way. The sets drop
  /// repeats.
  /// </summary>
  public void LoadItems(List<Bucket> buckets, bool includeDuplicates) {
    HashSet<PathNode> masters = new HashSet<PathNode>();
    HashSet<PathNode> duplicates = new HashSet<PathNode>();
    foreach (Bucket bucket in buckets) {
      foreach (ResultEntry entry in bucket) {
        if (entry.Folder.Depth < (byte) 85) {
          masters.Add(entry.Folder);
        }
        CollectionUtil.AddToSet(masters, EntryLookup.GetAncestors(entry.Folder).Where(x => x.Depth < (byte) 85));
      }
    }
    if (includeDuplicates) {
      foreach (PathNode master in masters.Where(y => y.IsLinked)) {
        PathNode duplicate = master.LinkTarget;
        if (duplicate.Depth < (byte) 85) {
          duplicates.Add(duplicate);
        }
        CollectionUtil.AddToSet(duplicates, EntryLookup.GetAncestors(duplicate).Where(z => z.Depth < (byte) 85));
      }
    }
    // Take runs on the unordered sets before sorting, so past 1000 paths the kept ones follow set
    // order, not alphabetical order.
    string[] masterNames = masters.Take(1000).Select(m => m.ToString()).ToArray();
    string[] duplicateNames = duplicates.Take(1000).Select(d => d.ToString()).ToArray();
    Array.Sort<string>(masterNames);
    Array.Sort<string>(duplicateNames);
    this.masterComboBox.Items.Clear();
    this.duplicateComboBox.Items.Clear();
    this.duplicateComboBox.Visible = includeDuplicates;
    this.excludeDuplicateCheckBox.Visible = includeDuplicates;
    // Clears the duplicate exclusion while its controls are hidden, so Matches cannot apply an
    // invisible criterion.
    this.excludeDuplicateCheckBox.Checked &= includeDuplicates;
    this.Height = includeDuplicates ? this.initialHeight : this.initialHeight - 50;
    this.masterComboBox.Items.AddRange(masterNames);
    this.duplicateComboBox.Items.AddRange(duplicateNames);
  }

  public DialogResult ShowFilterDialog(List<Bucket> buckets, bool includeDuplicates) {
    this.LoadItems(buckets, includeDuplicates);
    return this.ShowDialog();
  }

  /// <summary>
  /// The and/or choice applies only when the path filter and at least one folder filter are
  /// checked.
  /// </summary>
  private void UpdateCombineState() {
    this.combinePanel.Enabled = this.excludePathCheckBox.Checked && (this.excludeMasterCheckBox.Checked || this.excludeDuplicateCheckBox.Checked);
  }

  /// <summary>
  /// A criterion counts only when its checkbox is checked and its text is non-empty; each test is a
  /// case-insensitive substring search, and the duplicate test also requires a linked folder and
  /// searches TargetNode.
  /// </summary>
  public bool Matches(ResultEntry entry) {
    bool pathMatches = this.excludePathCheckBox.Checked && StringUtil.HasText(this.excludePathTextBox.Text) && entry.Name.IndexOf(this.excludePathTextBox.Text, StringComparison.OrdinalIgnoreCase) >= 0;
    bool masterMatches = this.excludeMasterCheckBox.Checked && StringUtil.HasText(this.masterComboBox.Text) && entry.Folder.ToString().IndexOf(this.masterComboBox.Text, StringComparison.OrdinalIgnoreCase) >= 0;
    bool entryMatches = masterMatches | (this.excludeDuplicateCheckBox.Checked && StringUtil.HasText(this.duplicateComboBox.Text) && (entry.Folder.IsLinked && entry.TargetNode.ToString().IndexOf(this.duplicateComboBox.Text, StringComparison.OrdinalIgnoreCase) >= 0));
    // With the combine panel disabled or andRadioButton checked, either the path test or the
    // folder test suffices; otherwise both must hold.
    if (!this.combinePanel.Enabled || this.andRadioButton.Checked) {
      return pathMatches | entryMatches;
    }
    return pathMatches && entryMatches;
  }

  protected override void Dispose(bool disposing) {
    if (disposing && this.components != null) {
      this.components.Dispose();
    }
    base.Dispose(disposing);
  }

  void IFilterDialog.ExportTexts(StringTableLogger logger) { SaveStrings(logger); }
  void IFilterDialog.ApplyTexts(Dictionary<string, string> strings) { ApplyStrings(strings); }
}
