using System;
using System.Collections.Generic;
using System.Linq;

public sealed class ProfileManager
{
    private readonly SearchSettings2 settings;
    private readonly SearchProfile defaultProfile = new SearchProfile(true);
    private readonly List<SearchProfile> profiles = new List<SearchProfile>();
    /// <summary> Reserved name. </summary>
    private readonly string[] reservedNames = new string[] { StringTable.Get(197), StringTable.Get(1921), "None", "False" };
    public ProfileManager(SearchSettings2 searchSettings)
    {
        this.settings = searchSettings;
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
    /// Gets a value indicating whether any profile was built from an extension list.
    /// </summary>
    public bool HasSpecialProfiles
    {
        get => Profiles.Any(e => e.Kind != ProfileKind.None);
    }
    /// <summary>
    /// Gets list of <see cref="SearchProfile"/> and appends <see cref="DefaultProfile"/> at position 0.
    /// </summary>
    public List<SearchProfile> AllProfiles
    {
        get
        {
            var list = Profiles.ToList();
            list.Insert(0, DefaultProfile);
            return list;
        }
    }
    /// <summary>
    /// Adds the profiles built from the extension lists that are still missing.
    /// </summary>
    public void EnsureSpecialProfiles()
    {
        if (!Profiles.Any(e => e.Kind == ProfileKind.IncludeExtensions))
        {
            var setting = new SearchProfile(Messages.IncludeExtensionsProfileName);
            setting.Kind = ProfileKind.IncludeExtensions;
            setting.IncludeAll = true;
            setting.IncludeFolders = EnumerableUtil.EmptyIfNull(settings.IncludeExtensions).Select(e => "*" + e).ToArray();
            Profiles.Add(setting);
        }
        if (!Profiles.Any(e => e.Kind == ProfileKind.ExcludeExtensions))
        {
            var setting = new SearchProfile(Messages.ExcludeExtensionsProfileName);
            setting.Kind = ProfileKind.ExcludeExtensions;
            setting.IncludeAll = true;
            setting.IncludeFolders = EnumerableUtil.EmptyIfNull(settings.ExcludeExtensions).Select(e => "*" + e).ToArray();
            Profiles.Add(setting);
        }
        if (!Profiles.Any(e => e.Kind == ProfileKind.SkipExtensions))
        {
            var setting = new SearchProfile(Messages.SkipExtensionsProfileName);
            setting.Kind = ProfileKind.SkipExtensions;
            setting.IncludeAll = true;
            setting.IncludeFolders = EnumerableUtil.EmptyIfNull(settings.SkipExtensions).Select(e => "*" + e).ToArray();
            Profiles.Add(setting);
        }
    }
    public IEnumerable<SearchProfile> SortedProfiles()
    {
        var list = Profiles.OrderBy(e => e.Name);
        return list;
    }
    public IEnumerable<SearchProfile> ProfilesWithDefault()
    {
        var list = SortedProfiles().ToList();
        list.Insert(0, DefaultProfile);
        return list;
    }
    public void AddProfile(SearchProfile setting)
    {
        var obj = FindProfile(setting.Name);
        if (obj != null)
            return;
        Profiles.Add(setting);
    }
    public SearchProfile FindProfile(string name)
    {
        var nameArg = name;
        if (StringUtil.IsEmpty(nameArg))
            return DefaultProfile;
        if (nameArg == SearchProfile.DefaultName || reservedNames.Any(e => e.Equals(nameArg, StringComparison.OrdinalIgnoreCase)))
            return DefaultProfile;
        return Profiles.FirstOrDefault(e => e.Name.Equals(nameArg, StringComparison.CurrentCultureIgnoreCase));
    }
    public SearchProfile FindProfileOrDefault(string name)
    {
        return FindProfile(name) ?? DefaultProfile;
    }
    public void RemoveProfileByName(string name)
    {
        if (StringUtil.IsEmpty(name))
            return;
        var searchSettingsObj = FindProfile(name);
        RemoveProfile(searchSettingsObj);
    }
    public void RemoveProfile(SearchProfile org)
    {
        if (org == null)
            return;
        if (org.IsDefault)
            throw new InvalidOperationException("Remove is being called on default search settings.");
        Profiles.Remove(org);
    }
}
