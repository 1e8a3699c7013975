/*
 * A small tool window that drives live search in the main window. Typing in the box or toggling
 * one of the three option checkboxes sends the query to MainWindow.Instance.UpdateLiveSearch. The
 * Next button, F3 and Enter step through matches with FindNext, while the Previous button and the
 * mode menu items call other search members of the main window. A user close only clears the
 * highlighting and hides the form; showing it again re-subscribes to font changes, reruns the
 * search and resets the match index. Labels can be exported and translated through IFilterDialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

internal sealed class SearchForm : Form, IFilterDialog {

    /// <summary>
    /// 前回検索結果のインデックス
    /// </summary>
    private int lastResultIndex = 0;

    /// <summary>
    /// コンテナ
    /// </summary>
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// 検索ボックス
    /// </summary>
    private TextBox searchBox;

    /// <summary>
    /// モード選択エリア
    /// </summary>
    private GroupBox modeSelectArea;

    /// <summary>
    /// Margin付き表現選択チェックボックス
    /// </summary>
    private CheckBox marginModeCheck;

    /// <summary>
    /// パス検索チェックボックス
    /// </summary>
    private CheckBox pathSearchCheck;

    /// <summary>
    /// 大文字小文字を区別する
    /// </summary>
    private CheckBox caseSensitiveCheck;

    /// <summary>
    /// 次へ検索ボタン
    /// </summary>
    private Button nextButton;

    /// <summary>
    /// 前へ検索ボタン
    /// </summary>
    private Button prevButton;

    /// <summary>
    /// 上下に余計にスペースを空ける
    /// </summary>
    private Panel upperPanelForPadding;

    /// <summary>
    /// オプションボタン
    /// </summary>
    private Button optionButton;

    /// <summary>
    /// オプション
    /// </summary>
    private ContextMenuStrip optionMenu;

    /// <summary>
    /// 閉じる
    /// </summary>
    private ToolStripMenuItem closeItem;

    /// <summary>
    /// 通常モード
    /// </summary>
    private ToolStripMenuItem normalModeItem;

    /// <summary>
    ///  拡張モード
    /// </summary>
    private ToolStripMenuItem extendedModeItem;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public SearchForm() {
        InitializeComponent();
        //フォントを適用する
        MainWindow.PrepareDialog(this);
        // Attached to the form and every child control that exists at this point, so F3 finds the
        // next match whichever of them has focus.
        SetKeyDownEventRecursive(this, (sender, e) => {
            if (e.KeyData == Keys.F3) {
                FindNext();
                e.Handled = true;
            }
        });
        //言語設定がある場合は適用する
        if (LanguageManager.Overrides != null) {
            ApplyTranslation(LanguageManager.Overrides);
        }
    }

    /// <summary>
    /// Fontが変更されたとき
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnFontChanged(object sender, EventArgs e) {
        MainWindow.PrepareDialog(this);
    }

    /// <summary>
    /// コントロール木を再帰的に走査し、指定したイベントを全てのコントロールに登録
    /// </summary>
    /// <param name="control">起点となるコントロール</param>
    /// <param name="handler">登録したいイベントハンドラ</param>
    private static void SetKeyDownEventRecursive(Control control, KeyEventHandler handler) {
        if (control == null || handler == null) {
            return;
        }
        control.KeyDown += handler;
        // Depth-first, so nested controls such as the checkboxes inside the group box are reached
        // too.
        for (int i = 0; i < control.Controls.Count; i++) {
            SetKeyDownEventRecursive(control.Controls[i], handler);
        }
    }

    /// <summary>
    /// ラベルリストを作成
    /// </summary>
    /// <returns></returns>
    private IEnumerable<Control> GetLocalizableControls() {
        // Each control's Tag is its translation key and its Text the displayed label. Both
        // ApplyTranslation and ExportTranslation walk this list. The option button has no Tag and
        // is not in it.
        return new Control[] {
            this,
            modeSelectArea,
            caseSensitiveCheck,
            pathSearchCheck,
            marginModeCheck,
            nextButton,
            prevButton
        };
    }

    /// <summary>
    /// アプリ文言を適用する
    /// </summary>
    /// <param name="values"></param>
    public void ApplyTranslation(Dictionary<string, string> values) {

        // 個別のコントロール文言を置換
        Rectangle oldNextButtonRect = new Rectangle(nextButton.Bounds.Left, nextButton.Bounds.Top,
            nextButton.Bounds.Width, nextButton.Bounds.Height);
        // Bounds are captured before relabeling because the AutoSize buttons may widen once their
        // text changes.
        Rectangle oldPrevButtonRect = new Rectangle(prevButton.Bounds.Left, prevButton.Bounds.Top,
            prevButton.Bounds.Width, prevButton.Bounds.Height);
        int oldOptionButtonLeft = optionButton.Left;
        foreach (Control control in GetLocalizableControls()) {
            // A label is replaced only when the lookup gives custom text; otherwise the built-in
            // label stays.
            FluentString translated = LanguageManager.LookupString(values, control.Tag as string, null, null);
            if (FieldValueHelper.HasCustomText(translated)) {
                control.Text = FluentString.ToPlainString(translated);
            }
        }

        // ポップアップの文言を置換
        for (int i = 0; i < optionMenu.Items.Count; i++) {
            MainWindow.SetValueToComponent(values, optionMenu.Items[i]);
        }

        // ボタン位置を調整
        int diff = nextButton.Right + (oldPrevButtonRect.Left - oldNextButtonRect.Right);
        // Keeps the original gap after the Next button. Next originally ends at 100 and Prev
        // starts at 106, a gap of 6. If Next widens to end at 120, Prev moves to 126 and the
        // option button keeps its old offset from Prev. The buttons never move left.
        if (diff > prevButton.Left) {
            prevButton.Left = diff;
            optionButton.Left = prevButton.Right + (oldOptionButtonLeft - oldPrevButtonRect.Right);
        }
    }

    /// <summary>
    /// 指定のアプリの文言ファイルを作成
    /// </summary>
    /// <param name="logger"></param>
    public void ExportTranslation(StringTableLogger logger) {

        // コントロールの文言を保存
        foreach (Control control in GetLocalizableControls()) {
            // Writes the same key/text pairs that ApplyTranslation reads, so the exported file
            // round-trips.
            logger.AddEntry(control.Tag as string, control.Text);
        }

        // ポップアップメニューの文言を保存
        for (int i = 0; i < optionMenu.Items.Count; i++) {
            logger.AddEntry(optionMenu.Items[i].Tag as string, optionMenu.Items[i].Text);
        }
    }

    /// <summary>
    /// 検索条件が変更されたとき
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnSearchBoxTextChanged(object sender, EventArgs e) {
        if (MainWindow.Instance != null) {
            // The margin option counts only while its checkbox is enabled, which follows
            // IsTypeSearchEnabled each time the form is shown.
            MainWindow.Instance.UpdateLiveSearch(searchBox.Text, caseSensitiveCheck.Checked, pathSearchCheck.Checked,
                marginModeCheck.Checked & marginModeCheck.Enabled);
        }
    }

    /// <summary>
    /// アクティベートやアクティベート解除などを検知したとき
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnActivationWindowStateChanged(object sender, EventArgs e) {
        // Handles both Activated and Deactivate. When this form is active, transparency is turned
        // off. When another form of the application is active, it becomes 70% opaque. When
        // ActiveForm is null, nothing changes.
        if (!Visible) {
            return;
        }
        if (ActiveForm == this) {
            AllowTransparency = false;
            return;
        }
        if (ActiveForm != null) {
            Opacity = 0.7;
        }
    }

    /// <summary>
    /// 次へ検索
    /// </summary>
    public void FindNext() {
        if (MainWindow.Instance == null) {
            return;
        }
        //検索を実行
        int index = MainWindow.Instance.SelectNextMatch(lastResultIndex + 1, true);
        // Wraps to 1 only if an earlier match existed. For example, if the last index was 5 and
        // nothing matches from 6, the search restarts at 1. A failed search stores the negative
        // result, so the next call starts from that value plus one.
        if (index < 0 && lastResultIndex > 0) {
            index = MainWindow.Instance.SelectNextMatch(1, true);
        }

        //この時のインデックスを保持
        lastResultIndex = index;
    }

    /// <summary>
    /// 検索を実行するボタンなど押下時
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnFindButtonClick(object sender, EventArgs e) {
        // Passes true only when the sender is the Previous button.
        MainWindow.Instance?.SearchNextOrPreviousLine(sender == prevButton);
    }

    /// <summary>
    /// 強調モードを切り替えるとき
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnModeItemClick(object sender, EventArgs e) {

        // Any sender other than the normal item, that is the extended item, selects extended mode.
        bool isNormal = sender == normalModeItem;
        MainWindow.Instance?.SetSearchMode(isNormal);
    }

    /// <summary>
    /// クリーンアップされるときに実行
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing) {
        // Drops the FontChanged subscription made in the VisibleChanged handler, so the main
        // window no longer holds a reference to this form.
        if (disposing) {
            components?.Dispose();
            //フォント変更の通知を解除
            if (MainWindow.Instance != null) {
                MainWindow.Instance.FontChanged -= OnFontChanged;
            }
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// InitializeComponent
    /// </summary>
    private void InitializeComponent() {
        components = new System.ComponentModel.Container();

        searchBox = new TextBox();
        modeSelectArea = new GroupBox();
        caseSensitiveCheck = new CheckBox();
        pathSearchCheck = new CheckBox();
        marginModeCheck = new CheckBox();
        nextButton = new Button();
        prevButton = new Button();
        upperPanelForPadding = new Panel();
        optionButton = new Button();
        optionMenu = new ContextMenuStrip(components);
        closeItem = new ToolStripMenuItem();
        normalModeItem = new ToolStripMenuItem();
        extendedModeItem = new ToolStripMenuItem();

        modeSelectArea.SuspendLayout();
        upperPanelForPadding.SuspendLayout();
        optionMenu.SuspendLayout();
        SuspendLayout();

        searchBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        searchBox.BorderStyle = BorderStyle.FixedSingle;
        searchBox.Location = new Point(3, 3);
        searchBox.Name = "";
        searchBox.Size = new Size(216, 22);
        searchBox.TabIndex = 1;
        searchBox.TextChanged += OnSearchBoxTextChanged;

        modeSelectArea.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        modeSelectArea.Controls.Add(marginModeCheck);
        modeSelectArea.Controls.Add(pathSearchCheck);
        modeSelectArea.Controls.Add(caseSensitiveCheck);
        modeSelectArea.Location = new Point(3, 29);
        modeSelectArea.Name = "";
        modeSelectArea.Size = new Size(216, 91);
        modeSelectArea.TabIndex = 2;
        modeSelectArea.TabStop = false;
        modeSelectArea.Tag = StringTable.Get(657);
        modeSelectArea.Text = StringTable.Get(658);

        caseSensitiveCheck.AutoSize = true;
        caseSensitiveCheck.Checked = true;
        caseSensitiveCheck.CheckState = CheckState.Checked;
        caseSensitiveCheck.FlatStyle = FlatStyle.Flat;
        caseSensitiveCheck.Location = new Point(7, 20);
        caseSensitiveCheck.Name = "";
        caseSensitiveCheck.Size = new Size(85, 20);
        caseSensitiveCheck.TabIndex = 3;
        caseSensitiveCheck.Tag = StringTable.Get(661);
        caseSensitiveCheck.Text = StringTable.Get(662);
        caseSensitiveCheck.UseVisualStyleBackColor = true;
        caseSensitiveCheck.CheckedChanged += OnSearchBoxTextChanged;

        pathSearchCheck.AutoSize = true;
        pathSearchCheck.Checked = true;
        pathSearchCheck.CheckState = CheckState.Checked;
        pathSearchCheck.FlatStyle = FlatStyle.Flat;
        pathSearchCheck.Location = new Point(7, 43);
        pathSearchCheck.Name = "";
        pathSearchCheck.Size = new Size(50, 20);
        pathSearchCheck.TabIndex = 4;
        pathSearchCheck.Tag = StringTable.Get(388);
        pathSearchCheck.Text = StringTable.Get(388);
        pathSearchCheck.UseVisualStyleBackColor = true;
        pathSearchCheck.CheckedChanged += OnSearchBoxTextChanged;

        marginModeCheck.AutoSize = true;
        marginModeCheck.Checked = true;
        marginModeCheck.CheckState = CheckState.Checked;
        marginModeCheck.FlatStyle = FlatStyle.Flat;
        marginModeCheck.Location = new Point(7, 66);
        marginModeCheck.Name = "";
        marginModeCheck.Size = new Size(82, 20);
        marginModeCheck.TabIndex = 5;
        marginModeCheck.Tag = StringTable.Get(659);
        marginModeCheck.Text = StringTable.Get(660);
        marginModeCheck.UseVisualStyleBackColor = true;
        marginModeCheck.CheckedChanged += OnSearchBoxTextChanged;

        nextButton.AutoSize = true;
        nextButton.Location = new Point(3, 127);
        nextButton.Name = "";
        nextButton.Size = new Size(97, 26);
        nextButton.TabIndex = 6;
        nextButton.Tag = StringTable.Get(663);
        nextButton.Text = StringTable.Get(664);
        nextButton.UseVisualStyleBackColor = true;
        nextButton.Click += delegate { FindNext(); };

        prevButton.AutoSize = true;
        prevButton.Location = new Point(106, 127);
        prevButton.Name = "";
        prevButton.Size = new Size(97, 26);
        prevButton.TabIndex = 7;
        prevButton.Tag = StringTable.Get(592);
        prevButton.Text = StringTable.Get(592);
        prevButton.UseVisualStyleBackColor = true;
        prevButton.Click += OnFindButtonClick;

        upperPanelForPadding.AutoSize = true;
        upperPanelForPadding.BorderStyle = BorderStyle.FixedSingle;
        upperPanelForPadding.Controls.Add(optionButton);
        upperPanelForPadding.Controls.Add(nextButton);
        upperPanelForPadding.Controls.Add(searchBox);
        upperPanelForPadding.Controls.Add(prevButton);
        upperPanelForPadding.Controls.Add(modeSelectArea);
        upperPanelForPadding.Dock = DockStyle.Fill;
        upperPanelForPadding.Location = new Point(2, 2);
        upperPanelForPadding.Name = "";
        upperPanelForPadding.Size = new Size(224, 158);
        upperPanelForPadding.TabIndex = 5;

        optionButton.FlatStyle = FlatStyle.Popup;
        optionButton.Image = Images.Favorites_Remove_Image;
        optionButton.Location = new Point(203, 127);
        optionButton.Name = "";
        optionButton.Size = new Size(16, 25);
        optionButton.TabIndex = 8;
        optionButton.UseVisualStyleBackColor = true;
        optionButton.Click += delegate {
            Rectangle searchBoxBounds = optionButton.Bounds;
            Point searchBoxBottomRight = new Point(searchBoxBounds.Right, searchBoxBounds.Bottom);
            if (optionButton.Parent != null) {
                searchBoxBottomRight = optionButton.Parent.PointToScreen(searchBoxBottomRight);
            }
            searchBoxBottomRight = new Point(searchBoxBottomRight.X - optionMenu.Width, searchBoxBottomRight.Y);
            optionMenu.Show(searchBoxBottomRight);
        };

        optionMenu.Items.AddRange(new ToolStripItem[]{
            closeItem,
            normalModeItem,
            extendedModeItem
        });
        optionMenu.Name = "";
        optionMenu.RenderMode = ToolStripRenderMode.System;
        optionMenu.Size = new Size(144, 70);
        optionMenu.Tag = "";

        closeItem.Name = "";
        closeItem.Size = new Size(143, 22);
        closeItem.Tag = StringTable.Get(598);
        closeItem.Text = StringTable.Get(598);
        closeItem.Click += delegate { Close(); };

        normalModeItem.Name = "";
        normalModeItem.Size = new Size(143, 22);
        normalModeItem.Tag = StringTable.Get(665);
        normalModeItem.Text = StringTable.Get(666);
        normalModeItem.Click += OnModeItemClick;

        extendedModeItem.Name = "";
        extendedModeItem.Size = new Size(143, 22);
        extendedModeItem.Tag = StringTable.Get(667);
        extendedModeItem.Text = StringTable.Get(668);
        extendedModeItem.Click += OnModeItemClick;

        AcceptButton = nextButton;
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        AutoSize = true;
        ClientSize = new Size(228, 162);
        Controls.Add(upperPanelForPadding);
        FormBorderStyle = FormBorderStyle.FixedToolWindow;
        Name = StringTable.Get(669);
        Padding = new Padding(2);
        ShowIcon = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.Manual;
        Tag = StringTable.Get(670);
        Text = StringTable.Get(670);

        Activated += OnActivationWindowStateChanged;
        Deactivate += OnActivationWindowStateChanged;

        FormClosing += (sender, e) => {
            //メインウィンドウが有効時
            if (MainWindow.Instance == null) {
                return;
            }

            /*
             * 強調表示を解除し、
             * ユーザー操作で閉じられた場合は非表示にとどめる
             */
            MainWindow.Instance.UpdateLiveSearch(null, false, false, false);
            if (e.CloseReason == CloseReason.UserClosing) {
                e.Cancel = true;
            }
            Visible = false;
        };

        VisibleChanged += ((sender, e) => {
            if (!Visible) {
                return;
            }

            // メインウィンドウが有効なとき
            if (MainWindow.Instance != null) {

                // フォント変更通知先設定
                MainWindow.Instance.FontChanged -= OnFontChanged;
                MainWindow.Instance.FontChanged += OnFontChanged;

                // 部分パスマーク機能設定
                marginModeCheck.Enabled = MainWindow.Instance.IsTypeSearchEnabled;
            }

            //ライブ検索実行
            OnSearchBoxTextChanged(sender, e);

            // 規定インデックスにリセット
            lastResultIndex = 0;
            searchBox.Select(); //ターゲットを文字入力エリアに変更
            searchBox.SelectAll(); //あらかじめ入力エリアで待機して文字入力直ぐ可能に
        });

        modeSelectArea.ResumeLayout(false);
        modeSelectArea.PerformLayout();
        upperPanelForPadding.ResumeLayout(false);
        upperPanelForPadding.PerformLayout();
        optionMenu.ResumeLayout(false);
        ResumeLayout(false);
        PerformLayout();
    }

    /// <summary>
    /// Explicit IFilterDialog members that forward to the public translation methods.
    /// </summary>
    void IFilterDialog.ExportTexts(StringTableLogger logger) { ExportTranslation(logger); }
    void IFilterDialog.ApplyTexts(Dictionary<string, string> strings) { ApplyTranslation(strings); }
}
