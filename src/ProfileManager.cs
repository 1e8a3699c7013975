/*
 * Owns the list of named search profiles plus a separate default profile that AddProfile never
 * lets into that list. Lookups by name treat empty, the default name and a few reserved names as
 * the default profile, so those names can never be added or removed as ordinary profiles.
 * EnsureSpecialProfiles reads the extension sets of the ScanSettings passed in to create any
 * missing extension profiles, and the listing members return new lists with the default placed
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public sealed class ProfileManager
{
    private readonly ScanSettings settings;
    private readonly SearchProfile defaultProfile = new SearchProfile(true);
    private readonly List<SearchProfile> profiles = new List<SearchProfile>();
    /// <summary> Reserved name. </summary>
    private readonly string[] reservedNames = new string[] { StringTable.Get(197), StringTable.Get(1921), "None", "False" };
    public ProfileManager(ScanSettings settings)
    {
        this.settings = settings;
    }
    /// <summary> Default search settings. </summary>
    public SearchProfile DefaultProfile
    {
        get => defaultProfile;
    }
    /// <summary> Search settings collections. </summary>
    private List<SearchProfile> Profiles
    {
        get => profiles;
    }
    /// <summary>
    /// Gets list of <see cref="SearchProfile"/> and appends <see cref="DefaultProfile"/> at position 0.
    /// </summary>
    public List<SearchProfile> AllProfiles
    {
        get
        {
            // ToList copies, so inserting the default does not put it into the stored list; order
            // here is insertion order, unlike ProfilesWithDefault, which sorts by name.
            var result = Profiles.ToList();
            result.Insert(0, DefaultProfile);
            return result;
        }
    }
    /// <summary>
    /// Adds the profiles built from the extension lists that are still missing.
    /// </summary>
    public void EnsureSpecialProfiles()
    {
        // Each of the three checks goes by Kind, not name, so a renamed extension profile still
        // counts and is not recreated; each extension becomes a wildcard pattern, e.g. ".jpg"
        // becomes "*.jpg", stored in IncludeFolders.
        if (!Profiles.Any(existing => existing.Kind == ProfileKind.IncludeExtensions))
        {
            var profile = new SearchProfile(Messages.IncludeExtensionsProfileName);
            profile.Kind = ProfileKind.IncludeExtensions;
            profile.IncludeAll = true;
            profile.IncludeFolders = EnumerableUtil.EmptyIfNull(settings.IncludeExtensions).Select(extension => "*" + extension).ToArray();
            Profiles.Add(profile);
        }
        if (!Profiles.Any(existing => existing.Kind == ProfileKind.ExcludeExtensions))
        {
            var profile = new SearchProfile(Messages.ExcludeExtensionsProfileName);
            profile.Kind = ProfileKind.ExcludeExtensions;
            profile.IncludeAll = true;
            profile.IncludeFolders = EnumerableUtil.EmptyIfNull(settings.ExcludeExtensions).Select(extension => "*" + extension).ToArray();
            Profiles.Add(profile);
        }
        if (!Profiles.Any(existing => existing.Kind == ProfileKind.SkipExtensions))
        {
            var profile = new SearchProfile(Messages.SkipExtensionsProfileName);
            profile.Kind = ProfileKind.SkipExtensions;
            profile.IncludeAll = true;
            profile.IncludeFolders = EnumerableUtil.EmptyIfNull(settings.SkipExtensions).Select(extension => "*" + extension).ToArray();
            Profiles.Add(profile);
        }
    }
    public IEnumerable<SearchProfile> SortedProfiles()
    {
        return Profiles.OrderBy(profile => profile.Name);
    }
    public IEnumerable<SearchProfile> ProfilesWithDefault()
    {
        var result = SortedProfiles().ToList();
        result.Insert(0, DefaultProfile);
        return result;
    }
    public void AddProfile(SearchProfile profile)
    {
        // A name already present (ignoring case) or one that FindProfile maps to the default, such
        // as an empty or reserved name, makes this a silent no-op.
        var existing = FindProfile(profile.Name);
        if (existing != null)
            return;
        Profiles.Add(profile);
    }
    public SearchProfile FindProfile(string name)
    {
        if (StringUtil.IsEmpty(name))
            return DefaultProfile;
        // The default name is matched exactly, reserved names ordinally ignoring case, and stored
        // names with current-culture ignore-case; e.g. "none" matches the reserved "None" and
        // returns the default.
        if (name == SearchProfile.DefaultName || reservedNames.Any(reserved => reserved.Equals(name, StringComparison.OrdinalIgnoreCase)))
            return DefaultProfile;
        // Returns null when nothing matches; FindProfileOrDefault turns that null into the default
        // profile.
        return Profiles.FirstOrDefault(profile => profile.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase));
    }
    public SearchProfile FindProfileOrDefault(string name)
    {
        return FindProfile(name) ?? DefaultProfile;
    }
    public void RemoveProfileByName(string name)
    {
        if (StringUtil.IsEmpty(name))
            return;
        // A reserved or default name resolves to the default profile here, which makes
        // RemoveProfile throw; an unknown name resolves to null and nothing happens.
        var profile = FindProfile(name);
        RemoveProfile(profile);
    }
    public void RemoveProfile(SearchProfile profile)
    {
        if (profile == null)
            return;
        if (profile.IsDefault)
            throw new InvalidOperationException("Remove is being called on default search settings.");
        Profiles.Remove(profile);
    }
}
