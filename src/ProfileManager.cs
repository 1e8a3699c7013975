using System;
using System.Collections.Generic;
using System.Linq;

public sealed class ProfileManager
{
    private readonly SearchSettings2 searchSettings;
    private readonly SearchProfile defaultSearchSettings = new SearchProfile(true);
    private readonly List<SearchProfile> searchSettingsCollection = new List<SearchProfile>();
    /// <summary> Reserved name. </summary>
    private readonly string[] reservedSearchSettingsName = new string[] { StringTable.Get(197), StringTable.Get(1921), "None", "False" };
    public ProfileManager(SearchSettings2 searchSettings)
    {
        this.searchSettings = searchSettings;
    }
    /// <summary> Default search settings. </summary>
    public SearchProfile DefaultProfile
    {
        get => defaultSearchSettings;
    }
    /// <summary> Search settings collections. </summary>
    private List<SearchProfile> SearchSettingsCollections
    {
        get => searchSettingsCollection;
    }
    /// <summary>
    /// Gets a value indicating whether any profile was built from an extension list.
    /// </summary>
    public bool HasSpecialProfiles
    {
        get => SearchSettingsCollections.Any(e => e.Kind != ProfileKind.None);
    }
    /// <summary>
    /// Gets list of <see cref="SearchProfile"/> and appends <see cref="DefaultProfile"/> at position 0.
    /// </summary>
    public List<SearchProfile> AllProfiles
    {
        get
        {
            var list = SearchSettingsCollections.ToList();
            list.Insert(0, DefaultProfile);
            return list;
        }
    }
    /// <summary>
    /// Adds the profiles built from the extension lists that are still missing.
    /// </summary>
    public void EnsureSpecialProfiles()
    {
        if (!SearchSettingsCollections.Any(e => e.Kind == ProfileKind.IncludeExtensions))
        {
            var setting = new SearchProfile(Messages.IncludeExtensionsProfileName);
            setting.Kind = ProfileKind.IncludeExtensions;
            setting.IncludeAll = true;
            setting.IncludeFolders = EnumerableUtil.EmptyIfNull(searchSettings.IncludeExtensions).Select(e => "*" + e).ToArray();
            SearchSettingsCollections.Add(setting);
        }
        if (!SearchSettingsCollections.Any(e => e.Kind == ProfileKind.ExcludeExtensions))
        {
            var setting = new SearchProfile(Messages.ExcludeExtensionsProfileName);
            setting.Kind = ProfileKind.ExcludeExtensions;
            setting.IncludeAll = true;
            setting.IncludeFolders = EnumerableUtil.EmptyIfNull(searchSettings.ExcludeExtensions).Select(e => "*" + e).ToArray();
            SearchSettingsCollections.Add(setting);
        }
        if (!SearchSettingsCollections.Any(e => e.Kind == ProfileKind.SkipExtensions))
        {
            var setting = new SearchProfile(Messages.SkipExtensionsProfileName);
            setting.Kind = ProfileKind.SkipExtensions;
            setting.IncludeAll = true;
            setting.IncludeFolders = EnumerableUtil.EmptyIfNull(searchSettings.SkipExtensions).Select(e => "*" + e).ToArray();
            SearchSettingsCollections.Add(setting);
        }
    }
    public IEnumerable<SearchProfile> SortedProfiles()
    {
        var list = SearchSettingsCollections.OrderBy(e => e.Name);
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
        SearchSettingsCollections.Add(setting);
    }
    public SearchProfile FindProfile(string name)
    {
        var nameArg = name;
        if (StringUtil.IsEmpty(nameArg))
            return DefaultProfile;
        if (nameArg == SearchProfile.DefaultName || reservedSearchSettingsName.Any(e => e.Equals(nameArg, StringComparison.OrdinalIgnoreCase)))
            return DefaultProfile;
        return SearchSettingsCollections.FirstOrDefault(e => e.Name.Equals(nameArg, StringComparison.CurrentCultureIgnoreCase));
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
        SearchSettingsCollections.Remove(org);
    }
}
