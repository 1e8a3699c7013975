/*
 * Holds the scan's run-wide state: path lists, extension sets, limits, drive caches and the
 * profile manager with its active profile. The file and name filter properties store nothing
 * themselves but read and write the active profile, so switching ActiveProfile changes what they
 * return, and writing them with no profile chosen edits the default profile. RefreshDriveCache
 * rebuilds per-volume drive facts from the given drives and the SSD overrides, which IsSsdPath and
 * SetSsdPath keep under one normalised path key.
 */
using System.Collections.Generic;
using System.Linq;
using WmiDriveInfo.WmiObjects;

public sealed class ScanSettings : SettingsBase
{
    private SearchProfile activeProfile;
    public IList<string> IncludedPaths;
    public IList<string> ExcludedPaths;
    public Dictionary<string, DriveCacheInfo> DriveInfoCache;
    public Dictionary<string, string> DriveLetters;
    public Dictionary<string, bool> SsdOverrides;
    private ProfileManager profiles;
    private bool isQuiet;
    private string searchRoot;
    private HashSet<string> includeExtensions;
    private HashSet<string> excludeExtensions;
    private HashSet<string> skipExtensions;
    private long limit;
    private long offset;
    private string[] excludedSuffixes;
    private int refreshPercent;
    public ScanSettings()
    {
        IncludedPaths = new string[] { StringTable.Get(1926) };
        ExcludedPaths = new string[] { StringTable.Get(1927) };
        DriveInfoCache = new Dictionary<string, DriveCacheInfo>();
        DriveLetters = new Dictionary<string, string>();
        SsdOverrides = new Dictionary<string, bool>();
        searchRoot = string.Empty;
        includeExtensions = new HashSet<string>();
        excludeExtensions = new HashSet<string>();
        skipExtensions = new HashSet<string>();
        limit = 4L;
        // Split on ';' keeps empty entries, so a doubled or trailing separator leaves an empty
        // string in the array.
        excludedSuffixes = StringTable.Get(1928).Split(new char[] { ';' });
        refreshPercent = 90;
        // The manager must exist before ActiveProfile is set, because the argument reads
        // Profiles.DefaultProfile; the manager only keeps this reference, and the extension sets
        // it later reads are already created above.
        Profiles = new ProfileManager(this);
        ActiveProfile = Profiles.DefaultProfile;
    }
    public string[] IncludeFiles
    {
        get => ActiveProfile.IncludeFiles;
        set => ActiveProfile.IncludeFiles = value;
    }
    public string[] ExcludeFiles
    {
        get => ActiveProfile.ExcludeFiles;
        set => ActiveProfile.ExcludeFiles = value;
    }
    public string[] IncludeNames
    {
        get => ActiveProfile.IncludeNames;
        set => ActiveProfile.IncludeNames = value;
    }
    public string[] ExcludeNames
    {
        get => ActiveProfile.ExcludeNames;
        set => ActiveProfile.ExcludeNames = value;
    }
    public SearchProfile ActiveProfile
    {
        // Null is never kept: both getter and setter fall back to the manager's default profile.
        get => activeProfile ?? Profiles.DefaultProfile;
        [param: AllowNull]
        set => activeProfile = value ?? Profiles.DefaultProfile;
    }
    public ProfileManager Profiles
    {
        get => profiles;
        set => profiles = value;
    }
    public bool IsQuiet
    {
        get => isQuiet;
        set => isQuiet = value;
    }
    public bool IsRunning
    {
        get => !IsQuiet;
    }
    public string Description
    {
        get => ActiveProfile.Name;
    }
    public string SearchRoot
    {
        get => searchRoot;
        set => searchRoot = value;
    }
    public HashSet<string> IncludeExtensions
    {
        get => includeExtensions;
        set => includeExtensions = value;
    }
    public HashSet<string> ExcludeExtensions
    {
        get => excludeExtensions;
        set => excludeExtensions = value;
    }
    public HashSet<string> SkipExtensions
    {
        get => skipExtensions;
        set => skipExtensions = value;
    }
    public long Limit
    {
        get => limit;
        set => limit = value;
    }
    public long Offset
    {
        get => offset;
        set => offset = value;
    }
    public long Remaining
    {
        // Not clamped: with the defaults Limit 4 and Offset 0 this gives 4, but an Offset above
        // Limit makes it negative.
        get => Limit - Offset;
    }
    public string[] ExcludedSuffixes
    {
        get => excludedSuffixes;
        set => excludedSuffixes = value;
    }
    public int RefreshPercent
    {
        get => refreshPercent;
        set => refreshPercent = value;
    }
    public void RefreshDriveCache(WmiDiskDriveInfo[] drives, IList<ScanResult> results)
    {
        // Cleared first, so volumes missing from this call's results lose their old entries.
        DriveInfoCache.Clear();
        foreach (var volume in results)
        {
            // First two characters of the root, e.g. C:\ gives C:; a root shorter than two
            // characters makes Substring throw ArgumentOutOfRangeException.
            var letter = volume.RootPath.Substring(0, 2);
            // Takes the first drive whose letter list, resolved through the DriveLetters map,
            // contains that letter; the == comparison is case-sensitive.
            var drive = drives.FirstOrDefault(d => WmiHelpers.GetDriveLetters(d, DriveLetters).Any(candidate => candidate == letter));
            if (drive != null)
            {
                var info = new DriveCacheInfo();
                info.Model = WmiHelpers.GetModel(drive);
                // An override can mark a drive SSD that is not reported as one, but cannot turn a
                // reported SSD off.
                info.IsSsd = drive.IsSsd || IsSsdPath(volume.Path);
                info.IsVirtual = drive.IsVirtual;
                // Keyed by RootPath, so two results sharing a root overwrite each other and the
                // last one wins.
                DriveInfoCache[volume.RootPath] = info;
            }
            else
            {
                var info = new DriveCacheInfo();
                info.IsSsd = IsSsdPath(volume.Path);
                DriveInfoCache[volume.RootPath] = info;
            }
        }
        ErrorReporter.Log(StringTable.Get(1924));
        foreach (var pair in DriveInfoCache)
        {
            ErrorReporter.Log(string.Format(StringTable.Get(1925), pair.Key, pair.Value));
        }
    }
    public bool IsSsdPath(string path)
    {
        if (StringUtil.IsNullOrWhiteSpace(path))
            return false;
        // Removes every occurrence of the prefix, not just the leading one, then trailing
        // backslashes; e.g. prefix followed by D:\ becomes D:. A path without the prefix is looked
        // up unchanged, so D:\ and D: are different keys.
        if (path.StartsWith(StringTable.Get(1878)))
            path = StringUtil.TrimEnd(path.Replace(StringTable.Get(1878), string.Empty), '\\');
        return DictionaryHelpers.GetOrDefault(SsdOverrides, path, false);
    }
    public void SetSsdPath(string path, bool isSsd)
    {
        if (StringUtil.IsNullOrWhiteSpace(path))
            return;
        if (path.StartsWith(StringTable.Get(1878)))
            path = StringUtil.TrimEnd(path.Replace(StringTable.Get(1878), string.Empty), '\\');
        // Clearing removes the key instead of storing false, so entries written here are always
        // true; IsSsdPath treats a missing key as false.
        if (!isSsd)
        {
            SsdOverrides.Remove(path);
            return;
        }
        SsdOverrides[path] = true;
    }
}
