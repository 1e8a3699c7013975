/*
 * Talks to an update server through HTTP form posts, compares what comes back with the running
 * version and the local files, and downloads, saves, deletes or launches files from that. A
 * manifest request (BeginRequestUpdateInfo) feeds ProcessUpdateAsync, which runs the deletion,
 * key-file, language, general-file and forced-package steps one after another; each step asks
 * ShouldSkipDownload about an entry before GetFileAsync fetches it and checks the bytes. A
 * separate history request fills LatestVersion and ChangeLines, DownloadNewVersion stores the
 * download under a per-version temp folder, and LaunchDownloadedUpdate either starts that file or
 * extracts an archive over the install folder after moving the old contents into a backup folder.
 * Key GUIDs are read from and written to several candidate files and kept in KeyStates between
 * calls, while static helpers send error reports, open web pages and run activation, signature and
 * dependency checks.
 */
using Microsoft.IO;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using NLog;

public sealed class UpdateManager
{
    /// <summary>
    /// Holds the result of the last VerifyActivation call and stays false until a call succeeds; a
    /// call that throws leaves the earlier value in place.
    /// </summary>
    private static bool isActivated;
    private const string AppFolderName = "DuplicateSameFilesSearcher";
    private static readonly string serverUrl = StringTable.Get(148);
    /// <summary>
    /// Three string-table addresses, the first being the same entry that serverUrl reads; the
    /// requests here build their URLs from BaseUrl instead.
    /// </summary>
    private static string[] serverUrls = new string[]      { StringTable.Get(148), StringTable.Get(149), StringTable.Get(150) };
    public static readonly string WebsiteUrl = StringTable.Get(151);
    public static readonly string InstallDirectory = StringTable.Get(151);
    public static readonly string HelpPath = StringTable.Get(152);
    /// <summary>
    /// Null until CanWriteToInstallFolder first runs; after that the cached answer is returned for
    /// the rest of the process, so a later change in folder permissions is not noticed.
    /// </summary>
    private static bool? canWriteToInstallFolder;
    /// <summary>
    /// Starts true and keeps that value unless CheckDependencies gets far enough to run the probe
    /// process and read its output.
    /// </summary>
    private bool hasMissingDependency = true;
    /// <summary>
    /// Maps key GUIDs to an active flag. It is null until LoadKeyFiles reads a key or ParseKeyList
    /// succeeds; every entry written in this class gets true, but WriteKeyFiles and GetActiveKeys
    /// still filter on the value.
    /// </summary>
    private Dictionary<Guid, bool> keyStates;
    private string loadedKeyFile;
    private UpdateManifest updateInfo;
    public bool HasMissingDependency { get => hasMissingDependency; private set => hasMissingDependency = value; }
    /// <summary>
    /// Read from the current settings on every access, so a changed update server takes effect on
    /// the next request without rebuilding this object.
    /// </summary>
    private static string BaseUrl => SearchSettings.Current.UpdateServer;
    private static string HistoryPath => StringTable.Get(59);
    private static string UpdateInfoPath => StringTable.Get(60);
    private static string FilePath => StringTable.Get(61);
    private static string ReportPath => StringTable.Get(62);
    private string KeyFileName => StringTable.Get(63);
    private string KeyListHeader => StringTable.Get(64);
    private Dictionary<Guid, bool> KeyStates { get => keyStates; set => keyStates = value; }
    private string LoadedKeyFile { get => loadedKeyFile; set => loadedKeyFile = value; }
    public UpdateManifest UpdateInfo { get => updateInfo; private set => updateInfo = value; }
    private string KeyFileSuffix => StringTable.Get(65);
    private Version latestVersion;
    /// <summary>
    /// These start as empty values rather than null, so the UI can read them before any history
    /// request has run; LatestVersion alone starts null, and ParseHistory relies on that.
    /// </summary>
    private string latestVersionName = string.Empty;
    private IList<string> changeLines = Array.Empty<string>();
    private string downloadedPath = string.Empty;
    public Version LatestVersion { get => latestVersion; private set => latestVersion = value; }
    public string LatestVersionName { get => latestVersionName; private set => latestVersionName = value; }
    public IList<string> ChangeLines { get => changeLines; private set => changeLines = value; }
    public string DownloadedPath { get => downloadedPath; private set => downloadedPath = value; }
    public event Action<string> MessageLogged;
    /// <summary>
    /// Builds the form shared by the history and key-list requests and returns the URL it is posted
    /// to. The first language field always carries the thread culture's two-letter code, and the
    /// second carries the same code unless the UI language is right-to-left, in which case a fixed
    /// string-table value is sent instead. For a de-DE thread both fields hold "de". Version,
    /// runtime and OS version fields follow, plus one constant field of "1".
    /// </summary>
    private string PrepareHistoryRequest(string request, out Dictionary<string, string> formData)
    {
        string language = Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName;
        if (LanguageManager.IsRightToLeftLanguage())
        {
            language = StringTable.Get(66);
        }

        formData = new Dictionary<string, string> { { StringTable.Get(67), request }, { StringTable.Get(68), Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName }, { StringTable.Get(69), language }, { StringTable.Get(70), AboutForm.VersionText }, { StringTable.Get(71), Launcher.InformationalVersion }, { StringTable.Get(72), Environment.Version.ToString() }, { StringTable.Get(73), Environment.OSVersion.Version.ToString() }, { StringTable.Get(74), "1" } };
        // The history path is resolved against BaseUrl with CombineUrl, so whether BaseUrl ends in
        // a slash changes the result.
        return CombineUrl(BaseUrl, HistoryPath);
    }
    /// <summary>
    /// A null state tells ParseHistory that the user asked for this check; any other object marks
    /// it as automatic. The same state is handed back to the callback once parsing finishes or
    /// fails.
    /// </summary>
    public void RunRequestHistoryInBackground(object state, string request, Action<object> callback)
    {
        BackgroundTaskRunner.RunWithFaultLogging(async () => await RequestHistoryAsync(state, request, callback));
    }
    private async Task RequestHistoryAsync(object state, string request, Action<object> callback)
    {
        try
        {
            // PostFormAsync returns an empty string for a non-success status, so nothing is parsed
            // then and LatestVersion keeps whatever value it already had.
            string response = await PostFormAsync(PrepareHistoryRequest(request, out Dictionary<string, string> formData), formData);
            if (StringUtil.HasText(response))
            {
                ParseHistory(response, state);
            }
        }
        catch (WebException ex)
        {
            ErrorReporter.Log("WebExcept " + ex.Message + " in RunRequestHistoryInBackground");
            ReportFailure(ex);
        }
        catch (Exception ex)
        {
            ErrorReporter.Log("Error " + ex.Message + " in RunRequestHistoryInBackground");
            ReportFailure(ex);
        }
        // This runs after success and after both handled failure paths, so callers can depend on
        // being called back exactly once for each request that does not throw outside these
        // handlers.
        callback?.Invoke(state);
    }
    /// <summary>A request to the server failed (the server down, no network): the main window's log panel tells.</summary>
    private static void ReportFailure(Exception ex)
    {
        // GetBaseException walks to the innermost exception, so the log panel shows the root
        // cause, such as a socket error, rather than the wrapper's generic text.
        MainWindow.Instance?.AddMessage(StringTable.Get(75) + ex.GetBaseException().Message);
    }
    public void RequestKeyList(string request)
    {
        BackgroundTaskRunner.RunWithFaultLogging(async () => await RequestKeyListAsync(request));
    }
    /// <summary>
    /// Uses the same URL and form as the history request plus one extra field. Every exception is
    /// swallowed without logging, so a failed key-list request leaves KeyStates and KeyFileTargets
    /// unchanged.
    /// </summary>
    private async Task RequestKeyListAsync(string request)
    {
        try
        {
            string url = PrepareHistoryRequest(request, out Dictionary<string, string> dictionary);
            // Dictionary.Add throws if the key already exists; the form built by
            // PrepareHistoryRequest holds only string-table keys, and this literal key is added on
            // top of them.
            dictionary.Add("cs", "1");
            string text = await PostFormAsync(url, dictionary);
            if (StringUtil.HasText(text))
            {
                ParseKeyList(text);
            }
        }
        catch (WebException)
        {
        }
        catch (Exception)
        {
        }
    }
    public void BeginRequestUpdateInfo()
    {
        // RequestUpdateInfo is async void, so from the runner's point of view it returns at its
        // first await; exceptions after that point reach only the method's own catch blocks.
        BackgroundTaskRunner.RunWithFaultLogging(RequestUpdateInfo);
    }
    private async void RequestUpdateInfo()
    {
        try
        {
            // The appId comes from the assembly's Guid attribute; AsString turns a missing
            // attribute into a string so the form never holds a null value from it.
            Dictionary<string, string> dictionary = new Dictionary<string, string>
            {
                ["appId"] = StringUtil.AsString(GetAppId()),
                ["version"] = AboutForm.VersionText,
                ["versionEx"] = Launcher.InformationalVersion,
                ["netversion"] = Environment.Version.ToString(),
                ["osversion"] = Environment.OSVersion.Version.ToString()
            };
            SessionDictionary options = FileListModel.GetGlobalOptions();
            // The id field is sent whenever global options exist, while the issue, expiry, expired
            // flag and tag fields below are added only for options of the special kind.
            if (options != null)
            {
                dictionary["lf.id"] = options.GetGuid().ToString();
            }
            if (options != null && options.IsSpecialKind())
            {
                dictionary["lf.IssueDate"] = StringUtil.AsString(options.GetNextDateText());
                dictionary["lf.ExpDate"] = StringUtil.AsString(options.GetDateText());
                dictionary["lf.Nc"] = "true";
                bool flag = options.IsExpired();
                dictionary["lf.Exp"] = flag.ToString();
                dictionary["lf.sha1"] = StringUtil.AsString(options.GetOptionalTag());
            }

            // Both cultures are sent in one field separated by a semicolon, for example
            // "de-DE;en-US" for a German format culture with an English UI.
            dictionary["culture"] = CultureInfo.CurrentCulture.Name + ";" + CultureInfo.CurrentUICulture.Name;
            ErrorReporter.LogDebug("RequestUpdateInfoAsync()");
            string response = await PostFormAsync(CombineUrl(BaseUrl, UpdateInfoPath), dictionary);
            ErrorReporter.LogDebug("RequestUpdateInfoAsync() returned:\n" + response);
            // A null manifest, caused by an empty or unparsable response, leaves UpdateInfo as it
            // was and skips all file processing for this round.
            UpdateManifest manifest = ParseManifest(response);
            if (manifest != null)
            {
                UpdateInfo = manifest;
                await ProcessUpdateAsync();
            }
        }
        catch (WebException ex)
        {
            ErrorReporter.Log("Error " + ex.Message + " in BeginRequestUpdateInfo");
        }
        catch (Exception ex)
        {
            ErrorReporter.Log("Error " + ex.Message + " in BeginRequestUpdateInfo");
        }
    }
    /// <summary>
    /// Returns null for empty or whitespace input and for any XML or manifest parsing error,
    /// logging the latter. Callers treat null as "no update information".
    /// </summary>
    private static UpdateManifest ParseManifest(string xml)
    {
        if (StringUtil.IsNullOrWhiteSpace(xml))
        {
            return null;
        }
        try
        {
            return UpdateManifest.FromXml(XDocument.Parse(xml).Root);
        }
        catch (Exception ex)
        {
            ErrorReporter.Log(StringTable.Get(75) + ex.Message + StringTable.Get(76));
            return null;
        }
    }
    private async Task ProcessUpdateAsync()
    {
        // Reads UpdateInfo once, so every step in this round works on the same manifest even if
        // another request replaces the property meanwhile.
        UpdateManifest manifest = UpdateInfo;
        if (manifest != null)
        {
            // Entries marked for deletion are left out of every download step that follows, so
            // deletion and download never act on the same entry. The steps are awaited one by one,
            // which keeps their downloads and file writes from overlapping.
            RemoveMarkedFiles(manifest);
            await ProcessKeyFileUpdateAsync(manifest);
            await ProcessLanguageUpdatesAsync(manifest);
            await ProcessUpdateFilesAsync(manifest);
            await ProcessForcedZipPackageUpdatesAsync(manifest);
        }
    }
    /// <summary>
    /// For each entry marked for deletion, checks three folder and kind pairs. An Unspecified entry
    /// is tried in all three; an Application entry in both the application folder and the
    /// application data folder; a Data entry only in the search data folder. A file is deleted only
    /// if it exists and, when the entry carries a SHA-1, its hash matches. For example, a Data
    /// entry "x.dat" with an empty hash deletes DataFolder\x.dat whatever its content.
    /// </summary>
    private static void RemoveMarkedFiles(UpdateManifest manifest)
    {
        PathTypePair<PathHelper, FileEntry.FileEntryKind>[] targetFolders = new PathTypePair<PathHelper, FileEntry.FileEntryKind>[] { new PathTypePair<PathHelper, FileEntry.FileEntryKind>(SearchSettings.DataFolder, FileEntry.FileEntryKind.Data), new PathTypePair<PathHelper, FileEntry.FileEntryKind>(AppDirectories.ApplicationFolder, FileEntry.FileEntryKind.Application), new PathTypePair<PathHelper, FileEntry.FileEntryKind>(AppDirectories.DataFolder, FileEntry.FileEntryKind.Application) };
        FileEntry.FileEntryKind anyKind = FileEntry.FileEntryKind.Unspecified;
        // ToArray takes a snapshot of the deletion entries before any file is touched.
        foreach (FileEntry entry in manifest.Files.Where(delegate (FileEntry file)
            {
                return file.ShouldDelete;
            }).ToArray())
        {
            foreach (PathTypePair<PathHelper, FileEntry.FileEntryKind> pair in targetFolders)
            {
                // The catch is inside the folder loop, so an error on one folder is logged and the
                // remaining folders and entries are still processed.
                try
                {
                    PathHelper target = pair.Path.Combine(entry.FileName);
                    if (entry.Kind != anyKind && entry.Kind != pair.Type)
                    {
                        continue;
                    }

                    if (!File.Exists(PathHelper.GetPath(target)))
                    {
                        continue;
                    }

                    // With an empty hash the file is deleted whatever it holds; with a hash, a
                    // copy whose content differs is left in place.
                    if (!StringUtil.IsEmpty(entry.Sha1) && !entry.Sha1.Equals(ComputeFileSha1(PathHelper.GetPath(target)), StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    File.Delete(PathHelper.GetPath(target));
                }
                catch (Exception ex)
                {
                    ErrorReporter.Log(StringTable.Get(75) + ex.Message + StringTable.Get(77));
                }
            }
        }
    }
    /// <summary>
    /// Handles only the first non-deleted entry whose name ends in the key-file suffix. It returns
    /// early when the current options already carry the entry's hash as their tag, or when the
    /// local file is already current. A download happens when there are no options, they are
    /// expired, or they lack session keys; otherwise it happens only for special-kind options whose
    /// optional date is older than the entry's LastModified.
    /// </summary>
    private async Task ProcessKeyFileUpdateAsync(UpdateManifest manifest)
    {
        FileEntry entry = manifest.Files.FirstOrDefault((FileEntry file) => !file.ShouldDelete && file.FileName.EndsWith(StringTable.Get(616), StringComparison.OrdinalIgnoreCase));
        if (entry == null)
        {
            return;
        }

        SessionDictionary options = FileListModel.GetGlobalOptions();
        if (options != null && StringUtil.EqualsIgnoreCase(options.GetOptionalTag(), entry.Sha1))
        {
            return;
        }

        PathHelper target = SearchSettings.DataFolder;
        // DownloadAndSaveUpdateFileAsync repeats this check; calling it here first avoids
        // evaluating the options at all when the file on disk is already current.
        if (ShouldSkipDownload(entry, target))
        {
            return;
        }

        // Example: options that exist, have not expired, have session keys and are not of the
        // special kind leave needed false, so nothing is downloaded.
        bool needed = options == null || options.IsExpired() || !options.HasSessionKeys();
        if (!needed)
        {
            needed = options.IsSpecialKind() && options.GetOptionalDate() < entry.LastModified;
        }
        if (!needed)
        {
            return;
        }

        try
        {
            await DownloadAndSaveUpdateFileAsync(entry, target);
        }
        catch (Exception ex)
        {
            ErrorReporter.Log("Error " + ex.Message + " by downloading or applying keyfile update");
        }
    }
    /// <summary>
    /// Collects names for the requested language and for the current format and UI cultures with
    /// their parent cultures, keeps the language files whose names relate to any of them, and
    /// updates each one. The single language package entry is handled afterwards, whether or not
    /// any individual file matched.
    /// </summary>
    private async Task ProcessLanguageUpdatesAsync(UpdateManifest manifest)
    {
        ErrorReporter.LogDebug("ProcessLangUpdatesAsync()");

        FileEntry[] languageFiles = manifest.Files.Where(delegate (FileEntry file)
            {
                return !file.ShouldDelete && file.FileName.EndsWith(StringTable.Get(2225), StringComparison.OrdinalIgnoreCase);
            }).ToArray();
        if (languageFiles.Length != 0)
        {
            HashSet<string> languageNames = new HashSet<string>
            {
                LanguageManager.RequestedLanguage
            };
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo uiCulture = CultureInfo.CurrentUICulture;
            // The counter caps the walk up the parent chain at ten cultures. The loop also stops
            // as soon as either chain reaches the invariant culture, whose Name is empty, so that
            // culture's names are never added. Example: with format culture de-AT and UI culture
            // en, the first pass adds both, then the UI parent is invariant, so the parent "de" is
            // not added on its own, although "de" is already present as de-AT's two-letter code.
            int i = 10;
            do
            {
                _ = languageNames.Add(culture.EnglishName);
                _ = languageNames.Add(culture.ThreeLetterISOLanguageName);
                _ = languageNames.Add(culture.ThreeLetterWindowsLanguageName);
                _ = languageNames.Add(culture.Name);
                _ = languageNames.Add(culture.NativeName);
                _ = languageNames.Add(culture.TwoLetterISOLanguageName);
                _ = languageNames.Add(uiCulture.EnglishName);
                _ = languageNames.Add(uiCulture.ThreeLetterISOLanguageName);
                _ = languageNames.Add(uiCulture.ThreeLetterWindowsLanguageName);
                _ = languageNames.Add(uiCulture.Name);
                _ = languageNames.Add(uiCulture.NativeName);
                _ = languageNames.Add(uiCulture.TwoLetterISOLanguageName);
                culture = culture.Parent;
                uiCulture = uiCulture.Parent;
                i--;
            }
            while (i > 0 && StringUtil.HasText(culture.Name) && StringUtil.HasText(uiCulture.Name));

            // A file matches when its name without extension contains a collected name, is
            // contained in one, or its Source equals one, using case-sensitive ordinal comparison.
            // For example, a file "German.xml" matches because the English name "German (Germany)"
            // contains "German".
            languageFiles = languageFiles.Select((FileEntry file) => new NamedPair<string, FileEntry>(Path.GetFileNameWithoutExtension(file.FileName), file)).ToArray()
                .Where((NamedPair<string, FileEntry> pair) => languageNames.Any((string language) => pair.Lang.Contains(language) || language.Contains(pair.Lang) || pair.FileInfo.Source == language))
                .Select((NamedPair<string, FileEntry> pair) => pair.FileInfo)
                .ToArray();
            foreach (FileEntry entry in languageFiles)
            {
                await UpdateLanguageAsync(entry);
            }
        }
        // A null result (no package entry) is passed on and UpdateLanguagePackageAsync returns
        // false for it.
        FileEntry package = manifest.Files.FirstOrDefault((FileEntry file) => !file.ShouldDelete && file.FileName.EndsWith(LanguageManager.PackageFileName, StringComparison.OrdinalIgnoreCase));
        _ = await UpdateLanguagePackageAsync(package);
    }
    /// <summary>
    /// Downloads every remaining entry after leaving out deletions, the key file, individual
    /// language files and the language package, since those have their own steps. Application-kind
    /// entries go to the install folder and are skipped when it is not writable; every other kind
    /// is saved in the search data folder.
    /// </summary>
    private async Task ProcessUpdateFilesAsync(UpdateManifest manifest)
    {
        FileEntry[] updateFiles = manifest.Files.Where((FileEntry file) => !file.ShouldDelete).Where((FileEntry file) => !file.FileName.EndsWith(StringTable.Get(616), StringComparison.OrdinalIgnoreCase)).Where((FileEntry file) => !file.FileName.EndsWith(StringTable.Get(2225), StringComparison.OrdinalIgnoreCase))
            .Where((FileEntry file) => !file.FileName.EndsWith(LanguageManager.PackageFileName, StringComparison.OrdinalIgnoreCase)).ToArray();
        foreach (FileEntry entry in updateFiles)
        {
            PathHelper path = SearchSettings.DataFolder;
            if (entry.Kind == FileEntry.FileEntryKind.Application)
            {
                if (!CanWriteToInstallFolder())
                {
                    continue;
                }
                path = AppDirectories.ApplicationFolder;
            }

            _ = await DownloadAndSaveUpdateFileAsync(entry, path);
        }
    }
    private async Task ProcessForcedZipPackageUpdatesAsync(UpdateManifest manifest)
    {
        // ParseVersion returns null for text that does not parse, and a null Version compared with
        // > is false, so a package with an unreadable version is never applied. The package must
        // also be marked forced and the install folder must be writable.
        if (manifest.ZipPackageUpdate != null && ParseVersion(manifest.ZipPackageUpdate.Version) > Launcher.AssemblyVersion && manifest.ZipPackageUpdate.IsForced && CanWriteToInstallFolder())
        {
            try
            {
                // Each package version gets its own folder under a per-application temp folder,
                // which is created before the download writes into it.
                PathHelper target = PathHelper.GetTempFolder().Combine(AppFolderName).Combine(manifest.ZipPackageUpdate.Version);
                _ = Directory.CreateDirectory(PathHelper.GetPath(target));

                string downloadedFile = await DownloadAndSaveUpdateFileAsync(manifest.ZipPackageUpdate, target);
                // If the download returned null, ExtractZipUpdate treats the null path as empty
                // and returns false without touching the installation.
                ExtractZipUpdate(downloadedFile);
                
                // After a successful extraction, ExtractZipUpdate already deletes the folder
                // holding the archive, which is this same folder, so the existence check keeps the
                // delete from throwing.
                if (Directory.Exists(PathHelper.GetPath(target)))
                {
                    Directory.Delete(PathHelper.GetPath(target), recursive: true);
                }
            }
            catch (Exception ex)
            {
                ErrorReporter.Log("Error " + ex.Message + " in ProcessForcedZipPackageUpdatesAsync");
            }
        }
    }
    /// <summary>
    /// Returns the path of the file on disk. When the local copy is current it returns target
    /// combined with FileName; after a download it returns target combined with Destination. It
    /// returns null when GetFileAsync gives nothing or saving throws, and since the error is caught
    /// and logged here, callers' own catch blocks do not see download failures.
    /// </summary>
    private async Task<string> DownloadAndSaveUpdateFileAsync(FileEntry entry, PathHelper target)
    {
        if (ShouldSkipDownload(entry, target))
        {
            ErrorReporter.LogDebug(string.Format("Update skipped for file {0}", entry));
            return PathHelper.GetPath(target.Combine(entry.FileName));
        }

        try
        {
            FileData fileData = await GetFileAsync(entry);
            if (fileData?.Data != null)
            {
                ErrorReporter.LogDebug(string.Format("loaded file {0}", entry));
                string destinationPath = PathHelper.GetPath(target.Combine(entry.Destination));
                ErrorReporter.LogDebug("saving file into '" + destinationPath + "'");
                // WriteAllBytes overwrites any existing file at the destination; the target folder
                // must already exist or this throws and the method returns null.
                File.WriteAllBytes(destinationPath, fileData.Data);
                return destinationPath;
            }
        }
        catch (Exception ex)
        {
            ErrorReporter.Log(ex, "DownloadAndSaveUpdateFileAsync");
        }

        return null;
    }
    /// <summary>
    /// Decides from the local copy whether a download can be skipped. A missing file is skipped
    /// only for update-only entries. A known length (zero or more) that differs forces a download,
    /// as does an unreadable hash. A hash equal to the entry's SHA-1 skips it. A local hash that
    /// differs from a given base SHA-1 also skips it, so only the expected base version gets
    /// replaced. Anything else, including an exception, downloads. Example: length 1200 on both
    /// sides, a different hash and no base hash gives false.
    /// </summary>
    private static bool ShouldSkipDownload(FileEntry entry, PathHelper target)
    {
        try
        {
            PathHelper path = target.Combine(entry.Destination);
            FileInfo fileInfo = new FileInfo(PathHelper.GetPath(path));
            if (!fileInfo.Exists)
            {
                return entry.IsUpdateOnly;
            }
            if (entry.Length >= 0 && entry.Length != fileInfo.Length)
            {
                return false;
            }

            string sha1 = ComputeFileSha1(PathHelper.GetPath(path));
            if (StringUtil.IsEmpty(sha1))
            {
                return false;
            }

            if (StringUtil.HasText(entry.Sha1) && sha1.Equals(entry.Sha1, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            if (StringUtil.HasText(entry.BaseSha1) && !sha1.Equals(entry.BaseSha1, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }
        catch (Exception ex)
        {
            ErrorReporter.Log(ex, StringTable.Get(78));
        }

        return false;
    }
    /// <summary>
    /// Returns null instead of throwing when the text is null or not a valid version.
    /// </summary>
    private static Version ParseVersion(string text)
    {
        Version.TryParse(text, out Version version);
        return version;
    }
    /// <summary>
    /// Returns false for a null entry and when the newest local package file exists with a
    /// last-write time not older than the entry's LastModified. Otherwise it downloads into the
    /// data folder, or into the install folder for a writable portable install of Application or
    /// Unspecified kind. The result is true whenever a download was attempted, whether or not a
    /// file was written; the caller here discards it.
    /// </summary>
    private async Task<bool> UpdateLanguagePackageAsync(FileEntry entry)
    {
        if (entry == null)
        {
            return false;
        }
        ErrorReporter.LogDebug("Updating " + entry.FileName);
        FileInfo latestPackage = LanguageManager.LatestFile;
        if (latestPackage != null && latestPackage.Exists && latestPackage.LastWriteTimeUtc >= entry.LastModified)
        {
            ErrorReporter.LogDebug($"Updating {entry.FileName} skipped because {latestPackage.LastWriteTimeUtc:s} > {entry.LastModified:s}");
            return false;
        }

        PathHelper target = SearchSettings.DataFolder;
        if (CanWriteToInstallFolder() && SearchSettings.DetectPortableInstall() && (entry.Kind == FileEntry.FileEntryKind.Application || entry.Kind == FileEntry.FileEntryKind.Unspecified))
        {
            target = AppDirectories.ApplicationFolder;
        }

        ErrorReporter.LogDebug($"Target dir: '{target}'");
        try
        {
            _ = await DownloadAndSaveUpdateFileAsync(entry, target);
            
            return true;
        }
        catch (Exception ex)
        {
            ErrorReporter.Log("Error " + ex.Message + " by downloading or applying language update");
        }

        return true;
    }
    /// <summary>
    /// Skips the update only when the installed language has a version that is not lower than the
    /// entry's and a date that is not older than its LastModified. A missing language or version
    /// always downloads. If the entry's version does not parse, ParseVersion gives null and the
    /// version test is false, so only the date decides. Example: installed 1.2 against entry 1.3
    /// downloads whatever the dates are.
    /// </summary>
    private async Task<bool> UpdateLanguageAsync(FileEntry entry)
    {
        ErrorReporter.LogDebug($"UpdateLanguageAsync({entry})");
        LanguageInfo language = LanguageManager.GetLanguageInfo(Path.GetFileNameWithoutExtension(entry.FileName));
        if (language?.Version != null && !(language.Version < ParseVersion(entry.Version)) && !(language.Date < entry.LastModified))
        {
            return false;
        }

        PathHelper dest = SearchSettings.DataFolder;
        if (CanWriteToInstallFolder() && SearchSettings.DetectPortableInstall() && (entry.Kind == FileEntry.FileEntryKind.Application || entry.Kind == FileEntry.FileEntryKind.Unspecified))
        {
            dest = AppDirectories.ApplicationFolder;
        }
        try
        {
            _ = await DownloadAndSaveUpdateFileAsync(entry, dest);
            return true;
        }
        catch (Exception ex)
        {
            ErrorReporter.Log("Error " + ex.Message + " by downloading or applying language update");
        }
        return false;
    }
    /// <summary>
    /// Posts the app id, file name, hash, version and element name to the file endpoint. The
    /// response is accepted only when its byte count equals the entry's Size, a file name came
    /// back, and the SHA-1 of the bytes matches the entry's hash ignoring case; any other response
    /// or error yields null.
    /// </summary>
    private async Task<FileData> GetFileAsync(FileEntry entry)
    {
        if (entry == null)
        {
            return null;
        }
        Dictionary<string, string> formData = new Dictionary<string, string>
        {
            ["appId"] = StringUtil.AsString(GetAppId()),
            ["Filename"] = entry.FileName,
            ["Sha1"] = entry.Sha1,
            ["Version"] = entry.Version,
            ["Type"] = entry.ElementName
        };
        string url = CombineUrl(BaseUrl, FilePath);
        try
        {
            FileData fileData = await SendRequestAsync(url, formData);
            // ComputeSha1 produces uppercase hex, while the manifest hash may use either case,
            // hence the case-insensitive comparison.
            if (fileData.Data != null && fileData.Data.Length == entry.Size && StringUtil.HasText(fileData.Filename) && StringUtil.EqualsIgnoreCase(ComputeSha1(fileData.Data), entry.Sha1))
            {
                return fileData;
            }
        }
        catch (Exception ex)
        {
            ErrorReporter.Log("Error " + ex.Message + " in GetFileAsync");
        }

        return null;
    }
    /// <summary>
    /// A null state marks a user-started check. Responses that start with the tag marker are parsed
    /// as one tag, all others line by line. If neither parser finds a newer version and
    /// LatestVersion is still null, the temp folder of downloaded updates is deleted. LatestVersion
    /// is only ever set here, never reset, so a newer version found earlier stays in place.
    /// LastRunDate is stamped after every parse that does not throw, including one that finds
    /// nothing new.
    /// </summary>
    private void ParseHistory(string history, object state)
    {
        bool isUserRequest = state == null;
        try
        {
            if (history.StartsWith(StringTable.Get(79), StringComparison.Ordinal))
            {
                ParseHistoryTag(history, isUserRequest);
            }
            else
            {
                ParseHistoryLines(history, isUserRequest);
            }
            if (LatestVersion == null)
            {
                string updatesFolder = PathHelper.GetPath(PathHelper.GetTempFolder().Combine(StringTable.Get(80)));
                if (Directory.Exists(updatesFolder))
                {
                    try
                    {
                        Directory.Delete(updatesFolder, recursive: true);
                    }
                    catch (Exception ex)
                    {
                        ErrorReporter.LogInfo(StringTable.Get(75) + ex.Message);
                    }
                }
            }
            SearchSettings.Current.LastRunDate = DateTime.Now;
        }
        catch (Exception ex)
        {
            ErrorReporter.Log(StringTable.Get(75) + ex.Message + StringTable.Get(81));
        }
    }
    /// <summary>
    /// Reads the history newest first. The version-line prefix defaults to one string-table value,
    /// is replaced when a marker appears anywhere in the text, and is replaced again when the text
    /// starts with "#". Parsing stops at the first version line not newer than the running
    /// assembly. Example: running 2.0, with version lines for 2.2, 2.1 and 2.0 each followed by one
    /// note, gives version 2.2 and four change lines (both newer headers and their notes); the 2.0
    /// line ends the loop before it is added.
    /// </summary>
    private void ParseHistoryLines(string history, bool isUserRequest)
    {
        Version version = null;
        string versionName = null;
        Version currentVersion = Assembly.GetExecutingAssembly().GetName().Version;
        List<string> changes = new List<string>();
        string versionPrefix = StringTable.Get(46);
        if (history.Contains(StringTable.Get(82)))
        {
            versionPrefix = StringTable.Get(83);
        }
        if (history.StartsWith("#"))
        {
            versionPrefix = StringTable.Get(84);
        }
        if (StringUtil.HasText(history))
        {
            char[] separator = new char[1] { ' ' };
            string[] historyLines = StringUtil.Split(history, StringTable.Get(85), "\n", StringSplitOptions.None);
            foreach (string line in historyLines)
            {
                if (line.StartsWith(versionPrefix, StringComparison.OrdinalIgnoreCase))
                {
                    // The version token is the first space-separated part that contains a dot; a
                    // version line without one is treated like an ordinary line.
                    string versionToken = line.Split(separator).FirstOrDefault((string part) => part.Contains("."));
                    if (StringUtil.HasText(versionToken))
                    {
                        try
                        {
                            Version lineVersion = VersionFormatter.ParseVersion(versionToken);
                            if (lineVersion <= currentVersion)
                            {
                                break;
                            }
                            if (version == null)
                            {
                                // Only the first newer version is recorded. On a user-started
                                // check, if that version formatted as text equals the TargetFolder
                                // setting, parsing stops and nothing is recorded.
                                if (isUserRequest && VersionFormatter.FormatVersion(lineVersion) == SearchSettings.Current.TargetFolder)
                                {
                                    break;
                                }

                                versionName = versionToken;
                                version = lineVersion;
                                // A trailing asterisk on the version line is carried over into the
                                // version name shown to the user.
                                if (line.EndsWith("*"))
                                {
                                    versionName += "*";
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A token that fails to parse is logged and skipped; once a version
                            // has been found, that line is still added to the change list below.
                            ErrorReporter.Log(StringTable.Get(75) + ex.Message + StringTable.Get(86));
                        }
                    }
                }
                // Every line from the first newer version onward is added, including later version
                // headers, trimmed and with one string-table fragment removed.
                if (version != null)
                {
                    string changeLine = line.Trim().Replace(StringTable.Get(87), string.Empty);
                    changes.Add(changeLine);
                }
            }
        }
        if (version != null)
        {
            ChangeLines = changes;
            LatestVersion = version;
            LatestVersionName = StringUtil.AsString(versionName);
        }
    }
    /// <summary>
    /// Looks for the tag marker after the first character (a marker at index 0 is not found because
    /// start must be above zero) and reads the version up to the next closing bracket. If that
    /// version is newer than the running assembly and is not the TargetFolder version on a
    /// user-started check, it becomes LatestVersion and the whole response becomes the single
    /// change line.
    /// </summary>
    private void ParseHistoryTag(string history, bool isUserRequest)
    {
        Version version = null;
        Version currentVersion = Assembly.GetExecutingAssembly().GetName().Version;
        List<string> changes = new List<string>();
        int start = history.IndexOf(StringTable.Get(88), StringComparison.Ordinal);
        if (start > 0)
        {
            int end = history.IndexOf("]", start + StringTable.Get(88).Length, StringComparison.Ordinal);
            if (end > 0)
            {
                try
                {
                    start += StringTable.Get(88).Length;
                    Version tagVersion = VersionFormatter.ParseVersion(history.Substring(start, end - start));
                    if (tagVersion > currentVersion && (!isUserRequest || VersionFormatter.FormatVersion(tagVersion) != SearchSettings.Current.TargetFolder))
                    {
                        version = tagVersion;
                        changes.Add(history);
                    }
                }
                catch (Exception ex)
                {
                    ErrorReporter.Log(StringTable.Get(75)+ ex.Message + StringTable.Get(89));
                }
            }
        }
        if (version != null)
        {
            ChangeLines = changes;
            LatestVersion = version;
        }
    }
    /// <summary>
    /// Looks in the temp updates folder for a subfolder named after LatestVersion formatted as text
    /// and takes the first file with either of the two accepted suffixes as DownloadedPath. Returns
    /// false if there is no latest version, no folder or no such file; Directory.GetFiles does not
    /// guarantee an order, so with both kinds present either may be chosen.
    /// </summary>
    public bool TryLocateUpdateFile()
    {
        if (LatestVersion == null)
        {
            return false;
        }
        string updatesFolder = PathHelper.GetPath(PathHelper.GetTempFolder().Combine(StringTable.Get(80)));
        if (!Directory.Exists(updatesFolder))
        {
            return false;
        }
        string[] directories = Directory.GetDirectories(updatesFolder);
        string versionText = VersionFormatter.FormatVersion(LatestVersion);
        string versionFolder = directories.FirstOrDefault((string directory) => Path.GetFileName(directory) == versionText);
        if (versionFolder == null)
        {
            return false;
        }
        string[] files = Directory.GetFiles(versionFolder);
        foreach (string file in files)
        {
            if (file.EndsWith(StringTable.Get(90), StringComparison.OrdinalIgnoreCase) || file.EndsWith(StringTable.Get(91), StringComparison.OrdinalIgnoreCase))
            {
                DownloadedPath = file;
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Picks a channel string, using the second one only for a writable portable install, and
    /// formats the download URL from the base URL, channel, app version and runtime version. A
    /// non-empty response is passed to SaveDownloadedVersion, which reports back through the
    /// callback itself; every other outcome calls back with false.
    /// </summary>
    public void DownloadNewVersion(Action<bool> callback)
    {
        string channel = StringTable.Get(92);
        if (SearchSettings.DetectPortableInstall() && CanWriteToInstallFolder())
        {
            channel = StringTable.Get(93);
        }
        string url = string.Format(StringTable.Get(94), new object[] { BaseUrl, channel, AboutForm.VersionText, Environment.Version});
        BackgroundTaskRunner.RunWithFaultLogging(async () =>
        {
            try
            {
                FileData downloadResult = await SendRequestAsync(url);
                if (downloadResult.Data != null && downloadResult.Data.Length != 0)
                {
                    SaveDownloadedVersion(downloadResult.Data, downloadResult.Filename, callback);
                    return;
                }
            }
            catch (WebException ex)
            {
                // A WebException is only shown in the log panel, not written to the error log like
                // other failures.
                ReportFailure(ex);
            }
            catch (Exception ex)
            {
                ErrorReporter.Log(string.Concat("Error ", ex.Message, " by downloading of the new version"));
                ReportFailure(ex);
            }
            callback?.Invoke(false);
        });
    }
    private void SaveDownloadedVersion(byte[] data, string fileName, Action<bool> callback)
    {
        if (data == null || StringUtil.IsEmpty(fileName))
        {
            callback?.Invoke(false);
            return;
        }

        PathHelper targetDir = PathHelper.GetTempFolder().Combine(StringTable.Get(80));
        bool saved = false;
        try
        {
            if (LatestVersion != null)
            {
                string versionFolderName = VersionFormatter.FormatVersion(LatestVersion);
                targetDir = targetDir.Combine(versionFolderName);
            }

            //Create targetdir if it not exists
            _ = Directory.CreateDirectory(PathHelper.GetPath(targetDir));

            string targetPath = PathHelper.GetPath(targetDir.Combine(fileName));
            int copyNumber = 2;
            while (File.Exists(targetPath))
            {
                try
                {
                    File.Delete(targetPath);
                }
                catch (IOException)
                {
                    string alternativeName = Path.GetFileNameWithoutExtension(fileName) + StringTable.Get(30) + Convert.ToString(copyNumber, CultureInfo.InvariantCulture) + "]" + Path.GetExtension(fileName);
                    targetPath = PathHelper.GetPath(targetDir.Combine(alternativeName));
                    copyNumber++;
                }
            }

            File.WriteAllBytes(targetPath, data);
            saved = true;
            DownloadedPath = targetPath;
        }
        catch (Exception ex)
        {
            ErrorReporter.Log(StringTable.Get(75) + ex.Message + StringTable.Get(95));
        }

        callback?.Invoke(saved);
    }
    /// <summary>
    /// Tests write access by creating a file with a random GUID name in the application folder,
    /// opened with DeleteOnClose so it disappears when the stream is disposed. The field is set to
    /// false before the attempt, so a failed probe is cached as false just like a successful one is
    /// cached as true.
    /// </summary>
    public static bool CanWriteToInstallFolder()
    {
        if (canWriteToInstallFolder.HasValue)
        {
            return canWriteToInstallFolder.Value;
        }

        canWriteToInstallFolder = false;
        try
        {

            PathHelper directory = AppDirectories.ApplicationFolder;
            using FileStream stream = new FileStream(path: PathHelper.GetPath(directory.Combine(Guid.NewGuid().ToString())), mode: FileMode.Create, access: FileAccess.ReadWrite, share: FileShare.None, bufferSize: 8, options: FileOptions.DeleteOnClose);
            canWriteToInstallFolder = true;
            return true;
        }
        catch (Exception ex)
        {
            ErrorReporter.LogDebug(StringTable.Get(75) + ex.Message + StringTable.Get(96));
        }

        return false;
    }
    /// <summary>
    /// Clears the attributes of a folder tree, files first and then subfolders recursively, so that
    /// a following recursive Directory.Delete is not stopped by read-only entries. Each failure is
    /// logged and the walk continues.
    /// </summary>
    private static void ResetAttributes(DirectoryInfo directory)
    {
        if (!directory.Exists)
        {
            return;
        }
        try
        {
            directory.Attributes = FileAttributes.Normal;
        }
        catch (Exception ex)
        {
            ErrorReporter.Log(string.Format(StringTable.Get(97), ex.Message, directory));
        }
        FileInfo[] files = directory.GetFiles();
        foreach (FileInfo fileInfo in files)
        {
            try
            {
                fileInfo.Attributes = FileAttributes.Normal;
            }
            catch (Exception ex)
            {
                ErrorReporter.Log(string.Format(StringTable.Get(98), ex.Message, fileInfo));
            }
        }
        DirectoryInfo[] directories = directory.GetDirectories();
        foreach (DirectoryInfo subDirectory in directories)
        {
            ResetAttributes(subDirectory);
        }
    }
    /// <summary>
    /// Only for non-portable installs with a writable install folder: deletes one named subfolder
    /// under the application folder and under the application data folder, unless that subfolder
    /// contains or equals the search data folder. Any error ends the method silently.
    /// </summary>
    public static void CleanupStaleDirectories()
    {
        try
        {
            if (!SearchSettings.DetectPortableInstall() && CanWriteToInstallFolder())
            {
                PathHelper directory = AppDirectories.ApplicationFolder.Combine(StringTable.Get(99));
                if (Directory.Exists(PathHelper.GetPath(directory)) && !directory.ContainsOrEquals(SearchSettings.DataFolder))
                {
                    Directory.Delete(PathHelper.GetPath(directory), recursive: true);
                }
                directory = AppDirectories.DataFolder.Combine(StringTable.Get(99));
                if (Directory.Exists(PathHelper.GetPath(directory)) && !directory.ContainsOrEquals(SearchSettings.DataFolder))
                {
                    Directory.Delete(PathHelper.GetPath(directory), recursive: true);
                }
            }
        }
        catch
        {
        }
    }
    /// <summary>
    /// Runs four cleanups in order: the temp updates folder, the backup folder in the install
    /// directory (attributes cleared first), log files more than 15 days old, and finally every
    /// pattern listed in a list file in the install directory, after which the list file is
    /// deleted. A failure in the first step is ignored and the others still run.
    /// </summary>
    public static void CleanupUpdateFiles()
    {
        PathHelper updateDir = PathHelper.GetTempFolder().Combine(StringTable.Get(80));
        try
        {
            if (Directory.Exists(PathHelper.GetPath(updateDir)))
            {
                Directory.Delete(PathHelper.GetPath(updateDir), recursive: true);
            }
        }
        catch (Exception)
        {
        }
        try
        {
            PathHelper installDir = AppDirectories.ApplicationFolder;
            string backupFolder = PathHelper.GetPath(installDir.Combine(StringTable.Get(100)));
            if (Directory.Exists(backupFolder))
            {
                ResetAttributes(new DirectoryInfo(backupFolder));
                Directory.Delete(backupFolder, recursive: true);
            }
            
            PathHelper logDir = AppDirectories.DataFolder.Combine(StringTable.Get(101));
            if (AppLaunch.FolderExists(PathHelper.GetPath(logDir)))
            {
                DateTime now = DateTime.UtcNow;
                // The age is measured against the last write time in UTC: a file written 16 days
                // ago gives 16 > 15 and is deleted, while one written exactly 15 days ago is kept.
                foreach (string logFile in Directory.EnumerateFiles(PathHelper.GetPath(logDir)).Where((string file) => (now - File.GetLastWriteTimeUtc(file)).TotalDays > 15.0))
                {
                    FileCleaner.TryDeleteFile(logFile);
                }
            }

            PathHelper listFile = installDir.Combine(StringTable.Get(102));
            if (!File.Exists(PathHelper.GetPath(listFile)))
            {
                return;
            }
            string[] cleanupLines = File.ReadAllLines(PathHelper.GetPath(listFile));
            foreach (string pattern in cleanupLines)
            {
                try
                {
                    if (StringUtil.IsNullOrWhiteSpace(pattern))
                    {
                        continue;
                    }
                    // Each non-blank line is a search pattern for the install folder. Matching
                    // files are deleted, and folders are searched for the pattern only when no
                    // file matched; a failing pattern is written to the console and the next line
                    // is tried.
                    string[] files = Directory.GetFiles(PathHelper.GetPath(installDir), pattern);
                    foreach (string file in files)
                    {
                        FileCleaner.TryDeleteFile(file);
                    }
                    if (files.Length == 0)
                    {
                        string[] directories = Directory.GetDirectories(PathHelper.GetPath(installDir), pattern);
                        foreach (string path in directories)
                        {
                            Directory.Delete(path, recursive: true);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            }
            FileCleaner.TryDeleteFile(PathHelper.GetPath(listFile));
        }
        catch (Exception ex)
        {
            ErrorReporter.Log(StringTable.Get(75) + ex.Message + StringTable.Get(103));
        }
    }
    /// <summary>
    /// When DownloadedPath is an archive whose name starts with the setup prefix, the first inner
    /// entry with that prefix and the runnable suffix is extracted beside it and DownloadedPath is
    /// switched to it. A runnable file is then started and the main window closed; an archive is
    /// instead extracted over the install folder and the first program found among four candidates
    /// is started. An empty DownloadedPath or any other suffix returns false, and start errors are
    /// logged and rethrown.
    /// </summary>
    public bool LaunchDownloadedUpdate()
    {
        if (DownloadedPath.EndsWith(StringTable.Get(91), StringComparison.OrdinalIgnoreCase) && Path.GetFileName(DownloadedPath).StartsWith(StringTable.Get(104), StringComparison.OrdinalIgnoreCase))
        {
            using (ZipReader zipReader = new ZipReader(DownloadedPath))
            {
                foreach (ZipArchiveEntry entry in zipReader.Entries)
                {
                    if (entry.Name.StartsWith(StringTable.Get(104), StringComparison.OrdinalIgnoreCase) && entry.Name.EndsWith(StringTable.Get(90), StringComparison.OrdinalIgnoreCase))
                    {
                        string setupPath = PathHelper.CombinePaths(Path.GetDirectoryName(DownloadedPath), entry.Name);
                        try
                        {
                            if (File.Exists(setupPath))
                            {
                                // Any earlier copy is deleted first so File.Create writes a fresh
                                // file; a failure here is logged and rethrown, leaving
                                // DownloadedPath unchanged.
                                File.Delete(setupPath);
                            }

                            using (Stream stream = entry.Open())
                            {
                                using FileStream fileStream = File.Create(setupPath);
                                stream.CopyTo(fileStream);
                            }

                            DownloadedPath = setupPath;
                        }
                        catch (Exception ex)
                        {
                            ErrorReporter.Log(ex, StringTable.Get(105));

                            throw;
                        }
                        break;
                    }
                }
            }
        }

        if (DownloadedPath.EndsWith(StringTable.Get(90), StringComparison.OrdinalIgnoreCase))
        {
            try
            {
                _ = Process.Start(DownloadedPath);
                MainWindow.Instance?.Close();

                return true;
            }
            catch (Exception ex)
            {
                ErrorReporter.Log(ex, StringTable.Get(106) + DownloadedPath + ")");

                throw;
            }
        }
        else if (DownloadedPath.EndsWith(StringTable.Get(91), StringComparison.OrdinalIgnoreCase) && ExtractZipUpdate(DownloadedPath))
        {
            try
            {
                // The candidates are tried in a fixed order: two string-table names, the current
                // executable path, then one more name looked up with the other GetFilePath flag.
                string exePath = AppDirectories.GetFilePath(StringTable.Get(107), false);
                if (StringUtil.HasText(exePath))
                {
                    _ = Process.Start(exePath);

                    return true;
                }

                exePath = AppDirectories.GetFilePath(StringTable.Get(108), false);
                if (StringUtil.HasText(exePath))
                {
                    _ = Process.Start(exePath);
                    return true;
                }

                exePath = AppDirectories.GetFilePath(Application.ExecutablePath, false);
                if (StringUtil.HasText(exePath))
                {
                    _ = Process.Start(exePath);

                    return true;
                }

                exePath = AppDirectories.GetFilePath(StringTable.Get(109), true);
                if (StringUtil.HasText(exePath))
                {
                    _ = Process.Start(exePath);

                    return true;
                }

                // True is returned once extraction succeeded, even if none of the candidates could
                // be found to start.
                return true;
            }
            catch (Exception ex)
            {
                ErrorReporter.Log(ex, StringTable.Get(106) + Application.ExecutablePath + ")");
                throw;
            }
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Replaces the installation with an archive's contents: nothing happens unless the path has
    /// the archive suffix and the install folder is writable. BackupInstallation first moves the
    /// current files aside; each entry is then written under the install folder with its timestamp
    /// restored. Any error restores the backup with overwriting and returns false. After success
    /// the whole folder holding the archive is deleted, so the archive is expected to sit in a
    /// folder of its own.
    /// </summary>
    public bool ExtractZipUpdate(string archivePath)
    {
        if (archivePath == null)
        {
            archivePath = string.Empty;
        }
        bool result = false;
        if (!archivePath.EndsWith(StringTable.Get(91), StringComparison.OrdinalIgnoreCase))
        {
            return result;
        }
        if (!CanWriteToInstallFolder())
        {
            return false;
        }
        try
        {
            string installPath = PathHelper.GetPath(AppDirectories.ApplicationFolder);
            // The trailing separator makes the later prefix test exact: with an install folder
            // C:\App, the prefix is "C:\App\", so an entry resolving to C:\AppOld\x or, through
            // "..", to C:\x is skipped.
            string folder = Path.GetFullPath(installPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // opened before the backup, whose clean-up removes the downloaded updates folder
            using ZipReader zipReader = new ZipReader(archivePath);
            if (BackupInstallation())
            {
                foreach (ZipArchiveEntry entry in zipReader.Entries)
                {
                    using Stream stream = entry.Open();
                    // Archive entry names use forward slashes; they are turned into backslashes
                    // before being combined with the install path.
                    string targetPath = PathHelper.CombinePaths(installPath, entry.FullName.Replace("/", "\\"));
                    if (!Path.GetFullPath(targetPath).StartsWith(folder, StringComparison.Ordinal))
                    {
                        continue;
                    }
                    // An entry whose name ends in a separator is a folder entry; only the folder
                    // is created and no stream is copied for it.
                    if (targetPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    {
                        _ = Directory.CreateDirectory(targetPath);
                        continue;
                    }

                    _ = Directory.CreateDirectory(PathHelper.GetFolderName(targetPath, false));
                    using (FileStream fileStream = File.Create(targetPath))
                    {
                        stream.CopyTo(fileStream);
                    }

                    // Copies the entry's stored time onto the written file, so the file carries
                    // the archive's time rather than the moment of extraction.
                    File.SetLastWriteTimeUtc(targetPath, entry.LastWriteTime.UtcDateTime);
                }

                result = true;
            }
        }
        catch (Exception ex)
        {
            ErrorReporter.Log(ex, StringTable.Get(110));
            OnMessageLogged(ex.Message);
            // Moves the backed-up files back over whatever was already extracted, overwriting it.
            RestoreBackup(false);
        }
        if (result)
        {
            try
            {
                string path = StringUtil.EmptyIfNull(Path.GetDirectoryName(archivePath));
                ResetAttributes(new DirectoryInfo(path));
                Directory.Delete(path, recursive: true);
            }
            catch (Exception ex)
            {
                ErrorReporter.Log(StringTable.Get(75) + ex.Message + StringTable.Get(111)+ archivePath);
            }
        }
        return result;
    }
    /// <summary>
    /// Calls CleanupUpdateFiles first, which removes any earlier backup folder. Then, only when the
    /// backup folder is missing or empty, moves every file and every subfolder of the install
    /// folder into it, except the backup folder itself and the two named folders. Returns true
    /// after the moves; returns false when the backup folder still had content, or after an error,
    /// in which case the moved items are put back with overwriting.
    /// </summary>
    private bool BackupInstallation()
    {
        try
        {

            PathHelper targetDir = AppDirectories.ApplicationFolder;
            PathHelper backupDir = targetDir.Combine(StringTable.Get(100));
            CleanupUpdateFiles();
            if (!Directory.Exists(PathHelper.GetPath(backupDir)) || Directory.GetFileSystemEntries(PathHelper.GetPath(backupDir)).Length == 0)
            {
                _ = Directory.CreateDirectory(PathHelper.GetPath(backupDir));
                string[] files = Directory.GetFiles(PathHelper.GetPath(targetDir));
                string[] directories = Directory.GetDirectories(PathHelper.GetPath(targetDir));
                foreach (string file in files)
                {
                    PathHelper current = PathHelper.FromPath(file);
                    PathHelper destination = backupDir.Combine(PathHelper.GetPath(current.GetName()));
                    File.Move(PathHelper.GetPath(current), PathHelper.GetPath(destination));
                }
                // The backup folder lives inside the install folder and must not be moved into
                // itself; the comparison is an exact string match on the paths returned by
                // GetDirectories.
                string[] subDirectories = directories.Where((string directory) => directory != PathHelper.GetPath(backupDir)).ToArray();
                foreach (string directory in subDirectories)
                {
                    PathHelper current = PathHelper.FromPath(directory);
                    if (!current.GetName().ToString().Equals(StringTable.Get(99)) && !current.GetName().ToString().Equals(StringTable.Get(101)))
                    {
                        PathHelper path = backupDir.Combine(PathHelper.GetPath(current.GetName()));
                        Directory.Move(PathHelper.GetPath(current), PathHelper.GetPath(path));
                    }
                }

                return true;
            }
        }
        catch (Exception ex)
        {
            OnMessageLogged(ex.Message);
            RestoreBackup(false);
        }

        return false;
    }
    /// <summary>
    /// With keepExisting false, each backed-up file or folder replaces what is at its original
    /// location; errors are reported through MessageLogged rather than thrown.
    /// </summary>
    private void RestoreBackup(bool keepExisting)
    {
        try
        {
            PathHelper parent = AppDirectories.ApplicationFolder;
            string path = PathHelper.GetPath(parent.Combine(StringTable.Get(100)));
            MoveBack(parent, path, keepExisting);
        }
        catch (Exception ex)
        {
            OnMessageLogged(ex.Message);
        }
    }
    /// <summary>
    /// Moves files and folders from source into target. An existing file is kept when keepExisting
    /// is true and otherwise deleted before the move. An existing folder is merged recursively when
    /// keepExisting is true and otherwise deleted and replaced. The first error stops the rest of
    /// that folder level and is reported through MessageLogged.
    /// </summary>
    private void MoveBack(PathHelper target, string source, bool keepExisting)
    {
        try
        {
            string[] files = Directory.GetFiles(source);
            string[] directories = Directory.GetDirectories(source);
            foreach (string file in files)
            {
                PathHelper current = PathHelper.FromPath(file);
                PathHelper destination = target.Combine(PathHelper.GetPath(current.GetName()));
                if (File.Exists(PathHelper.GetPath(destination)))
                {
                    if (keepExisting)
                    {
                        continue;
                    }
                    File.Delete(PathHelper.GetPath(destination));
                }

                File.Move(PathHelper.GetPath(current), PathHelper.GetPath(destination));
            }

            foreach (string directory in directories)
            {
                PathHelper current = PathHelper.FromPath(directory);
                PathHelper path = target.Combine(PathHelper.GetPath(current.GetName()));
                if (Directory.Exists(PathHelper.GetPath(path)))
                {
                    if (keepExisting)
                    {
                        MoveBack(path, PathHelper.GetPath(current), true);
                        continue;
                    }
                    Directory.Delete(PathHelper.GetPath(path), recursive: true);
                }

                Directory.Move(PathHelper.GetPath(current), PathHelper.GetPath(path));
            }
        }
        catch (Exception ex)
        {
            OnMessageLogged(ex.Message);
        }
    }
    /// <summary>
    /// Null until ParseKeyList sees a changed key set, or until ApplyKeyFiles falls back to the
    /// config file. Once set it is not cleared, so later ApplyKeyFiles calls write to the same
    /// targets again.
    /// </summary>
    private IEnumerable<string> KeyFileTargets { get => keyFileTargets; set => keyFileTargets = value; }
    private IEnumerable<string> keyFileTargets;
    /// <summary>
    /// Writes the current keys to the targets chosen by ParseKeyList or, if there are none, to the
    /// config file, but only when the keys were not loaded from that very file. If keys came from
    /// the config file and no change was seen, nothing is written.
    /// </summary>
    public void ApplyKeyFiles()
    {
        if (KeyFileTargets == null && LoadedKeyFile != SearchSettings.GetConfigFilePath())
        {
            KeyFileTargets = new string[1] { SearchSettings.GetConfigFilePath() };
        }
        if (KeyFileTargets != null)
        {
            WriteKeyFiles(KeyFileTargets);
        }
    }
    /// <summary>
    /// Concatenates the 16-byte form of every active GUID (three keys give 48 bytes) and writes it
    /// to each target. A target that ends in the key-file name is written directly; any other
    /// target gets the key-file suffix added to its path. Afterwards the target's last-write time
    /// is restored, and for a target that did not exist before its creation time is set as well.
    /// </summary>
    private void WriteKeyFiles(IEnumerable<string> targets)
    {
        if (KeyStates == null || KeyStates.Count <= 0)
        {
            return;
        }
        // Built once and copied to every target with WriteTo, which writes the whole buffer
        // whatever its current position.
        MemoryStream memoryStream = new MemoryStream();
        foreach (byte[] item in from entry in KeyStates
            where entry.Value
            select entry.Key.ToByteArray())
        {
            memoryStream.Write(item, 0, item.Length);
        }
        // Declared outside the loop, so a target that did not exist before takes the time read
        // from the previous existing target, or the default value when there was none.
        DateTime lastWriteTimeUtc = default;
        foreach (string text in targets)
        {
            // A target that does not exist is skipped unless its name ends in the key-file name,
            // so only files of that name can be created here.
            if (!File.Exists(text) && !text.EndsWith(KeyFileName))
            {
                continue;
            }
            try
            {
                string path = text;
                if (!text.EndsWith(KeyFileName))
                {
                    path = text + KeyFileSuffix;
                }
                bool flag = true;
                if (File.Exists(text))
                {
                    lastWriteTimeUtc = File.GetLastWriteTimeUtc(text);
                    flag = false;
                }
                FileStream fileStream = FileOpener.Open(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
                try
                {
                    // The stream is opened with OpenOrCreate, so older content is truncated first;
                    // otherwise a shorter key list would leave stale bytes at the end.
                    if (fileStream.Length > 0)
                    {
                        fileStream.SetLength(0L);
                    }

                    memoryStream.WriteTo(fileStream);
                }
                finally
                {
                    if (fileStream != null)
                    {
                        fileStream.Dispose();
                    }
                }
                File.SetLastWriteTimeUtc(text, lastWriteTimeUtc);
                if (flag)
                {
                    File.SetCreationTimeUtc(text, lastWriteTimeUtc);
                }
            }
            catch (Exception ex)
            {
                ErrorReporter.Log(StringTable.Get(75) + ex.Message + StringTable.Get(112));
            }
        }
    }
    /// <summary>
    /// Reads every existing candidate as a series of 16-byte GUIDs and marks each as active; a
    /// trailing partial block is ignored, so a 40-byte file gives two keys. A candidate not ending
    /// in the key-file name is read through the stream whose name ends in the key-file suffix and
    /// is skipped when it has only one stream or none with that suffix. With stopAtFirst, reading
    /// stops after the first file once KeyStates exists, and that file becomes LoadedKeyFile.
    /// </summary>
    public void LoadKeyFiles(bool stopAtFirst)
    {
        byte[] array = new byte[16];
        foreach (string item in GetKeyFileCandidates())
        {
            if (!File.Exists(item))
            {
                continue;
            }
            try
            {
                string text = string.Empty;
                if (!item.EndsWith(KeyFileName))
                {
                    IList<string> list = KeyFileReader.GetStreamNames(item);
                    if (list.Count == 1)
                    {
                        continue;
                    }
                    text = StringUtil.EmptyIfNull(list.FirstOrDefault((string v) => v.EndsWith(KeyFileSuffix)));
                    if (StringUtil.IsEmpty(text))
                    {
                        continue;
                    }
                }
                // The stream name is appended to the file path to form the path that is opened;
                // for a key-file name the added text is empty and the file itself is read.
                FileStream fileStream = FileOpener.Open(item + text, FileMode.Open, FileAccess.Read, FileShare.Read);
                try
                {
                    while (StreamUtils.ReadFully(fileStream, array, array.Length) == array.Length)
                    {
                        Guid key = new Guid(array);
                        if (KeyStates == null)
                        {
                            KeyStates = new Dictionary<Guid, bool>();
                        }
                        KeyStates[key] = true;
                    }
                }
                finally
                {
                    if (fileStream != null)
                    {
                        fileStream.Dispose();
                    }
                }
                // KeyStates may already exist from an earlier call, so with stopAtFirst the first
                // existing readable file ends the search even if it held no keys.
                if (stopAtFirst && KeyStates != null)
                {
                    LoadedKeyFile = item;
                    break;
                }
            }
            catch (Exception ex)
            {
                ErrorReporter.Log(StringTable.Get(75) + ex.Message + StringTable.Get(113));
            }
        }
    }
    /// <summary>
    /// Returns a new list of the active keys, so callers are not affected by later changes to
    /// KeyStates; with no keys it returns an empty sequence, never null.
    /// </summary>
    public IEnumerable<Guid> GetActiveKeys()
    {
        if (KeyStates != null && KeyStates.Count > 0)
        {
            return KeyStates.Where((KeyValuePair<Guid, bool> entry) => entry.Value).Select((KeyValuePair<Guid, bool> entry) => entry.Key).ToList();
        }

        return Enumerable.Empty<Guid>();
    }
    /// <summary>
    /// Lists key-file locations in a fixed order: the config file, the files in the language
    /// package folder, two pattern searches in the install folder, one file under the common
    /// application data folder, and the key file in the temp folder. An error ends the list early
    /// but keeps what was already added.
    /// </summary>
    private IEnumerable<string> GetKeyFileCandidates()
    {
        List<string> list = new List<string>();
        try
        {
            list.Add(SearchSettings.GetConfigFilePath());
            string targetDir = PathHelper.GetPath(AppDirectories.ApplicationFolder);
            list.AddRange(FileSearch.GetFiles(Path.Combine(targetDir, LanguageManager.PackageFolderName)));
            list.AddRange(FileSearch.GetFiles(targetDir, StringTable.Get(114)));
            list.AddRange(FileSearch.GetFiles(targetDir, StringTable.Get(115)));
            list.Add(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), StringTable.Get(116)));
            list.Add(PathHelper.GetPath(PathHelper.GetTempFolder().Combine(KeyFileName)));
        }
        catch (Exception ex)
        {
            ErrorReporter.Log(StringTable.Get(75) + ex.Message + StringTable.Get(117));
        }
        return list;
    }
    /// <summary>
    /// Accepts only responses that start with the key-list header. Each trimmed line of at least 32
    /// characters is parsed as a GUID, and lines that fail are logged and skipped. The new set
    /// replaces KeyStates entirely. When a previous set existed and the two differ, all candidate
    /// files become write targets: old {A,B} and new {A,C} have equal counts, but C is new, so they
    /// differ; old {A,B,C} and new {A,B} differ in count.
    /// </summary>
    private void ParseKeyList(string response)
    {
        try
        {
            if (!response.StartsWith(KeyListHeader))
            {
                return;
            }

            string[] array = StringUtil.Split(response, StringTable.Get(85), "\n", StringSplitOptions.RemoveEmptyEntries);
            Dictionary<Guid, bool> dictionary = new Dictionary<Guid, bool>();
            foreach (string item in from t in array
                select t.Trim() into v
                where v.Length >= 32
                select v)
            {
                try
                {
                    Guid key = new Guid(item);
                    dictionary[key] = true;
                }
                catch (Exception ex)
                {
                    ErrorReporter.Log(StringTable.Get(75) + ex.Message + StringTable.Get(118));
                }
            }

            bool flag = false;
            if (KeyStates != null)
            {
                // When KeyStates was null before, no change is flagged, so keys received for the
                // first time do not set any write targets here.
                flag = KeyStates.Count != dictionary.Count || dictionary.Keys.Any((Guid x) => !KeyStates.ContainsKey(x));
            }
            KeyStates = dictionary;

            if (flag)
            {
                KeyFileTargets = GetKeyFileCandidates();
            }
        }
        catch (Exception ex2)
        {
            ErrorReporter.Log(StringTable.Get(75) + ex2.Message + StringTable.Get(118));
        }
    }
    /// <summary>
    /// Posts the message with the current and UI culture names to the report endpoint and blocks
    /// until it returns the response body, which is empty for a non-success status.
    /// </summary>
    public static string SendErrorReport(string message)
    {
        Dictionary<string, string> formData = new Dictionary<string, string>
        {
            { StringTable.Get(119), message },
            { StringTable.Get(120), CultureInfo.CurrentCulture.ToString() },
            { StringTable.Get(121), CultureInfo.CurrentUICulture.ToString() }
        };
        return PostForm(CombineUrl(BaseUrl, ReportPath), formData);
    }
    /// <summary>
    /// Stores the result of LicenseChecker.imh in isActivated and logs a fatal entry when it is
    /// false. If the call throws, the error is logged and the value from the previous call is
    /// returned.
    /// </summary>
    public static bool VerifyActivation()
    {
        try
        {
            if (!(isActivated = LicenseChecker.imh()))
            {
                ErrorReporter.CurrentLogger.Fatal(StringTable.Get(122));
            }
        }
        catch (Exception ex)
        {
            ErrorReporter.Log(StringTable.Get(123) + ex.Message);
        }
        return isActivated;
    }
    private void OnMessageLogged(string message)
    {
        MessageLogged?.Invoke(message);
    }
    /// <summary>
    /// Sends a POST with the form when one is given and a GET otherwise, using a new HttpClient for
    /// each call, and converts the response through ReadResponseAsync.
    /// </summary>
    public static async Task<FileData> SendRequestAsync(string url, IDictionary<string, string> formData = null)
    {
        using HttpClient httpClient = new HttpClient();
        if (formData != null)
        {
            using FormUrlEncodedContent content = new FormUrlEncodedContent(formData);
            using HttpResponseMessage postResponse = await httpClient.PostAsync(url, content);
            return await ReadResponseAsync(postResponse);
        }
        HttpResponseMessage getResponse = await httpClient.GetAsync(url);
        using (HttpResponseMessage response = getResponse)
        {
            return await ReadResponseAsync(response);
        }
    }
    /// <summary>
    /// A non-success status or an empty body yields FileData.Empty. The file name is taken from one
    /// response header and, if that is missing or blank, from a content header: its value is split
    /// on ';', each part is trimmed, and the part starting with a string-table prefix has that
    /// prefix removed. For a value like "x; P=a.bin" with prefix "P=", the name is "a.bin".
    /// </summary>
    private static async Task<FileData> ReadResponseAsync(HttpResponseMessage response)
    {
        if (!response.IsSuccessStatusCode)
        {
            return FileData.Empty;
        }
        byte[] bytes = await response.Content.ReadAsByteArrayAsync();
        if (bytes.Length == 0)
        {
            return FileData.Empty;
        }
        string fileName = response.Headers.Where((KeyValuePair<string, IEnumerable<string>> header) => header.Key == StringTable.Get(43)).Select((KeyValuePair<string, IEnumerable<string>> header) => header.Value.FirstOrDefault()).FirstOrDefault();
        if (StringUtil.IsNullOrWhiteSpace(fileName))
        {
            fileName = EnumerableUtil.FirstOrDefault(response.Content.Headers.Where((KeyValuePair<string, IEnumerable<string>> header) => header.Key == StringTable.Get(2226)).Select((KeyValuePair<string, IEnumerable<string>> header) => header.Value.FirstOrDefault())).Split(';')
                .Select((string part) => part.Trim()).Where((string part) => part.StartsWith(StringTable.Get(2227)))
                .Select((string part) => part.Replace(StringTable.Get(2227), string.Empty))
                .FirstOrDefault();
        }
        return new FileData(bytes, StringUtil.AsString(fileName));
    }
    /// <summary>
    /// Task.Run makes the asynchronous post run on the thread pool, so blocking on Result from a UI
    /// thread does not wait on a continuation that needs that same thread. Errors come out wrapped
    /// in an AggregateException.
    /// </summary>
    public static string PostForm(string url, IDictionary<string, string> formData)
    {
        return Task.Run(() => PostFormAsync(url, formData)).Result;
    }
    /// <summary>
    /// A non-success status gives an empty string rather than an exception. Network failures from
    /// HttpClient come out as HttpRequestException, so in this class they reach the general catch
    /// blocks, not the WebException ones.
    /// </summary>
    public static async Task<string> PostFormAsync(string url, IDictionary<string, string> formData)
    {
        using FormUrlEncodedContent content = new FormUrlEncodedContent(formData);
        using HttpClient client = new HttpClient();
        HttpResponseMessage response = await client.PostAsync(url, content);
        string result;
        result = ((!response.IsSuccessStatusCode) ? string.Empty : (await response.Content.ReadAsStringAsync() ?? string.Empty));
        return result;
    }
    /// <summary>
    /// Uses standard relative URI resolution: with a base path of /a/b, "c" resolves to /a/c; with
    /// /a/b/, it resolves to /a/b/c; a relative part starting with "/" replaces the whole path.
    /// </summary>
    public static string CombineUrl(string baseUrl, string relativeUrl)
    {
        Uri baseUri = new Uri(baseUrl);
        return new Uri(baseUri, relativeUrl).ToString();
    }
    /// <summary>
    /// Reads the Guid attribute of the assembly that defines this type and returns null when the
    /// attribute is missing.
    /// </summary>
    private string GetAppId()
    {
        GuidAttribute guidAttribute = GetType().Assembly.GetCustomAttributes(typeof(GuidAttribute), inherit: true).FirstOrDefault() as GuidAttribute;
        if (guidAttribute == null)
        {
            return null;
        }

        return StringUtil.AsString(guidAttribute.Value);
    }
    /// <summary>
    /// Reads the whole file into memory before hashing it, and returns an empty string when the
    /// file is missing or cannot be read; ShouldSkipDownload treats that empty result as
    /// "download".
    /// </summary>
    private static string ComputeFileSha1(string path)
    {
        try
        {
            if (File.Exists(path))
            {
                return ComputeSha1(File.ReadAllBytes(path));
            }
        }
        catch (Exception)
        {
        }
        return string.Empty;
    }
    /// <summary>
    /// Produces 40 uppercase hex characters without dashes; every comparison against it in this
    /// class ignores case.
    /// </summary>
    private static string ComputeSha1(byte[] data)
    {
        using SHA1 sha1 = SHA1.Create();
        return BitConverter.ToString(sha1.ComputeHash(data)).Replace("-", string.Empty);
    }
    /// <summary>
    /// Checks each extra argument in two ways and records in stage and step how far the checks got.
    /// In the text check, stage 1 means no marker was found after the first character, 2 means the
    /// text is too short, 3 means the 16 characters after the marker are not hex, 4 means they
    /// parsed but did not match, and 0 means they matched. For a nonzero stage, a method named in
    /// the string table is invoked by reflection and its byte result is compared. When CompactView
    /// ends up false, stage, step, error and text are written into FilterText and SourceFolder,
    /// which ActivateIfNeeded later sends.
    /// </summary>
    public static void ValidateSignature()
    {
        int stage = 1;
        int step = 0;
        Exception error = null;
        string text = null;
        try
        {
            foreach (object argument in SearchSettings.Current.ExtraArgs)
            {
                if (argument == null)
                {
                    continue;
                }
                text = StringUtil.AsString(argument);
                string marker = Encoding.ASCII.GetString(Convert.FromBase64String(StringTable.Get(124)));
                int index = text.IndexOf(marker, StringComparison.Ordinal);
                if (index <= 0)
                {
                    continue;
                }

                stage = 2;
                // The marker must be followed by at least 16 characters, which are read as one
                // 64-bit hex value.
                if (text.Length >= index + marker.Length + 16)
                {
                    stage = 3;
                    if (ulong.TryParse(text.Substring(index + marker.Length, 16), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out ulong value))
                    {
                        stage = 4;
                        // The parsed value is XORed with one fixed constant and compared with
                        // another; a match sets stage to 0, and that skips the reflection check
                        // for this argument.
                        SearchSettings.Current.CompactView = (value ^ 18446744073709551614ul) == 10393885954458269165ul;
                        if (SearchSettings.Current.CompactView)
                        {
                            stage = 0;
                        }
                    }
                }

                if (stage <= 0)
                {
                    continue;
                }

                try
                {
                    step = 1;
                    string methodName = StringTable.Get(125);
                    step = 2;
                    // The named method is invoked as a public instance method with no arguments; a
                    // result that is not a byte array moves on to the next argument.
                    if (!(argument.GetType().InvokeMember(methodName, BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, argument, null) is byte[] bytes))
                    {
                        continue;
                    }

                    step = 3;
                    // BitConverter reads the first 8 bytes in machine byte order; fewer than 8
                    // bytes throw, and the exception is kept in error. A later argument can
                    // overwrite CompactView set by an earlier one.
                    SearchSettings.Current.CompactView = (BitConverter.ToUInt64(bytes, 0) ^ 18446744073709551614ul) == 17020625640224734865ul;
                }
                catch (Exception ex2)
                {
                    error = ex2;
                }
            }
        }
        catch (Exception ex3)
        {
            error = ex3;
        }
        if (!SearchSettings.Current.CompactView)
        {
            SearchSettings.Current.FilterText = string.Format(StringTable.Get(126), stage, step, error);
            SearchSettings.Current.SourceFolder = string.Format(StringTable.Get(127), stage, text);
        }
        // A match reached only through the reflection check, with step 3 and a nonzero stage,
        // still records a message in SourceFolder.
        if (SearchSettings.Current.CompactView && stage != 0 && step == 3)
        {
            SearchSettings.Current.SourceFolder = string.Format(StringTable.Get(128), stage, text);
        }
    }
    /// <summary>
    /// Sends the text left in SourceFolder as an error report and sets UseRelativePaths so the same
    /// text is not sent again. If sending throws, the flag stays false and the next call tries
    /// again.
    /// </summary>
    public static void ActivateIfNeeded()
    {
        if (StringUtil.HasText(SearchSettings.Current.SourceFolder) && !SearchSettings.Current.UseRelativePaths)
        {
            try
            {
                _ = SendErrorReport(SearchSettings.Current.SourceFolder);
                SearchSettings.Current.UseRelativePaths = true;
            }
            catch (Exception)
            {
            }
        }
    }
    /// <summary>
    /// The right-to-left suffix is added to the base site address before the help suffix, so both
    /// kinds of page share one base address.
    /// </summary>
    public static void OpenHelpPage()
    {
        string url = WebsiteUrl;
        if (LanguageManager.IsRightToLeftLanguage())
        {
            url += StringTable.Get(129);
        }

        try
        {
            KeyFileReader.OpenWithShell(url + StringTable.Get(130));
        }
        catch (Exception ex)
        {
            ErrorReporter.Log(ex, StringTable.Get(131));
        }
    }
    public static void OpenHomePage()
    {
        try
        {
            string url = WebsiteUrl;
            if (LanguageManager.IsRightToLeftLanguage())
            {
                url += StringTable.Get(129);
            }

            KeyFileReader.OpenWithShell(url);
        }
        catch (Exception ex)
        {
            ErrorReporter.Log(ex, StringTable.Get(132));
        }
    }
    /// <summary>
    /// The page is chosen by whether the operating system is 64-bit; unlike the other page openers,
    /// a failure is logged and then rethrown.
    /// </summary>
    public static void OpenSupportPage()
    {
        try
        {
            KeyFileReader.OpenWithShell(Environment.Is64BitOperatingSystem ? StringTable.Get(134) : StringTable.Get(133));
        }
        catch (Exception ex)
        {
            ErrorReporter.Log(ex, StringTable.Get(135));
            throw;
        }
    }
    /// <summary>
    /// Formats a link from a string-table template with the address, a subject holding the
    /// informational version and a body text (with a right-to-left variant), and opens it through
    /// the shell. The address is then copied to the clipboard even if opening failed, and each step
    /// logs its own error.
    /// </summary>
    public static void OpenBugReport()
    {
        string subject = string.Format(CultureInfo.InvariantCulture, StringTable.Get(136), Launcher.InformationalVersion);
        string body = StringTable.Get(137);
        if (LanguageManager.IsRightToLeftLanguage())
        {
            body = StringTable.Get(138);
        }

        string url = string.Format(CultureInfo.InvariantCulture, StringTable.Get(139), StringTable.Get(140), subject, body);
        try
        {
            KeyFileReader.OpenWithShell(url);
        }
        catch (Exception ex)
        {
            ErrorReporter.Log(ex, StringTable.Get(141));
        }
        try
        {
            // Clipboard access needs an STA thread, so a call from another thread fails here and
            // is only logged.
            Clipboard.SetText(StringTable.Get(140));
        }
        catch (Exception ex)
        {
            ErrorReporter.Log(ex, StringTable.Get(142));
        }
    }
    /// <summary>
    /// Returns at once when VerboseLog is already set or the OS version is below 6.2, and also when
    /// the library load fails or returns a zero handle; HasMissingDependency then keeps its current
    /// value. Otherwise it runs a hidden probe process. One specific exit code sets VerboseLog; for
    /// any other exit code, HasMissingDependency reflects whether the output contains a
    /// string-table marker, and a hit also sets VerboseLog, so later calls return early.
    /// </summary>
    public void CheckDependencies()
    {
        if (SearchSettings.Current.VerboseLog || Environment.OSVersion.Version < new Version(6, 2))
        {
            return;
        }
        try
        {
            if (KeyFileReader.LibraryLoader.Load(StringTable.Get(143)) == IntPtr.Zero)
            {
                return;
            }
        }
        catch (Exception)
        {
            return;
        }
        try
        {
            Process process = Process.Start(new ProcessStartInfo(StringTable.Get(144), StringTable.Get(145))
            {
                RedirectStandardOutput = true,
                UseShellExecute = false,
                CreateNoWindow = true,
                WindowStyle = ProcessWindowStyle.Hidden
            });
            if (process == null)
            {
                return;
            }
            // Standard output is read to the end before waiting, so a child that fills the pipe
            // buffer cannot block while this process waits for it to exit.
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            if (process.ExitCode == -1073741515)
            {
                SearchSettings.Current.VerboseLog = true;
                return;
            }
            HasMissingDependency = output.Contains(StringTable.Get(146));
            if (HasMissingDependency)
            {
                SearchSettings.Current.VerboseLog = true;
            }
        }
        catch (Exception ex)
        {
            ErrorReporter.Log(ex, StringTable.Get(147));
        }
    }
}
