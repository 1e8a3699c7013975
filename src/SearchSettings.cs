/*
 * Keeps the application's user settings in one lazily created instance and moves them to and from
 * an XML file in a data folder. The data folder is resolved once per process: a subfolder of the
 * application folder when DetectPortableInstall reports true and a write probe there succeeds,
 * otherwise a per-user application-data folder. Current creates the instance, runs LoadSettings,
 * which seeds extension sets from a text file and then overlays values found in the XML, and then
 * ensures the special profiles exist. SaveSettings writes the state back, omitting many values
 * that equal a default, then attaches a dated stamp through FileCleaner and prunes old candidate
 * files. Static caches (current, dataFolder, configFilePath, portableInstall) are shared by all
 * callers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using DuplicateSearcher.Enums;

/// <summary>
/// Instance members hold one settings snapshot; static members locate the data folder and config
/// files and cache those choices for the process.
/// </summary>
internal sealed class SearchSettings
{
	/// <summary>
	/// Backing field for Current; assigned on first access and reused after that.
	/// </summary>
	private static SearchSettings current;

	private bool portableLayout;

	private bool keepOnTop;

	private bool autoCheckUpdates;

	private bool confirmDelete;

	private bool expandAll;

	private DateTime lastRunDate;

	private bool compactView;

	private bool useRelativePaths;

	private int zoomLevel;

	/// <summary>
	/// Stays null unless LoadSettings finds a bounds attribute with exactly four integer parts, so
	/// callers can tell a saved rectangle from none.
	/// </summary>
	private Rectangle? windowBounds;

	/// <summary>
	/// LoadSettings only ever sets this to Maximized; otherwise it remains null.
	/// </summary>
	private FormWindowState? windowState;

	private bool showHiddenFiles;

	private bool showPreviews;

	private bool skipSystemFiles;

	private bool verboseLog;

	/// <summary>
	/// Path cached by DataFolder. GetConfigFilePath and GetConfigCandidates read the field directly
	/// and use an empty string while it is null, which produces paths relative to the working
	/// directory.
	/// </summary>
	private static string dataFolder;

	/// <summary>
	/// Computed on the first GetConfigFilePath call and kept, so it reflects whatever dataFolder
	/// held at that moment.
	/// </summary>
	private static string configFilePath;

	public const string ProductName = "Duplicate Files Search & Link";

	private string lastFolderOne = string.Empty;

	private string lastFolderTwo = string.Empty;

	private string lastFolderThree = string.Empty;

	private bool searchSubfolders = true;

	private bool showFileSizes = true;

	private bool sortAscending = true;

	public object[] ExtraArgs = Array.Empty<object>();

	private string filterText = string.Empty;

	private string sourceFolder = string.Empty;

	/// <summary>
	/// SaveSettings writes one child element per entry in list order; LoadSettings replaces the
	/// whole list and drops blank entries.
	/// </summary>
	public List<string> RecentFolders = new List<string>();

	/// <summary>
	/// Saved on every SaveSettings call; LoadSettings keeps this initial value when the attribute
	/// is missing.
	/// </summary>
	public string UpdateServer = StringTable.Get(148);

	private string targetFolder = string.Empty;

	/// <summary>
	/// Stream name that FileCleaner uses, together with the config path, to write and read the
	/// date-and-offset stamp.
	/// </summary>
	private readonly string layoutStreamName = StringTable.Get(260);

	/// <summary>
	/// Keys come from SetFolderSize with a suffix appended. Entries are saved inside the window
	/// element, so they are written only while MainWindow.Instance exists.
	/// </summary>
	private Dictionary<string, Size> folderSizes = new Dictionary<string, Size>();

	private string lastOutputPath = string.Empty;

	/// <summary>
	/// Tri-state cache for DetectPortableInstall: null means detection has not run yet.
	/// </summary>
	private static bool? portableInstall;

	private ScanSettings matchRules = new ScanSettings();

	public string LastFolderOne
	{
		get
		{
			return this.lastFolderOne;
		}
		set
		{
			this.lastFolderOne = value;
		}
	}

	public string LastFolderTwo
	{
		get
		{
			return this.lastFolderTwo;
		}
		set
		{
			this.lastFolderTwo = value;
		}
	}

	public string LastFolderThree
	{
		get
		{
			return this.lastFolderThree;
		}
		set
		{
			this.lastFolderThree = value;
		}
	}

	/// <summary>
	/// Only LoadSettings assigns this, from the saved attribute, keeping the current value when the
	/// attribute is missing.
	/// </summary>
	public bool PortableLayout
	{
		get
		{
			return this.portableLayout;
		}
		private set
		{
			this.portableLayout = value;
		}
	}

	public bool SearchSubfolders
	{
		get
		{
			return this.searchSubfolders;
		}
		set
		{
			this.searchSubfolders = value;
		}
	}

	public bool ShowFileSizes
	{
		get
		{
			return this.showFileSizes;
		}
		set
		{
			this.showFileSizes = value;
		}
	}

	public bool KeepOnTop
	{
		get
		{
			return this.keepOnTop;
		}
		set
		{
			this.keepOnTop = value;
		}
	}

	public bool AutoCheckUpdates
	{
		get
		{
			return this.autoCheckUpdates;
		}
		set
		{
			this.autoCheckUpdates = value;
		}
	}

	public bool ConfirmDelete
	{
		get
		{
			return this.confirmDelete;
		}
		set
		{
			this.confirmDelete = value;
		}
	}

	public bool SortAscending
	{
		get
		{
			return this.sortAscending;
		}
		set
		{
			this.sortAscending = value;
		}
	}

	public bool ExpandAll
	{
		get
		{
			return this.expandAll;
		}
		set
		{
			this.expandAll = value;
		}
	}

	public DateTime LastRunDate
	{
		get
		{
			return this.lastRunDate;
		}
		set
		{
			this.lastRunDate = value;
		}
	}

	public bool CompactView
	{
		get
		{
			return this.compactView;
		}
		set
		{
			this.compactView = value;
		}
	}

	public bool UseRelativePaths
	{
		get
		{
			return this.useRelativePaths;
		}
		set
		{
			this.useRelativePaths = value;
		}
	}

	public string FilterText
	{
		get
		{
			return this.filterText;
		}
		set
		{
			this.filterText = value;
		}
	}

	public string SourceFolder
	{
		get
		{
			return this.sourceFolder;
		}
		set
		{
			this.sourceFolder = value;
		}
	}

	public string TargetFolder
	{
		get
		{
			return this.targetFolder;
		}
		set
		{
			this.targetFolder = value;
		}
	}

	public int ZoomLevel
	{
		get
		{
			return this.zoomLevel;
		}
		set
		{
			this.zoomLevel = value;
		}
	}

	public Rectangle? WindowBounds
	{
		get
		{
			return this.windowBounds;
		}
		set
		{
			this.windowBounds = value;
		}
	}

	public FormWindowState? WindowState
	{
		get
		{
			return this.windowState;
		}
		set
		{
			this.windowState = value;
		}
	}

	private Dictionary<string, Size> FolderSizes
	{
		get
		{
			return this.folderSizes;
		}
		set
		{
			this.folderSizes = value;
		}
	}

	public bool ShowHiddenFiles
	{
		get
		{
			return this.showHiddenFiles;
		}
		set
		{
			this.showHiddenFiles = value;
		}
	}

	public bool ShowPreviews
	{
		get
		{
			return this.showPreviews;
		}
		set
		{
			this.showPreviews = value;
		}
	}

	public string LastOutputPath
	{
		get
		{
			return this.lastOutputPath;
		}
		set
		{
			this.lastOutputPath = value;
		}
	}

	/// <summary>
	/// Assigned by the constructor and by LoadSettings; a missing attribute in the file reads as
	/// false.
	/// </summary>
	public bool SkipSystemFiles
	{
		get
		{
			return this.skipSystemFiles;
		}
		private set
		{
			this.skipSystemFiles = value;
		}
	}

	public bool VerboseLog
	{
		get
		{
			return this.verboseLog;
		}
		set
		{
			this.verboseLog = value;
		}
	}

	public ScanSettings MatchRules
	{
		get
		{
			return this.matchRules;
		}
		set
		{
			this.matchRules = value;
		}
	}

	/// <summary>
	/// Looks at two folders under ApplicationData. When only the second exists, it is moved to the
	/// first name and the first is returned if the move worked; if the move throws, the error is
	/// logged and the second path is returned. In every other case the first path is returned,
	/// whether or not it exists, and nothing is created here.
	/// </summary>
	public static string AppDataFolderPath
	{
		get
		{
			string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringTable.Get(153));
			string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringTable.Get(154));
			if (Directory.Exists(path) && !Directory.Exists(folder))
			{
				try
				{
					Directory.Move(path, folder);
					if (Directory.Exists(folder))
					{
						return folder;
					}
				}
				catch (Exception ex)
				{
					ErrorReporter.Log(ex, StringTable.Get(155));
				}
				return path;
			}
			return folder;
		}
	}

	/// <summary>
	/// Result is cached after the first call. A non-empty path from AppDirectories.GetFilePath for
	/// the first lookup means true at once. Otherwise the answer is true only when the application
	/// folder is outside Program Files and the second lookup finds nothing; under Program Files, or
	/// if the check throws, it is false.
	/// </summary>
	public static bool DetectPortableInstall()
	{
		if (portableInstall.HasValue)
		{
			return portableInstall.Value;
		}
		bool portable = false;
		if (StringUtil.HasText(AppDirectories.GetFilePath(StringTable.Get(156), false)))
		{
			portableInstall = true;
			return true;
		}
		try
		{
			if (!AppDirectories.ApplicationFolder.IsUnder(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), false))
			{
				portable = !StringUtil.HasText(AppDirectories.GetFilePath(StringTable.Get(157), false));
			}
		}
		catch (Exception ex)
		{
			ErrorReporter.Log(ex, StringTable.Get(158));
		}
		portableInstall = portable;
		return portable;
	}

	/// <summary>
	/// Resolves the folder once and caches it as a string; each call returns a new PathHelper built
	/// from that string.
	/// </summary>
	public static PathHelper DataFolder
	{
		get
		{
			if (dataFolder == null && DetectPortableInstall())
			{
				// Only tried when nothing is cached and DetectPortableInstall is true; after one
				// attempt the cache is filled either way, so the probe does not repeat.
				PathHelper folder = AppDirectories.ApplicationFolder.Combine(StringTable.Get(99));
				try
				{
					Directory.CreateDirectory(PathHelper.GetPath(folder));
					// Write probe: creates a uniquely named file with DeleteOnClose, so disposing
					// the empty using block removes it. Any failure to create the folder or the
					// file sends control to the catch, which falls back to the application-data
					// folder below.
					using (FileStream fileStream = new FileStream(PathHelper.GetPath(folder.Combine(Guid.NewGuid().ToString())), FileMode.Create, FileAccess.ReadWrite, FileShare.None, 8, FileOptions.DeleteOnClose))
					{
					}
					dataFolder = PathHelper.GetPath(folder);
				}
				catch (Exception)
				{
					dataFolder = null;
				}
			}
			if (dataFolder == null)
			{
				dataFolder = AppDataFolderPath;
			}
			return PathHelper.FromPath(dataFolder);
		}
	}

	public static string GetConfigFilePath()
	{
		if (configFilePath == null)
		{
			configFilePath = Path.Combine(dataFolder ?? string.Empty, StringTable.Get(159));
		}
		return configFilePath;
	}

	/// <summary>
	/// Five alternative file names in the same folder. LoadSettings reads the first one that exists
	/// when the main file is missing, and SaveSettings deletes any of them whose last write is
	/// older than 120 days.
	/// </summary>
	public static string[] GetConfigCandidates()
	{
		string folder = dataFolder ?? string.Empty;
		return new string[5]
		{
			Path.Combine(folder, StringTable.Get(160)),
			Path.Combine(folder, StringTable.Get(161)),
			Path.Combine(folder, StringTable.Get(162)),
			Path.Combine(folder, StringTable.Get(163)),
			Path.Combine(folder, StringTable.Get(164))
		};
	}

	/// <summary>
	/// Builds the whole XML tree in memory before creating the folder and writing the file, so an
	/// exception while building leaves the existing file as it was. Many values are written only
	/// when they differ from a default, and LoadSettings keeps or resets fields to match when an
	/// attribute is absent.
	/// </summary>
	public void SaveSettings()
	{
		string path = GetConfigFilePath();
		// Fresh instance that is not loaded from disk; it only supplies the initializer value of
		// ShowFileSizes for comparison.
		SearchSettings defaults = new SearchSettings();
		try
		{
			IFormatProvider invariantCulture = CultureInfo.InvariantCulture;
			XElement root = new XElement(StringTable.Get(165));
			// LoadSettings treats a file without this version attribute specially: profiles whose
			// ChunkSize is exactly 250 get SearchProfile.DefaultChunkSize.
			XmlUtil.SetString(root, StringTable.Get(70), string.Format(StringTable.Get(7), Launcher.AssemblyVersion));
			// The window element, and with it the last folders, the font index and the folder
			// sizes, is written only while a main window exists; LoadSettings reads it back under
			// the same condition.
			if (MainWindow.Instance != null)
			{
				XElement windowElement = new XElement(StringTable.Get(166));
				root.Add(windowElement);
				Rectangle rectangle;
				// When the window is maximized, the restore bounds are saved and maximized is
				// recorded as a separate attribute, so LoadSettings restores both the normal
				// rectangle and the state.
				if (MainWindow.Instance.WindowState == FormWindowState.Maximized)
				{
					windowElement.Add(new XAttribute(StringTable.Get(167), StringTable.Get(168)));
					rectangle = MainWindow.Instance.RestoreBounds;
				}
				else
				{
					rectangle = MainWindow.Instance.Bounds;
				}
				// LoadSettings splits this value on commas and accepts it only with exactly four
				// integer parts in the order left, top, width, height.
				windowElement.Add(new XAttribute(StringTable.Get(169), string.Format(invariantCulture, StringTable.Get(170), rectangle.Left, rectangle.Top, rectangle.Width, rectangle.Height)));
				if (StringUtil.HasText(LastFolderOne))
				{
					windowElement.Add(new XAttribute(StringTable.Get(171), LastFolderOne));
				}
				if (StringUtil.HasText(LastFolderTwo))
				{
					windowElement.Add(new XAttribute(StringTable.Get(172), LastFolderTwo));
				}
				if (StringUtil.HasText(LastFolderThree))
				{
					windowElement.Add(new XAttribute(StringTable.Get(173), LastFolderThree));
				}
				int fontIndex = MainWindow.Instance.GetCurrentFontIndex();
				// An index of zero or below is omitted; LoadSettings reads a missing attribute as
				// 0 into ZoomLevel.
				if (fontIndex > 0)
				{
					windowElement.Add(new XAttribute(StringTable.Get(174), fontIndex.ToString(CultureInfo.InvariantCulture)));
				}
				if (FolderSizes.Count > 0)
				{
					XElement sizesElement = new XElement(StringTable.Get(175));
					windowElement.Add(sizesElement);
					foreach (KeyValuePair<string, Size> folderSize in FolderSizes)
					{
						XElement sizeElement = new XElement(StringTable.Get(176));
						sizesElement.Add(sizeElement);
						sizeElement.Add(new XAttribute(StringTable.Get(177), folderSize.Key));
						// LoadSettings splits this value on commas and parses each part, with 0
						// for any part that fails.
						sizeElement.Add(new XAttribute(StringTable.Get(47), string.Format(invariantCulture, StringTable.Get(178), folderSize.Value.Width, folderSize.Value.Height)));
					}
				}
			}
			if (StringUtil.HasText(LastOutputPath))
			{
				root.Add(new XElement(StringTable.Get(179), LastOutputPath));
			}
			XmlUtil.SetBoolUnlessDefault(root, StringTable.Get(180), PortableLayout);
			XmlUtil.SetBoolUnlessDefault(root, StringTable.Get(181), SearchSubfolders);
			// Always written; on load the value is passed through MathUtil.Clamp with 1 and 100.
			root.Add(new XAttribute(StringTable.Get(182), MatchRules.RefreshPercent));
			// Written only when it differs from the initializer value true; LoadSettings keeps its
			// current value when the attribute is absent.
			if (ShowFileSizes != defaults.ShowFileSizes)
			{
				XmlUtil.SetBool(root, StringTable.Get(183), ShowFileSizes);
			}
			// LoadSettings reads this with DateTime.TryParse; a missing or unparseable value
			// leaves LastRunDate at default(DateTime).
			if (!DateUtil.IsEmpty(LastRunDate))
			{
				root.Add(new XAttribute(StringTable.Get(184), LastRunDate.ToShortDateString()));
			}
			if (StringUtil.HasText(TargetFolder))
			{
				root.Add(new XAttribute(StringTable.Get(185), TargetFolder));
			}
			XmlUtil.SetString(root, "UpdateServer", UpdateServer);
			// The defaults given here pair with the loader: flags read through ReadFlag become
			// false when missing, and SortAscending and ExpandAll keep their initializer values
			// when missing.
			XmlUtil.SetBoolUnlessDefault(root, StringTable.Get(186), VerboseLog, false);
			XmlUtil.SetBoolUnlessDefault(root, StringTable.Get(187), SkipSystemFiles, false);
			XmlUtil.SetBoolUnlessDefault(root, StringTable.Get(188), KeepOnTop, false);
			XmlUtil.SetBoolUnlessDefault(root, StringTable.Get(189), AutoCheckUpdates, false);
			XmlUtil.SetBoolUnlessDefault(root, StringTable.Get(190), ConfirmDelete, false);
			XmlUtil.SetBoolUnlessDefault(root, StringTable.Get(191), SortAscending, true);
			XmlUtil.SetBoolUnlessDefault(root, StringTable.Get(192), ExpandAll, false);
			XmlUtil.SetBoolUnlessDefault(root, StringTable.Get(193), UseRelativePaths, false);
			XElement rulesElement = new XElement(StringTable.Get(194));
			root.Add(rulesElement);
			XElement profilesElement = new XElement(StringTable.Get(195));
			rulesElement.Add(profilesElement);
			// Used only to supply the IncludeAll default for the comparison at the end of each
			// profile.
			SearchProfile defaultProfile = new SearchProfile(true);
			// The default profile carries a marker attribute and no name; LoadSettings recognizes
			// it by that marker and overlays it onto Profiles.DefaultProfile. Other profiles carry
			// their name, their kind when it is not Normal, and a marker when they are active.
			foreach (SearchProfile profile in MatchRules.Profiles.ProfilesWithDefault())
			{
				XElement profileElement = new XElement(StringTable.Get(196));
				profilesElement.Add(profileElement);
				if (profile.IsDefault)
				{
					XmlUtil.SetBool(profileElement, StringTable.Get(197), true);
				}
				else
				{
					profileElement.Add(new XAttribute(StringTable.Get(177), profile.Name));
					if (profile.Kind != ProfileKind.Normal)
					{
						XmlUtil.SetInt(profileElement, StringTable.Get(198), (int)profile.Kind);
					}
					if (MatchRules.ActiveProfile == profile)
					{
						XmlUtil.SetBool(profileElement, StringTable.Get(199), true);
					}
				}
				// Pattern arrays are joined with '|' and ReadProfile splits them on the same
				// character; empty arrays are omitted so that loading keeps the profile's existing
				// value.
				if (profile.IncludeFiles.Length != 0)
				{
					profileElement.Add(new XAttribute(StringTable.Get(200), StringUtil.Join(profile.IncludeFiles, "|")));
				}
				if (profile.IncludeNames.Length != 0)
				{
					profileElement.Add(new XAttribute(StringTable.Get(201), StringUtil.Join(profile.IncludeNames, "|")));
				}
				if (profile.ExcludeNames.Length != 0)
				{
					profileElement.Add(new XAttribute(StringTable.Get(202), StringUtil.Join(profile.ExcludeNames, "|")));
				}
				// A MinSize of 0 and a MaxSize of long.MaxValue are left out; ReadProfile then
				// keeps the profile's own values.
				if (profile.MinSize > 0L)
				{
					XmlUtil.SetLong(profileElement, StringTable.Get(203), profile.MinSize);
				}
				if (profile.MaxSize < long.MaxValue)
				{
					XmlUtil.SetLong(profileElement, StringTable.Get(204), profile.MaxSize);
				}
				XmlUtil.SetBool(profileElement, StringTable.Get(205), profile.IncludeSubfolders);
				XmlUtil.SetBool(profileElement, StringTable.Get(206), profile.IncludeSystem);
				XmlUtil.SetBool(profileElement, StringTable.Get(207), profile.IncludeHidden);
				XmlUtil.SetBool(profileElement, StringTable.Get(208), profile.VerifyContent);
				// ReadProfile splits these folder lists on ';'.
				if (!EnumerableUtil.IsNullOrEmpty<string>(profile.IncludeFolders))
				{
					profileElement.Add(new XAttribute(StringTable.Get(209), FolderList.Join(profile.IncludeFolders)));
				}
				if (!EnumerableUtil.IsNullOrEmpty<string>(profile.ExcludeFolders))
				{
					profileElement.Add(new XAttribute(StringTable.Get(210), FolderList.Join(profile.ExcludeFolders)));
				}
				XmlUtil.SetBool(profileElement, StringTable.Get(211), profile.IncludeLinks);
				XmlUtil.SetBool(profileElement, StringTable.Get(212), profile.SkipDuplicates);
				XmlUtil.SetBool(profileElement, StringTable.Get(213), profile.SkipUnique);
				XmlUtil.SetBool(profileElement, StringTable.Get(214), profile.UseCache);
				XmlUtil.SetBool(profileElement, StringTable.Get(215), profile.Recurse);
				XmlUtil.SetBool(profileElement, StringTable.Get(216), profile.IncludeEmpty);
				XmlUtil.SetBool(profileElement, StringTable.Get(217), profile.Parallel);
				XmlUtil.SetInt(profileElement, StringTable.Get(218), profile.ThreadCount);
				// Written as the enum name. ReadProfile accepts "1" or one of two names, ignoring
				// case, and leaves HashMode unchanged for anything else.
				XmlUtil.SetString(profileElement, StringTable.Get(219), profile.HashMode.ToString());
				XmlUtil.SetBool(profileElement, StringTable.Get(220), profile.UseHashCache);
				XmlUtil.SetInt(profileElement, StringTable.Get(221), profile.ChunkSize);
				// Written as the enum name; ReadProfile recognizes three algorithm names and keeps
				// the current algorithm for any other value.
				XmlUtil.SetString(profileElement, StringTable.Get(222), profile.HashAlgorithm.ToString());
				XmlUtil.SetBoolUnlessDefault(profileElement, StringTable.Get(223), profile.IncludeAll, defaultProfile.IncludeAll);
			}
			XElement viewElement = new XElement(StringTable.Get(224));
			XmlUtil.SetBool(viewElement, StringTable.Get(225), ShowPreviews);
			XmlUtil.SetBool(viewElement, StringTable.Get(226), ShowHiddenFiles);
			root.Add(viewElement);
			XElement drivesElement = new XElement(StringTable.Get(227));
			// Each entry becomes a child element with the key as an attribute and the value as its
			// text. LoadSettings drops entries whose text or key is blank.
			foreach (KeyValuePair<string, string> drive in MatchRules.DriveLetters)
			{
				drivesElement.Add(new XElement(StringTable.Get(228), new object[2]
				{
					new XAttribute(StringTable.Get(229), drive.Key),
					drive.Value
				}));
			}
			root.Add(drivesElement);
			XElement ssdElement = new XElement(StringTable.Get(230));
			foreach (KeyValuePair<string, bool> ssd in MatchRules.SsdOverrides)
			{
				// The layout here is the reverse of the drive entries: the key is the element text
				// and the boolean is the attribute.
				ssdElement.Add(new XElement("D", new object[2]
				{
					new XAttribute(StringTable.Get(231), ssd.Value),
					ssd.Key
				}));
			}
			root.Add(ssdElement);
			if (RecentFolders.Count > 0)
			{
				XElement recentElement = new XElement(StringTable.Get(232));
				foreach (string folder in RecentFolders)
				{
					recentElement.Add(new XElement(StringTable.Get(233), folder));
				}
				root.Add(recentElement);
			}
			XDocument document = new XDocument(new XDeclaration(StringTable.Get(234), StringTable.Get(235), null), new object[1]
			{
				root
			});
			// The data folder is created just before the write so that Save does not fail on a
			// missing directory.
			Directory.CreateDirectory(PathHelper.GetPath(DataFolder));
			document.Save(path);
			// Writing the stamp and pruning are best-effort: failures are swallowed, and the
			// settings file already saved stays valid.
			try
			{
				// Stamp is today's date in format 58, a separator and MatchRules.Offset.
				// LoadSettings splits it on ',' into exactly two parts and restores Offset only
				// when the date equals today and the number is positive. For example, a stamp
				// written today with Offset 5 restores 5 later the same day, while yesterday's
				// stamp is ignored.
				string dir = DateTime.Today.ToString(StringTable.Get(58), CultureInfo.CurrentCulture) + StringTable.Get(236) + MatchRules.Offset.ToString(CultureInfo.CurrentCulture);
				FileCleaner.WriteStream(path, layoutStreamName, dir);
				foreach (string candidate in GetConfigCandidates().Where(File.Exists))
				{
					// Candidates whose last write is more than 120 days old are deleted; newer
					// ones stay as fallbacks for LoadSettings.
					if ((DateTime.Now - File.GetLastWriteTime(candidate)).TotalDays > 120.0)
					{
						FileCleaner.TryDeleteFile(candidate);
					}
				}
			}
			catch (Exception)
			{
			}
		}
		catch (Exception ex)
		{
			// Any failure while building or saving is logged and shown to the user in a message
			// box; the method does not rethrow.
			ErrorReporter.Log(StringTable.Get(75) + ex.Message + StringTable.Get(237));
			MessageBox.Show(ex.Message);
		}
	}

	/// <summary>
	/// Order matters: the extension sets are built first, even when no settings file exists, and
	/// only then is the XML overlaid. Each value present in the file replaces the current one. Most
	/// missing values keep the current value, but ReadFlag fields and TargetFolder are reset.
	/// </summary>
	private void LoadSettings()
	{
		this.LoadExtensionLists();
		// Default extensions are merged without overriding the user's lists: included defaults
		// skip anything the user excluded, excluded defaults skip anything the user included, and
		// skipped defaults skip both. Except compares exact strings, so the defaults must be in
		// the lowercase dotted form that NormalizeExtension produces for this filtering to match.
		string[] includeDefaults = DefaultExtensions.IncludedList.Except(MatchRules.ExcludeExtensions).ToArray();
		string[] excludeDefaults = DefaultExtensions.ExcludedList.Except(MatchRules.IncludeExtensions).ToArray();
		string[] skipDefaults = DefaultExtensions.SkippedList.Except(MatchRules.IncludeExtensions).Except(MatchRules.ExcludeExtensions).ToArray();
		CollectionUtil.AddRange<string>(MatchRules.IncludeExtensions, includeDefaults);
		CollectionUtil.AddRange<string>(MatchRules.ExcludeExtensions, excludeDefaults);
		CollectionUtil.AddRange<string>(MatchRules.SkipExtensions, skipDefaults);
		// With no data folder the defaults built above are all that is kept.
		if (!Directory.Exists(PathHelper.GetPath(DataFolder)))
		{
			return;
		}
		string configPath = GetConfigFilePath();
		if (!File.Exists(configPath))
		{
			// Falls back to the first candidate that exists; if there is none, EmptyIfNull gives
			// an empty path and the check below returns.
			configPath = StringUtil.EmptyIfNull(GetConfigCandidates().FirstOrDefault(File.Exists));
		}
		if (!File.Exists(configPath))
		{
			return;
		}
		try
		{
			IFormatProvider invariantCulture = CultureInfo.InvariantCulture;
			XmlDocument document = new XmlDocument();
			// With no resolver, the document is loaded without fetching any external resources it
			// references.
			document.XmlResolver = null;
			document.Load(configPath);
			XmlElement root = document[StringTable.Get(165)];
			// A file without the expected root element is ignored and the defaults stay in place.
			if (root == null)
			{
				return;
			}
			// Null for files without a version attribute; checked after the profiles are read.
			string version = root.Attributes[StringTable.Get(70)]?.Value;
			XmlElement windowElement = root[StringTable.Get(166)];
			if (windowElement != null && MainWindow.Instance != null)
			{
				ZoomLevel = ReadIntAttribute(windowElement.Attributes[StringTable.Get(174)], 0);
				XmlAttribute boundsAttribute = windowElement.Attributes[StringTable.Get(169)];
				if (boundsAttribute != null)
				{
					// For example "10,20,800,600" becomes Rectangle(10,20,800,600). A value with
					// three parts is ignored, and a non-integer part is logged while WindowBounds
					// stays null.
					string[] parts = boundsAttribute.Value.Split(',');
					if (parts.Length == 4)
					{
						try
						{
							WindowBounds = new Rectangle(int.Parse(parts[0], invariantCulture), int.Parse(parts[1], invariantCulture), int.Parse(parts[2], invariantCulture), int.Parse(parts[3], invariantCulture));
						}
						catch (Exception ex)
						{
							ErrorReporter.Log(StringTable.Get(75) + ex.Message + StringTable.Get(238));
						}
					}
				}
				if (windowElement.Attributes[StringTable.Get(167)]?.Value == StringTable.Get(168))
				{
					WindowState = FormWindowState.Maximized;
				}
				// The ?? keeps the current value when the attribute is missing.
				LastFolderOne = windowElement.Attributes[StringTable.Get(171)]?.Value ?? LastFolderOne;
				LastFolderTwo = windowElement.Attributes[StringTable.Get(172)]?.Value ?? LastFolderTwo;
				LastFolderThree = windowElement.Attributes[StringTable.Get(173)]?.Value ?? LastFolderThree;
				foreach (XmlElement sizeElement in EnumerableUtil.OfType<XmlElement>(windowElement.SelectNodes(StringTable.Get(239))))
				{
					string key = sizeElement.Attributes[StringTable.Get(177)]?.Value ?? string.Empty;
					XmlAttribute sizeAttribute = sizeElement.Attributes[StringTable.Get(47)];
					// A missing size attribute gives {0,0}. "300" gives Size(300,0) through
					// ElementAtOrDefault, and "a,40" gives Size(0,40) through ParseIntOrZero. Keys
					// are stored as saved, suffix included, and a repeated key overwrites the
					// earlier one.
					int[] values = (sizeAttribute == null) ? null : sizeAttribute.Value.Split(',').Select(ParseIntOrZero).ToArray();
					values = values ?? new int[2];
					FolderSizes[key] = new Size(values.FirstOrDefault(), values.ElementAtOrDefault(1));
				}
			}
			LastOutputPath = root[StringTable.Get(179)]?.InnerText ?? LastOutputPath;
			PortableLayout = ReadBool(root.Attributes[StringTable.Get(180)], PortableLayout);
			SearchSubfolders = ReadBool(root.Attributes[StringTable.Get(181)], SearchSubfolders);
			XmlAttribute refreshAttribute = root.Attributes[StringTable.Get(182)];
			if (refreshAttribute != null)
			{
				// An unparseable value keeps the current percentage, which is then clamped as
				// well.
				MatchRules.RefreshPercent = ReadIntAttribute(refreshAttribute, MatchRules.RefreshPercent);
				MatchRules.RefreshPercent = MathUtil.Clamp(1, MatchRules.RefreshPercent, 100);
			}
			ShowFileSizes = ReadBool(root.Attributes[StringTable.Get(183)], ShowFileSizes);
			DateTime.TryParse(root.Attributes[StringTable.Get(184)]?.Value, out var lastRun);
			// A missing or unparseable date leaves default(DateTime) because TryParse zeroes its
			// out value.
			LastRunDate = lastRun;
			// Unlike most fields, a missing attribute resets TargetFolder to empty rather than
			// keeping its value.
			TargetFolder = root.Attributes[StringTable.Get(185)]?.Value ?? string.Empty;
			UpdateServer = root.Attributes["UpdateServer"]?.Value ?? UpdateServer;
			// ReadFlag turns a missing attribute into false, so these flags do not keep their
			// prior values.
			VerboseLog = ReadFlag(root.Attributes[StringTable.Get(186)]);
			AutoCheckUpdates = ReadFlag(root.Attributes[StringTable.Get(189)]);
			KeepOnTop = ReadFlag(root.Attributes[StringTable.Get(188)]);
			SkipSystemFiles = ReadFlag(root.Attributes[StringTable.Get(187)]);
			ConfirmDelete = ReadFlag(root.Attributes[StringTable.Get(190)]);
			UseRelativePaths = ReadFlag(root.Attributes[StringTable.Get(193)]);
			SortAscending = ReadBool(root.Attributes[StringTable.Get(191)], SortAscending);
			ExpandAll = ReadBool(root.Attributes[StringTable.Get(192)], ExpandAll);
			XmlElement rulesElement = root[StringTable.Get(194)];
			if (rulesElement != null)
			{
				SearchProfile defaultProfile = MatchRules.Profiles.DefaultProfile;
				// Attributes placed directly on the rules element are overlaid onto the default
				// profile first; a child marked as default is then overlaid again, so both file
				// layouts load.
				this.ReadProfile(rulesElement, defaultProfile);
				foreach (XmlElement profileElement in EnumerableUtil.OfType<XmlElement>(rulesElement.SelectNodes(StringTable.Get(240))))
				{
					if (profileElement.Attributes[StringTable.Get(197)] != null)
					{
						this.ReadProfile(profileElement, defaultProfile);
						continue;
					}
					// Named profiles are created fresh; ReadProfile returns null for an element
					// without a usable name, and that element is skipped.
					SearchProfile profile = this.ReadProfile(profileElement, null);
					if (profile == null)
					{
						continue;
					}
					// If AddProfile throws, Kind and the active marker are not applied; the error
					// is logged and only this profile is skipped.
					try
					{
						MatchRules.Profiles.AddProfile(profile);
						profile.Kind = (ProfileKind)ReadIntAttribute(profileElement.Attributes[StringTable.Get(198)], 0);
						if (profileElement.Attributes[StringTable.Get(199)] != null)
						{
							MatchRules.ActiveProfile = profile;
						}
					}
					catch (Exception ex2)
					{
						ErrorReporter.Log(StringTable.Get(75) + ex2.Message + StringTable.Get(241));
					}
				}
				// Only for files without a version attribute: a ChunkSize of exactly 250 is
				// replaced by SearchProfile.DefaultChunkSize; other values stay.
				if (StringUtil.IsEmpty(version))
				{
					foreach (SearchProfile existing in MatchRules.Profiles.AllProfiles)
					{
						if (existing.ChunkSize == 250)
						{
							existing.ChunkSize = SearchProfile.DefaultChunkSize;
						}
					}
				}
				// Rule-level pattern lists on the rules element replace MatchRules' lists only
				// when the attribute exists.
				string[] patterns = rulesElement.Attributes[StringTable.Get(200)]?.Value?.Split(new char[1] { '|' });
				MatchRules.IncludeFiles = patterns ?? MatchRules.IncludeFiles;
				patterns = rulesElement.Attributes[StringTable.Get(201)]?.Value?.Split(new char[1] { '|' });
				MatchRules.IncludeNames = patterns ?? MatchRules.IncludeNames;
				patterns = rulesElement.Attributes[StringTable.Get(202)]?.Value?.Split(new char[1] { '|' });
				MatchRules.ExcludeNames = patterns ?? MatchRules.ExcludeNames;
			}
			XmlElement viewElement = root[StringTable.Get(224)];
			if (viewElement != null)
			{
				ShowPreviews = ReadBool(viewElement.Attributes[StringTable.Get(225)], ShowPreviews);
				ShowHiddenFiles = ReadBool(viewElement.Attributes[StringTable.Get(226)], ShowHiddenFiles);
			}
			XmlElement drivesElement = root[StringTable.Get(227)];
			if (drivesElement != null)
			{
				// Replaces the whole dictionary. A repeated key makes ToDictionary throw; the
				// outer catch logs it, and the sections after this point are not loaded.
				MatchRules.DriveLetters = drivesElement.ChildNodes.OfType<XmlElement>()
					.Where(node => node.Name == StringTable.Get(228) && StringUtil.HasText(node.InnerText) && node.HasAttribute(StringTable.Get(229)))
					.Select(node => new Pair<string, string>(node.Attributes[StringTable.Get(229)]?.Value ?? string.Empty, node.InnerText))
					.Where(pair => StringUtil.HasText(pair.Key))
					.ToDictionary(pair => pair.Key, pair => pair.Value);
			}
			XmlElement ssdElement = root[StringTable.Get(230)];
			if (ssdElement != null)
			{
				// Keyed by element text; a value that does not parse becomes false. A repeated key
				// throws in ToDictionary just as for the drive entries.
				MatchRules.SsdOverrides = ssdElement.ChildNodes.OfType<XmlElement>()
					.Where(node => node.Name == "D" && StringUtil.HasText(node.InnerText) && node.HasAttribute(StringTable.Get(231)))
					.Select(node => new Pair<string, bool>(node.InnerText, StringUtil.ParseBool(node.Attributes[StringTable.Get(231)]?.Value, false)))
					.ToDictionary(pair => pair.Key, pair => pair.Value);
			}
			XmlElement recentElement = root[StringTable.Get(232)];
			if (recentElement != null)
			{
				RecentFolders = recentElement.ChildNodes.OfType<XmlElement>()
					.Where(node => node.Name == StringTable.Get(233) && StringUtil.HasText(node.InnerText))
					.Select(node => node.InnerText)
					.ToList();
			}
			try
			{
				// Read failures are swallowed so a missing stream leaves Offset at its current
				// value.
				string stamp = FileCleaner.ReadStream(configPath, layoutStreamName, false);
				if (StringUtil.HasText(stamp))
				{
					string[] parts = stamp.Split(new char[1] { ',' });
					// For example "<today in format 58>,42" sets Offset to 42. A different date, a
					// third part, or an offset of 0 or below leaves Offset unchanged.
					if (parts.Length == 2 && DateTime.TryParseExact(parts.First(), StringTable.Get(58), CultureInfo.CurrentCulture, DateTimeStyles.None, out var stampDate) && stampDate == DateTime.Today && long.TryParse(parts.ElementAtOrDefault(1), out var offset) && offset > 0)
					{
						MatchRules.Offset = offset;
					}
				}
			}
			catch (Exception)
			{
			}
		}
		catch (Exception ex3)
		{
			// Fields assigned before the exception keep their loaded values; the rest keep their
			// defaults.
			ErrorReporter.Log(ex3, StringTable.Get(242));
		}
	}

	/// <summary>
	/// Reads a text file by its stored name, which resolves against the working directory when the
	/// name is relative. Each of the three sets takes the lines that follow an exact header line,
	/// skips blank lines, stops at the first line that starts with ';' and normalizes each entry.
	/// For example the lines header, "JPG", "", ".Png", ";x", "gif" give {".jpg", ".png"}. A
	/// missing header yields an empty set.
	/// </summary>
	private void LoadExtensionLists()
	{
		try
		{
			// A read failure is swallowed, leaving ExcludedSuffixes as it was, or empty through
			// the null check below.
			MatchRules.ExcludedSuffixes = File.ReadAllLines(StringTable.Get(243));
		}
		catch
		{
		}
		if (MatchRules.ExcludedSuffixes == null)
		{
			MatchRules.ExcludedSuffixes = Array.Empty<string>();
		}
		MatchRules.IncludeExtensions = MatchRules.ExcludedSuffixes.SkipWhile(line => line != StringTable.Get(2228)).Skip(1).Where(line => StringUtil.HasText(line)).TakeWhile(line => !line.StartsWith(";")).Select(NormalizeExtension).ToHashSet();
		MatchRules.ExcludeExtensions = MatchRules.ExcludedSuffixes.SkipWhile(line => line != StringTable.Get(2229)).Skip(1).Where(line => StringUtil.HasText(line)).TakeWhile(line => !line.StartsWith(";")).Select(NormalizeExtension).ToHashSet();
		// This entry is added as stored, without going through NormalizeExtension.
		MatchRules.ExcludeExtensions.Add(StringTable.Get(244));
		MatchRules.SkipExtensions = MatchRules.ExcludedSuffixes.SkipWhile(line => line != StringTable.Get(2230)).Skip(1).Where(line => StringUtil.HasText(line)).TakeWhile(line => !line.StartsWith(";")).Select(NormalizeExtension).ToHashSet();
	}

	/// <summary>
	/// With a null profile, creates a new one named from the element and returns null when the name
	/// is missing or blank. Otherwise it overlays attributes onto the given profile. Every
	/// attribute is optional: a value that is missing or does not parse leaves the profile's
	/// current value, so the default profile can be overlaid more than once.
	/// </summary>
	private SearchProfile ReadProfile(XmlElement element, SearchProfile profile)
	{
		if (profile == null)
		{
			XmlAttribute nameAttribute = element.Attributes[StringTable.Get(177)];
			if (nameAttribute != null && !StringUtil.IsNullOrWhiteSpace(nameAttribute.Value))
			{
				profile = new SearchProfile(nameAttribute.Value);
			}
			else
			{
				return null;
			}
		}
		if (long.TryParse(element.Attributes[StringTable.Get(203)]?.Value, out var size))
		{
			profile.MinSize = size;
		}
		if (long.TryParse(element.Attributes[StringTable.Get(204)]?.Value, out size))
		{
			profile.MaxSize = size;
		}
		// The system-files flag is read from the primary attribute, falling back to an alternative
		// attribute name.
		string systemText = element.Attributes[StringTable.Get(206)]?.Value ?? element.Attributes[StringTable.Get(245)]?.Value;
		profile.IncludeFiles = element.Attributes[StringTable.Get(200)]?.Value?.Split(new char[1] { '|' }) ?? profile.IncludeFiles;
		profile.IncludeNames = element.Attributes[StringTable.Get(201)]?.Value?.Split(new char[1] { '|' }) ?? profile.IncludeNames;
		profile.ExcludeNames = element.Attributes[StringTable.Get(202)]?.Value?.Split(new char[1] { '|' }) ?? profile.ExcludeNames;
		profile.IncludeSystem = ParseBool(systemText, profile.IncludeSystem);
		profile.VerifyContent = ReadBool(element.Attributes[StringTable.Get(208)], profile.VerifyContent);
		profile.IncludeSubfolders = ReadBool(element.Attributes[StringTable.Get(205)], profile.IncludeSubfolders);
		profile.IncludeHidden = ReadBool(element.Attributes[StringTable.Get(207)], profile.IncludeHidden);
		// Folder lists are split on ';', not '|' like the pattern lists.
		profile.IncludeFolders = element.Attributes[StringTable.Get(209)]?.Value?.Split(new char[1] { ';' }) ?? profile.IncludeFolders;
		profile.ExcludeFolders = element.Attributes[StringTable.Get(210)]?.Value?.Split(new char[1] { ';' }) ?? profile.ExcludeFolders;
		profile.IncludeLinks = ReadBool(element.Attributes[StringTable.Get(211)], profile.IncludeLinks);
		profile.SkipDuplicates = ReadBool(element.Attributes[StringTable.Get(212)], profile.SkipDuplicates);
		profile.SkipUnique = ReadBool(element.Attributes[StringTable.Get(213)], profile.SkipUnique);
		profile.UseCache = ReadBool(element.Attributes[StringTable.Get(214)], profile.UseCache);
		profile.Recurse = ReadBool(element.Attributes[StringTable.Get(215)], profile.Recurse);
		profile.IncludeEmpty = ReadBool(element.Attributes[StringTable.Get(216)], profile.IncludeEmpty);
		profile.Parallel = ReadBool(element.Attributes[StringTable.Get(217)], profile.Parallel);
		if (int.TryParse(element.Attributes[StringTable.Get(218)]?.Value, out var number))
		{
			profile.ThreadCount = number;
		}
		XmlAttribute hashModeAttribute = element.Attributes[StringTable.Get(219)];
		// Trimmed and lowercased; "1" or the first name means Yes, the second name means No, and
		// any other value, including a missing attribute, leaves HashMode unchanged.
		string hashMode = (hashModeAttribute != null) ? StringUtil.Trimmed(hashModeAttribute.Value).ToLower() : null;
		if (hashMode == "1" || StringTable.Get(246).Equals(hashMode, StringComparison.OrdinalIgnoreCase))
		{
			profile.HashMode = AutoBool.Yes;
		}
		else if (StringTable.Get(247).Equals(hashMode, StringComparison.OrdinalIgnoreCase))
		{
			profile.HashMode = AutoBool.No;
		}
		profile.UseHashCache = ReadBool(element.Attributes[StringTable.Get(220)], profile.UseHashCache);
		if (int.TryParse(element.Attributes[StringTable.Get(221)]?.Value, out number))
		{
			profile.ChunkSize = number;
		}
		XmlAttribute algorithmAttribute = element.Attributes[StringTable.Get(222)];
		string algorithm = (algorithmAttribute != null) ? StringUtil.Trimmed(algorithmAttribute.Value).ToLowerInvariant() : null;
		if (StringTable.Get(248).Equals(algorithm, StringComparison.OrdinalIgnoreCase))
		{
			profile.HashAlgorithm = HashAlg.SHA1;
		}
		else if (StringTable.Get(249).Equals(algorithm, StringComparison.OrdinalIgnoreCase))
		{
			profile.HashAlgorithm = HashAlg.SHA256;
		}
		else if (StringTable.Get(250).Equals(algorithm, StringComparison.OrdinalIgnoreCase))
		{
			profile.HashAlgorithm = HashAlg.XxHash128;
		}
		// When both attribute names are present, the first one wins.
		XmlAttribute includeAllAttribute = element.Attributes[StringTable.Get(251)] ?? element.Attributes[StringTable.Get(223)];
		profile.IncludeAll = ReadBool(includeAllAttribute, profile.IncludeAll);
		return profile;
	}

	/// <summary>
	/// A fixed suffix is appended to the key; GetFolderSize appends the same suffix, so the two
	/// must stay in step with each other and with the saved keys.
	/// </summary>
	public void SetFolderSize(string key, Size size)
	{
		FolderSizes[key + StringTable.Get(252)] = size;
	}

	public Size GetFolderSize(string key)
	{
		// Returns Size(0,0) for keys that were never stored.
		return DictionaryHelpers.GetOrDefault<string, Size>(FolderSizes, key + StringTable.Get(252), default(Size));
	}

	/// <summary>
	/// True only for "1" or the true word, ignoring case; anything else, including a missing
	/// attribute, is false.
	/// </summary>
	private static bool ReadFlag(XmlAttribute attribute)
	{
		return IsTrue(attribute?.Value);
	}

	private static bool ReadBool(XmlAttribute attribute, bool defaultValue)
	{
		return ParseBool(attribute?.Value, defaultValue);
	}

	private static bool IsTrue(string text)
	{
		if (!(text == "1"))
		{
			return StringUtil.EqualsIgnoreCase(text, StringTable.Get(253));
		}
		return true;
	}

	/// <summary>
	/// Three outcomes: "1" or the true word gives true, "0" or the false word gives false, both
	/// ignoring case, and anything else, including null, returns defaultValue. For example "0"
	/// gives false and "yes?" gives the default.
	/// </summary>
	private static bool ParseBool(string text, bool defaultValue)
	{
		if (!(text == "1") && !StringUtil.EqualsIgnoreCase(text, StringTable.Get(253)))
		{
			if (!(text == "0") && !StringUtil.EqualsIgnoreCase(text, StringTable.Get(254)))
			{
				return defaultValue;
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// A missing attribute or a non-integer value returns defaultValue.
	/// </summary>
	public static int ReadIntAttribute(XmlAttribute attribute, int defaultValue)
	{
		if (!int.TryParse(attribute?.Value ?? string.Empty, out var result))
		{
			return defaultValue;
		}
		return result;
	}

	public static int ParseIntOrZero(string text)
	{
		// TryParse sets result to 0 on failure, so bad text yields 0.
		int.TryParse(text, out var result);
		return result;
	}

	/// <summary>
	/// Reports and controls an empty marker file in the data folder. Reading DataFolder here can
	/// itself resolve and cache the folder. Errors are logged, and the getter then returns false.
	/// </summary>
	public static bool PortableMarker
	{
		get
		{
			bool result = false;
			try
			{
				PathHelper folder = DataFolder;
				result = Directory.Exists(PathHelper.GetPath(folder)) && File.Exists(Path.Combine(PathHelper.GetPath(folder), StringTable.Get(255)));
			}
			catch (Exception ex)
			{
				ErrorReporter.Log(StringTable.Get(75) + ex.Message + StringTable.Get(256));
			}
			return result;
		}
		set
		{
			try
			{
				PathHelper folder = DataFolder;
				PathHelper marker = folder.Combine(StringTable.Get(255));
				// false deletes the marker if present; true creates an empty one if absent. Both
				// directions are no-ops when the file is already in the requested state.
				if (!value)
				{
					if (File.Exists(PathHelper.GetPath(marker)))
					{
						File.Delete(PathHelper.GetPath(marker));
					}
				}
				else if (!File.Exists(PathHelper.GetPath(marker)))
				{
					using (File.Create(PathHelper.GetPath(marker)))
					{
					}
				}
			}
			catch (Exception ex)
			{
				ErrorReporter.Log(StringTable.Get(75) + ex.Message + StringTable.Get(257));
			}
		}
	}

	public SearchSettings()
	{
		SkipSystemFiles = false;
	}

	public static SearchSettings Current
	{
		get
		{
			if (SearchSettings.current == null)
			{
				SearchSettings.current = new SearchSettings();
				SearchSettings.current.LoadSettings();
				SearchSettings.current.MatchRules.Profiles.EnsureSpecialProfiles();
				// After loading, Limit is raised to at least 20 when either condition matches;
				// Math.Max never lowers it. For example Limit 5 becomes 20 and Limit 50 stays 50.
				if (CultureInfo.CurrentCulture.Name == StringTable.Get(258) || SearchSettings.current.LastOutputPath == StringTable.Get(259))
				{
					SearchSettings.current.MatchRules.Limit = Math.Max(SearchSettings.current.MatchRules.Limit, 20L);
				}
			}
			return SearchSettings.current;
		}
	}

	/// <summary>
	/// Adds a leading dot when missing and lowercases: "JPG" becomes ".jpg" and ".Txt" becomes
	/// ".txt". An empty string becomes "." because FirstOrDefault returns '\0'.
	/// </summary>
	internal static string NormalizeExtension(string extension)
	{
		if (extension.FirstOrDefault() != '.')
		{
			return ("." + extension).ToLower();
		}
		return extension.ToLower();
	}
}
