using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

internal sealed class AboutForm : Form, IFilterDialog
{
	public static string ProgramTitle
	{
		get
		{
			object[] customAttributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), inherit: false);
			if (customAttributes.Length != 0)
			{
				AssemblyTitleAttribute assemblyTitleAttribute = (AssemblyTitleAttribute)customAttributes[0];
				if (StringUtil.HasText(assemblyTitleAttribute.Title))
				{
					return assemblyTitleAttribute.Title;
				}
			}
			// Falls back to the assembly file name when the title attribute is missing or blank.
			return Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location);
		}
	}

	public static string VersionText => VersionFormatter.FormatVersion(Assembly.GetExecutingAssembly().GetName().Version) ?? "";

	public static string Description
	{
		get
		{
			// The localized description takes precedence over the assembly attribute.
			if (StringUtil.HasText(Messages.ProgramDescription))
			{
				return Messages.ProgramDescription;
			}
			object[] customAttributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyDescriptionAttribute), inherit: false);
			if (customAttributes.Length != 0)
			{
				return ((AssemblyDescriptionAttribute)customAttributes[0]).Description;
			}
			return string.Empty;
		}
	}

	public static string ProductName
	{
		get
		{
			object[] customAttributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), inherit: false);
			if (customAttributes.Length != 0)
			{
				return ((AssemblyProductAttribute)customAttributes[0]).Product;
			}
			return string.Empty;
		}
	}

	public static string Copyright
	{
		get
		{
			object[] customAttributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), inherit: false);
			if (customAttributes.Length != 0)
			{
				return ((AssemblyCopyrightAttribute)customAttributes[0]).Copyright;
			}
			return string.Empty;
		}
	}

	public static string CompanyName
	{
		get
		{
			object[] customAttributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), inherit: false);
			if (customAttributes.Length != 0)
			{
				return ((AssemblyCompanyAttribute)customAttributes[0]).Company;
			}
			return string.Empty;
		}
	}

	private IContainer components;

	private TableLayoutPanel tableLayoutPanel;

	private Label productNameLabel;

	private Label versionLabel;

	private Label copyrightLabel;

	private Label companyNameLabel;

	private TextBox descriptionTextBox;

	private Button closeButton;

	private PictureBox logoPictureBox;

	private LinkLabel folderLinkLabel;

	private Panel licensePanel;

	private Button linkButton1;

	private Button rtlLinkButton;

	private Label licenseHeaderLabel;

	private TextBox licenseTextBox;

	private Panel descriptionPanel;

	private Label descriptionHeaderLabel;

	private Panel bottomPanel;

	private Button importLicenseButton;

	private Button activateLicenseButton;

	private OpenFileDialog openLicenseDialog;

	private Label runtimeLabel;

	private Button linkButton2;

	private Panel linkButtonPanel;

	private Button extraLinkButton;

	private PictureBox badgePictureBox;

	private Panel copyrightPanel;

	public AboutForm()
	{
		InitializeComponent();
		Text = string.Format(CultureInfo.CurrentCulture, Messages.AboutTitleFormat, ProgramTitle);
		// Labels treat '&' as a mnemonic prefix, so each '&' in the product name is replaced
		// before display.
		productNameLabel.Text = ProductName.Replace("&", StringTable.Get(558));
		if (SearchSettings.DetectPortableInstall())
		{
			productNameLabel.Text += StringTable.Get(559);
		}
		versionLabel.Text = string.Format(CultureInfo.CurrentCulture, Messages.VersionFormat, Launcher.InformationalVersion);
		// IntPtr.Size * 8 gives the process bitness, 32 or 64.
		runtimeLabel.Text = string.Format(StringTable.Get(560), RuntimeInformation.FrameworkDescription, IntPtr.Size * 8);
		copyrightLabel.Text = Copyright;
		companyNameLabel.Text = CompanyName;
		descriptionTextBox.Text = Description;
		licenseHeaderLabel.Text = Messages.LicenseHeader;
		descriptionHeaderLabel.Text = Messages.DescriptionHeader;
		badgePictureBox.Left = copyrightLabel.Right + 10;
		MainWindow.PrepareDialog(this);
		// The logo stays empty when no main window or icon exists.
		logoPictureBox.Image = MainWindow.Instance?.Icon?.ToBitmap();
		badgePictureBox.Image = Images.application_x_executable_decompressed_Image;
		if (LanguageManager.Overrides != null)
		{
			ApplyTranslations(LanguageManager.Overrides);
		}
		if (folderLinkLabel.Text.Length >= 0)
		{
			folderLinkLabel.Text = StringTable.Get(548) + UpdateManager.WebsiteUrl;
			// Characters before offset 5 are not part of the link. LinkData carries the URL that
			// the LinkClicked handler opens.
			folderLinkLabel.Links[0].Start = 5;
			folderLinkLabel.Links[0].LinkData = UpdateManager.WebsiteUrl;
		}
		rtlLinkButton.Visible = LanguageManager.IsRightToLeftLanguage();
		SessionDictionary session = FileListModel.GetGlobalOptions();
		// Without session keys the licence header and text box stay hidden, as set in
		// InitializeComponent.
		if (session?.HasSessionKeys() != true)
		{
			return;
		}
		licensePanel.Controls.Clear();
		licensePanel.Controls.Add(licenseHeaderLabel);
		licenseHeaderLabel.Visible = true;
		licensePanel.Controls.Add(licenseTextBox);
		licenseTextBox.Visible = true;
		StringBuilder stringBuilder = new StringBuilder(64);
		stringBuilder.AppendLine(session.GetKindValue());
		if (session.TryGetValueSafe(StringTable.Get(561), out string value))
		{
			stringBuilder.AppendLine(value);
		}
		if (session.TryGetValueSafe(StringTable.Get(562), out value))
		{
			string text = value;
			// A missing or non-numeric count parses as 0 and is shown as a single-user licence, as
			// are 0 and 1.
			int.TryParse(text, out var result);
			if (result <= 1)
			{
				stringBuilder.AppendLine(Messages.SingleUserLicense);
			}
			else
			{
				TextFormatter.AppendFormatLine(stringBuilder, Messages.UserCountFormat, text, null, null);
			}
		}
		// The expiry date is shown only while the licence is unexpired and the session holds the
		// expiry key.
		if (!session.IsExpired())
		{
			if (session.TryGetValueSafe(StringTable.Get(520), out value))
			{
				TextFormatter.AppendFormatLine(stringBuilder, Messages.ExpiresOnFormat, session.GetExpiryDate().ToString(CultureInfo.CurrentCulture), null, null);
			}
		}
		else
		{
			stringBuilder.AppendLine(Messages.LicenseExpired);
		}
		stringBuilder.AppendFormat(StringTable.Get(563), StringTable.Get(564), session.GetId());
		licenseTextBox.Text = stringBuilder.ToString();
	}

	private void OnLinkButtonClick(object sender, EventArgs e)
	{
		MainWindow.Instance?.OnAboutClicked(sender, null);
	}

	public void ApplyTranslations(Dictionary<string, string> translations)
	{
		foreach (Control control in GetTranslatableControls())
		{
			FluentString translated = LanguageManager.LookupString(translations, control.Tag as string, null, null);
			if (FieldValueHelper.HasValue(translated))
			{
				control.Text = FluentString.ToPlainString(translated);
			}
		}
	}

	public void SaveTranslations(StringTableLogger logger)
	{
		foreach (Control control in GetTranslatableControls())
		{
			logger.AddEntry(control.Tag as string, control.Text);
		}
	}

	private IEnumerable<Control> GetTranslatableControls()
	{
		// Each control's Tag is its translation key, and its Text is the translated value.
		return new Control[4] { this, closeButton, importLicenseButton, activateLicenseButton };
	}

	/// <summary>Why the file is no licence file (too large, no trailer, checksum mismatch); null when it passes these tests.</summary>
	internal static string CheckLicenseFile(string fileName, out byte[] data)
	{
		data = null;
		// The size is checked before ReadAllBytes so an oversized file is never loaded; data stays
		// null on this path.
		if (new FileInfo(fileName).Length > 1000000L)
		{
			return Messages.InvalidLicenseFile;
		}
		data = File.ReadAllBytes(fileName);
		// A licence file ends with an 8-byte trailer: the checksum as Int32, then the Int32 marker
		// 5, both read in machine byte order. Anything shorter than the trailer is refused.
		if (data.Length < 8 || BitConverter.ToInt32(data, data.Length - 4) != 5)
		{
			return Messages.InvalidLicenseFile;
		}
		// The checksum covers every byte before the trailer.
		int num = ComputeChecksum(data, 0, data.Length - 8);
		if (BitConverter.ToInt32(data, data.Length - 8) != num)
		{
			string message = StringTable.Get(538) + fileName + StringTable.Get(539);
			ErrorReporter.LogWarning(message);
			// A checksum mismatch is logged and returned with the file name, unlike the generic
			// refusal.
			return message;
		}
		return null;
	}

	/// <summary>
	/// Folds the 16-byte MD5 of the range into an int: bytes 0-3 little-endian, XOR bytes 4-7 as
	/// two swapped 16-bit halves, XOR byte 10 in the top byte and byte 15 in the low byte. For
	/// example, bytes 4-7 of 01 02 03 04 give 0x02010403. Licence files store this value, so any
	/// change rejects existing files.
	/// </summary>
	internal static int ComputeChecksum(byte[] data, int offset, int count)
	{
		byte[] array = MD5.Create().ComputeHash(data, offset, count);
		byte b = array[15];
		int num = (array[3] << 24) | (array[2] << 16) | (array[1] << 8) | array[0];
		ushort num2 = (ushort)((array[5] << 8) | array[4]);
		ushort num3 = (ushort)((array[7] << 8) | array[6]);
		byte b2 = array[10];
		return num ^ ((num2 << 16) | num3) ^ ((b2 << 24) | b);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		tableLayoutPanel = new TableLayoutPanel();
		runtimeLabel = new Label();
		productNameLabel = new Label();
		versionLabel = new Label();
		companyNameLabel = new Label();
		logoPictureBox = new PictureBox();
		licensePanel = new Panel();
		licenseHeaderLabel = new Label();
		licenseTextBox = new TextBox();
		descriptionPanel = new Panel();
		descriptionHeaderLabel = new Label();
		descriptionTextBox = new TextBox();
		folderLinkLabel = new LinkLabel();
		linkButtonPanel = new Panel();
		linkButton2 = new Button();
		linkButton1 = new Button();
		extraLinkButton = new Button();
		rtlLinkButton = new Button();
		copyrightPanel = new Panel();
		badgePictureBox = new PictureBox();
		copyrightLabel = new Label();
		bottomPanel = new Panel();
		importLicenseButton = new Button();
		activateLicenseButton = new Button();
		closeButton = new Button();
		openLicenseDialog = new OpenFileDialog();
		tableLayoutPanel.SuspendLayout();
		((ISupportInitialize)logoPictureBox).BeginInit();
		licensePanel.SuspendLayout();
		descriptionPanel.SuspendLayout();
		linkButtonPanel.SuspendLayout();
		copyrightPanel.SuspendLayout();
		((ISupportInitialize)badgePictureBox).BeginInit();
		bottomPanel.SuspendLayout();
		SuspendLayout();
		tableLayoutPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		tableLayoutPanel.ColumnCount = 2;
		tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 9.11271f));
		tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 90.88729f));
		tableLayoutPanel.Controls.Add(runtimeLabel, 1, 2);
		tableLayoutPanel.Controls.Add(productNameLabel, 1, 0);
		tableLayoutPanel.Controls.Add(versionLabel, 1, 1);
		tableLayoutPanel.Controls.Add(companyNameLabel, 1, 4);
		tableLayoutPanel.Controls.Add(logoPictureBox, 0, 0);
		tableLayoutPanel.Controls.Add(licensePanel, 1, 6);
		tableLayoutPanel.Controls.Add(descriptionPanel, 1, 7);
		tableLayoutPanel.Controls.Add(folderLinkLabel, 1, 5);
		tableLayoutPanel.Controls.Add(linkButtonPanel, 1, 8);
		tableLayoutPanel.Controls.Add(copyrightPanel, 1, 3);
		tableLayoutPanel.Location = new Point(7, 5);
		tableLayoutPanel.Margin = new Padding(4);
		tableLayoutPanel.Name = "";
		tableLayoutPanel.RowCount = 9;
		tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
		tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
		tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
		tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 32f));
		tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
		tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
		tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 84f));
		tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 89f));
		tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 86f));
		tableLayoutPanel.Size = new Size(585, 425);
		tableLayoutPanel.TabIndex = 0;
		runtimeLabel.Dock = DockStyle.Fill;
		runtimeLabel.Location = new Point(61, 60);
		runtimeLabel.Margin = new Padding(8, 0, 4, 0);
		runtimeLabel.MaximumSize = new Size(0, 21);
		runtimeLabel.Name = "";
		runtimeLabel.Size = new Size(520, 21);
		runtimeLabel.TabIndex = 32;
		runtimeLabel.Text = StringTable.Get(541);
		runtimeLabel.TextAlign = ContentAlignment.MiddleLeft;
		productNameLabel.Dock = DockStyle.Fill;
		productNameLabel.Location = new Point(61, 0);
		productNameLabel.Margin = new Padding(8, 0, 4, 0);
		productNameLabel.MaximumSize = new Size(0, 21);
		productNameLabel.Name = "";
		productNameLabel.Size = new Size(520, 21);
		productNameLabel.TabIndex = 19;
		productNameLabel.Text = StringTable.Get(542);
		productNameLabel.TextAlign = ContentAlignment.MiddleLeft;
		versionLabel.Dock = DockStyle.Fill;
		versionLabel.Location = new Point(61, 30);
		versionLabel.Margin = new Padding(8, 0, 4, 0);
		versionLabel.MaximumSize = new Size(0, 21);
		versionLabel.Name = "";
		versionLabel.Size = new Size(520, 21);
		versionLabel.TabIndex = 0;
		versionLabel.Text = StringTable.Get(46);
		versionLabel.TextAlign = ContentAlignment.MiddleLeft;
		companyNameLabel.Dock = DockStyle.Fill;
		companyNameLabel.Location = new Point(61, 122);
		companyNameLabel.Margin = new Padding(8, 0, 4, 0);
		companyNameLabel.MaximumSize = new Size(0, 21);
		companyNameLabel.Name = "";
		companyNameLabel.Padding = new Padding(0, 5, 0, 0);
		companyNameLabel.Size = new Size(520, 21);
		companyNameLabel.TabIndex = 22;
		companyNameLabel.Text = StringTable.Get(543);
		companyNameLabel.TextAlign = ContentAlignment.MiddleLeft;
		logoPictureBox.Location = new Point(4, 4);
		logoPictureBox.Margin = new Padding(4);
		logoPictureBox.Name = "";
		tableLayoutPanel.SetRowSpan(logoPictureBox, 3);
		logoPictureBox.Size = new Size(43, 39);
		logoPictureBox.TabIndex = 26;
		logoPictureBox.TabStop = false;
		licensePanel.AllowDrop = true;
		licensePanel.Controls.Add(licenseHeaderLabel);
		licensePanel.Controls.Add(licenseTextBox);
		licensePanel.Dock = DockStyle.Fill;
		licensePanel.Location = new Point(57, 186);
		licensePanel.Margin = new Padding(4);
		licensePanel.Name = "";
		licensePanel.Size = new Size(524, 76);
		licensePanel.TabIndex = 28;
		licensePanel.DragOver += delegate(object sender, DragEventArgs e)
		{
			_ = e.Data;
		};
		licenseHeaderLabel.AutoSize = true;
		licenseHeaderLabel.Font = new Font(StringTable.Get(544), 8.25f, FontStyle.Bold);
		licenseHeaderLabel.Location = new Point(-4, 0);
		licenseHeaderLabel.Margin = new Padding(4, 0, 4, 0);
		licenseHeaderLabel.Name = "";
		licenseHeaderLabel.Size = new Size(97, 17);
		licenseHeaderLabel.TabIndex = 33;
		licenseHeaderLabel.Tag = StringTable.Get(545);
		licenseHeaderLabel.Text = StringTable.Get(546);
		licenseHeaderLabel.Visible = false;
		licenseTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		licenseTextBox.Location = new Point(4, 20);
		licenseTextBox.Margin = new Padding(8, 4, 4, 4);
		licenseTextBox.Multiline = true;
		licenseTextBox.Name = "";
		licenseTextBox.ReadOnly = true;
		licenseTextBox.ScrollBars = ScrollBars.Both;
		licenseTextBox.Size = new Size(513, 56);
		licenseTextBox.TabIndex = 34;
		licenseTextBox.TabStop = false;
		licenseTextBox.Tag = "";
		licenseTextBox.Visible = false;
		descriptionPanel.Controls.Add(descriptionHeaderLabel);
		descriptionPanel.Controls.Add(descriptionTextBox);
		descriptionPanel.Dock = DockStyle.Fill;
		descriptionPanel.Location = new Point(57, 270);
		descriptionPanel.Margin = new Padding(4);
		descriptionPanel.Name = "";
		descriptionPanel.Size = new Size(524, 81);
		descriptionPanel.TabIndex = 30;
		descriptionHeaderLabel.AutoSize = true;
		descriptionHeaderLabel.Location = new Point(0, 0);
		descriptionHeaderLabel.Margin = new Padding(4, 0, 4, 0);
		descriptionHeaderLabel.Name = "";
		descriptionHeaderLabel.Size = new Size(75, 16);
		descriptionHeaderLabel.TabIndex = 24;
		descriptionHeaderLabel.Tag = StringTable.Get(547);
		descriptionHeaderLabel.Text = StringTable.Get(547);
		descriptionTextBox.Location = new Point(0, 20);
		descriptionTextBox.Margin = new Padding(8, 4, 4, 4);
		descriptionTextBox.Multiline = true;
		descriptionTextBox.Name = "";
		descriptionTextBox.ReadOnly = true;
		descriptionTextBox.ScrollBars = ScrollBars.Both;
		descriptionTextBox.Size = new Size(520, 57);
		descriptionTextBox.TabIndex = 23;
		descriptionTextBox.TabStop = false;
		descriptionTextBox.Tag = StringTable.Get(512);
		descriptionTextBox.Text = StringTable.Get(547);
		folderLinkLabel.Dock = DockStyle.Fill;
		folderLinkLabel.Location = new Point(64, 152);
		folderLinkLabel.Margin = new Padding(11, 0, 4, 0);
		folderLinkLabel.Name = "";
		folderLinkLabel.Size = new Size(517, 30);
		folderLinkLabel.TabIndex = 27;
		folderLinkLabel.TabStop = true;
		folderLinkLabel.Text = StringTable.Get(548);
		folderLinkLabel.LinkClicked += delegate(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (e.Link?.LinkData is string fileName)
			{
				try
				{
					KeyFileReader.OpenWithShell(fileName);
				}
				catch (Exception ex)
				{
					ErrorReporter.LogError(ex, StringTable.Get(532));
				}
			}
		};
		linkButtonPanel.Controls.Add(linkButton2);
		linkButtonPanel.Controls.Add(linkButton1);
		linkButtonPanel.Controls.Add(extraLinkButton);
		linkButtonPanel.Controls.Add(rtlLinkButton);
		linkButtonPanel.Location = new Point(57, 359);
		linkButtonPanel.Margin = new Padding(4);
		linkButtonPanel.Name = "";
		linkButtonPanel.Size = new Size(517, 69);
		linkButtonPanel.TabIndex = 33;
		linkButton2.FlatAppearance.BorderSize = 0;
		linkButton2.FlatAppearance.MouseDownBackColor = SystemColors.Control;
		linkButton2.FlatAppearance.MouseOverBackColor = SystemColors.Control;
		linkButton2.FlatStyle = FlatStyle.Flat;
		linkButton2.Image = Images.Image_Image;
		linkButton2.Location = new Point(160, 4);
		linkButton2.Margin = new Padding(4);
		linkButton2.Name = "";
		linkButton2.Size = new Size(155, 55);
		linkButton2.TabIndex = 32;
		linkButton2.Tag = StringTable.Get(549);
		linkButton2.UseVisualStyleBackColor = true;
		linkButton2.Click += OnLinkButtonClick;
		linkButton1.FlatAppearance.BorderSize = 0;
		linkButton1.FlatAppearance.MouseDownBackColor = SystemColors.Control;
		linkButton1.FlatAppearance.MouseOverBackColor = SystemColors.Control;
		linkButton1.FlatStyle = FlatStyle.Flat;
		linkButton1.Image = Images.Fit_to_Width_Image;
		linkButton1.Location = new Point(0, 4);
		linkButton1.Margin = new Padding(4);
		linkButton1.Name = "";
		linkButton1.Size = new Size(152, 55);
		linkButton1.TabIndex = 29;
		linkButton1.UseVisualStyleBackColor = true;
		linkButton1.Click += OnLinkButtonClick;
		extraLinkButton.FlatAppearance.BorderSize = 0;
		extraLinkButton.FlatAppearance.MouseDownBackColor = SystemColors.Control;
		extraLinkButton.FlatAppearance.MouseOverBackColor = SystemColors.Control;
		extraLinkButton.FlatStyle = FlatStyle.Flat;
		extraLinkButton.Image = Images.Fit_to_Visible_Image;
		extraLinkButton.Location = new Point(402, 4);
		extraLinkButton.Margin = new Padding(4);
		extraLinkButton.Name = "";
		extraLinkButton.Size = new Size(71, 55);
		extraLinkButton.TabIndex = 32;
		extraLinkButton.Tag = StringTable.Get(549);
		extraLinkButton.UseVisualStyleBackColor = true;
		extraLinkButton.Visible = false;
		extraLinkButton.Click += OnLinkButtonClick;
		rtlLinkButton.FlatAppearance.BorderSize = 0;
		rtlLinkButton.FlatAppearance.MouseDownBackColor = SystemColors.Control;
		rtlLinkButton.FlatAppearance.MouseOverBackColor = SystemColors.Control;
		rtlLinkButton.FlatStyle = FlatStyle.Flat;
		rtlLinkButton.Image = Images.button_star_12_Image;
		rtlLinkButton.Location = new Point(307, 4);
		rtlLinkButton.Margin = new Padding(4);
		rtlLinkButton.Name = "";
		rtlLinkButton.Size = new Size(71, 55);
		rtlLinkButton.TabIndex = 32;
		rtlLinkButton.Tag = StringTable.Get(549);
		rtlLinkButton.UseVisualStyleBackColor = true;
		rtlLinkButton.Click += OnLinkButtonClick;
		copyrightPanel.Controls.Add(badgePictureBox);
		copyrightPanel.Controls.Add(copyrightLabel);
		copyrightPanel.Dock = DockStyle.Fill;
		copyrightPanel.Location = new Point(57, 94);
		copyrightPanel.Margin = new Padding(4);
		copyrightPanel.Name = "";
		copyrightPanel.Size = new Size(524, 24);
		copyrightPanel.TabIndex = 35;
		badgePictureBox.Location = new Point(437, 0);
		badgePictureBox.Margin = new Padding(4, 6, 4, 4);
		badgePictureBox.Name = "";
		badgePictureBox.Padding = new Padding(0, 4, 0, 0);
		badgePictureBox.Size = new Size(65, 50);
		badgePictureBox.TabIndex = 34;
		badgePictureBox.TabStop = false;
		copyrightLabel.AutoSize = true;
		copyrightLabel.Location = new Point(4, 0);
		copyrightLabel.Margin = new Padding(8, 0, 4, 0);
		copyrightLabel.MaximumSize = new Size(0, 21);
		copyrightLabel.Name = "";
		copyrightLabel.Padding = new Padding(0, 5, 0, 0);
		copyrightLabel.Size = new Size(64, 21);
		copyrightLabel.TabIndex = 21;
		copyrightLabel.Text = StringTable.Get(550);
		copyrightLabel.TextAlign = ContentAlignment.BottomLeft;
		bottomPanel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		bottomPanel.Controls.Add(importLicenseButton);
		bottomPanel.Controls.Add(activateLicenseButton);
		bottomPanel.Controls.Add(closeButton);
		bottomPanel.Location = new Point(63, 437);
		bottomPanel.Margin = new Padding(4);
		bottomPanel.Name = "";
		bottomPanel.Size = new Size(525, 32);
		bottomPanel.TabIndex = 31;
		importLicenseButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
		importLicenseButton.AutoSize = true;
		importLicenseButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		importLicenseButton.Location = new Point(4, 2);
		importLicenseButton.Margin = new Padding(4);
		importLicenseButton.Name = "";
		importLicenseButton.Size = new Size(146, 26);
		importLicenseButton.TabIndex = 24;
		importLicenseButton.Tag = StringTable.Get(551);
		importLicenseButton.Text = StringTable.Get(552);
		importLicenseButton.Click += delegate
		{
			if (openLicenseDialog.ShowDialog() != DialogResult.OK)
			{
				return;
			}
			try
			{
				string refusal = CheckLicenseFile(openLicenseDialog.FileName, out byte[] array);
				if (refusal != null)
				{
					MessageBox.Show(refusal);
					return;
				}
				foreach (string item in FileSearch.EnumerateFiles(PathHelper.ResolvePath(SearchSettings.DataFolder), StringTable.Get(533)))
				{
					try
					{
						if (new FileInfo(item).Length == array.Length)
						{
							byte[] existing = File.ReadAllBytes(item);
							if (ByteComparer.Compare(array, existing, array.Length) == 0)
							{
								return;
							}
						}
					}
					catch (Exception ex)
					{
						ErrorReporter.LogError(ex, StringTable.Get(534));
					}
				}
				try
				{
					string fileName = Path.GetFileName(openLicenseDialog.FileName);
					ErrorReporter.LogInfo(StringTable.Get(535) + Path.Combine(PathHelper.ResolvePath(SearchSettings.DataFolder), fileName) + "'");
					File.WriteAllBytes(Path.Combine(PathHelper.ResolvePath(SearchSettings.DataFolder), fileName), array);
					ErrorReporter.LogInfo(StringTable.Get(536));
					Application.Exit();
					Process.Start(Application.ExecutablePath);
				}
				catch (Exception ex2)
				{
					ErrorReporter.LogError(ex2, StringTable.Get(537) + ex2.Message + "'");
					MessageBox.Show(ex2.Message, Messages.ErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
			catch (Exception ex3)
			{
				ErrorReporter.LogError(ex3, StringTable.Get(540));
				MessageBox.Show(ex3.Message);
			}
		};
		activateLicenseButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
		activateLicenseButton.AutoSize = true;
		activateLicenseButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		activateLicenseButton.Location = new Point(158, 2);
		activateLicenseButton.Margin = new Padding(4);
		activateLicenseButton.Name = "";
		activateLicenseButton.Size = new Size(146, 26);
		activateLicenseButton.TabIndex = 25;
		activateLicenseButton.Tag = StringTable.Get(618);
		activateLicenseButton.Text = StringTable.Get(619);
		activateLicenseButton.Click += delegate
		{
			using (ActivationDialog activation = new ActivationDialog())
			{
				activation.ShowDialog(this);
			}
		};
		closeButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		closeButton.DialogResult = DialogResult.Cancel;
		closeButton.Location = new Point(411, 0);
		closeButton.Margin = new Padding(4);
		closeButton.Name = "";
		closeButton.Size = new Size(111, 28);
		closeButton.TabIndex = 24;
		closeButton.Tag = StringTable.Get(553);
		closeButton.Text = StringTable.Get(554);
		openLicenseDialog.DefaultExt = StringTable.Get(555);
		openLicenseDialog.Filter = StringTable.Get(556);
		base.AutoScaleDimensions = new SizeF(8f, 16f);
		base.AutoScaleMode = AutoScaleMode.Font;
		base.ClientSize = new Size(596, 479);
		base.Controls.Add(tableLayoutPanel);
		base.Controls.Add(bottomPanel);
		base.FormBorderStyle = FormBorderStyle.FixedDialog;
		base.Margin = new Padding(4);
		base.MaximizeBox = false;
		base.MinimizeBox = false;
		base.Name = StringTable.Get(557);
		base.Padding = new Padding(12, 11, 12, 11);
		base.ShowIcon = false;
		base.ShowInTaskbar = false;
		base.StartPosition = FormStartPosition.CenterParent;
		Text = StringTable.Get(557);
		tableLayoutPanel.ResumeLayout(false);
		((ISupportInitialize)logoPictureBox).EndInit();
		licensePanel.ResumeLayout(false);
		licensePanel.PerformLayout();
		descriptionPanel.ResumeLayout(false);
		descriptionPanel.PerformLayout();
		linkButtonPanel.ResumeLayout(false);
		copyrightPanel.ResumeLayout(false);
		copyrightPanel.PerformLayout();
		((ISupportInitialize)badgePictureBox).EndInit();
		bottomPanel.ResumeLayout(false);
		bottomPanel.PerformLayout();
		ResumeLayout(false);
	}

	void IFilterDialog.ExportTexts(StringTableLogger logger) { SaveTranslations(logger); }
	void IFilterDialog.ApplyTexts(Dictionary<string, string> strings) { ApplyTranslations(strings); }
}
