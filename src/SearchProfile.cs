/*
 * Holds one set of search options as plain get/set properties whose defaults are set on the
 * fields. A profile is either a default one, whose Name always reads as the shared default name
 * whatever is stored, or a named one whose constructor rejects a blank name. The derived thread
 * properties combine ThreadCount and Parallel, Describe renders the scalar options as text, and
 * the two clone methods make shallow copies that share the filter arrays with their source.
 */
using DuplicateSearcher.Enums;
using System;

/// <summary>
/// Search settings.
/// </summary>
public class SearchProfile
{
    public const int DefaultChunkSize = 25;
    /// <summary>
    /// Kept non-null by the Name setter; for a default profile it is ignored on read.
    /// </summary>
    private string name = string.Empty;
    /// <summary>
    /// Empty arrays rather than null, so callers can enumerate filters without a null check unless
    /// a setter stores null.
    /// </summary>
    private string[] includeFolders = Array.Empty<string>();
    private string[] excludeFolders = Array.Empty<string>();
    private string[] includeFiles = Array.Empty<string>();
    private string[] excludeFiles = Array.Empty<string>();
    private string[] includeNames = Array.Empty<string>();
    private string[] excludeNames = Array.Empty<string>();
    private long minSize;
    /// <summary>
    /// Widest range by default: MinSize 0 up to long.MaxValue.
    /// </summary>
    private long maxSize = long.MaxValue;
    private bool includeHidden = true;
    private bool includeSystem = true;
    private bool includeSubfolders;
    private bool includeAll;
    private bool includeLinks;
    private bool verifyContent = true;
    private bool compareBytes = true;
    private bool includeEmpty;
    private bool skipDuplicates;
    private bool skipUnique;
    private bool useCache;
    private bool recurse = true;
    private int minDepth;
    /// <summary>
    /// Captured when the profile is built; on a one-processor machine this is 1, which leaves
    /// IsParallel false and EffectiveThreads 1.
    /// </summary>
    private int threadCount = Environment.ProcessorCount;
    private int chunkSize = DefaultChunkSize;
    private bool parallel = true;
    private AutoBool hashMode;
    private bool useHashCache;
    private bool isDefault;
    private ProfileKind kind;
    private HashAlg hashAlgorithm;
    public SearchProfile(bool isDefault)
    {
        // Name stays empty internally; the getter reports DefaultName while IsDefault is true.
        IsDefault = isDefault;
    }
    public SearchProfile(string name)
    {
        // Null, empty or whitespace names throw here, though SetName and CloneWithName accept
        // them, storing null as empty.
        if (StringUtil.IsNullOrWhiteSpace(name))
            throw new ArgumentException(StringTable.Get(1919));
        Name = name;
    }
    public string Name
    {
        // A default profile ignores the stored name, so SetName has no visible effect on it.
        get => IsDefault ? DefaultName : name;
        private set => name = value ?? string.Empty;
    }
    public static string DefaultName
    {
        get => Messages.DefaultProfileName;
    }
    public string[] IncludeFolders
    {
        get => includeFolders;
        set => includeFolders = value;
    }
    public string[] ExcludeFolders
    {
        get => excludeFolders;
        set => excludeFolders = value;
    }
    public string[] IncludeFiles
    {
        get => includeFiles;
        set => includeFiles = value;
    }
    public string[] ExcludeFiles
    {
        get => excludeFiles;
        set => excludeFiles = value;
    }
    public string[] IncludeNames
    {
        get => includeNames;
        set => includeNames = value;
    }
    public string[] ExcludeNames
    {
        get => excludeNames;
        set => excludeNames = value;
    }
    public long MinSize
    {
        get => minSize;
        set => minSize = value;
    }
    public long MaxSize
    {
        get => maxSize;
        set => maxSize = value;
    }
    public bool IncludeHidden
    {
        get => includeHidden;
        set => includeHidden = value;
    }
    public bool IncludeSystem
    {
        get => includeSystem;
        set => includeSystem = value;
    }
    public bool IncludeSubfolders
    {
        get => includeSubfolders;
        set => includeSubfolders = value;
    }
    public bool IncludeAll
    {
        get => includeAll;
        set => includeAll = value;
    }
    public bool IncludeLinks
    {
        get => includeLinks;
        set => includeLinks = value;
    }
    public bool VerifyContent
    {
        get => verifyContent;
        set => verifyContent = value;
    }
    public bool CompareBytes
    {
        get => compareBytes;
        set => compareBytes = value;
    }
    public bool IncludeEmpty
    {
        get => includeEmpty;
        set => includeEmpty = value;
    }
    public bool SkipDuplicates
    {
        get => skipDuplicates;
        set => skipDuplicates = value;
    }
    public bool SkipUnique
    {
        get => skipUnique;
        set => skipUnique = value;
    }
    public bool UseCache
    {
        get => useCache;
        set => useCache = value;
    }
    public bool Recurse
    {
        get => recurse;
        set => recurse = value;
    }
    public int MinDepth
    {
        get => minDepth;
        set => minDepth = value;
    }
    public int ThreadCount
    {
        get => threadCount;
        set => threadCount = value;
    }
    public int EffectiveThreads
    {
        // E.g. Parallel true with ThreadCount 8 gives 8, but ThreadCount 1, 0 or -1, or Parallel
        // false, gives 1.
        get => IsParallel ? ThreadCount : 1;
    }
    public int ResolvedThreads
    {
        // Unlike EffectiveThreads, this ignores Parallel and maps zero or negative counts to the
        // processor count, e.g. 0 gives Environment.ProcessorCount and 6 gives 6.
        get => ThreadCount <= 0 ? Environment.ProcessorCount : ThreadCount;
    }
    public int ChunkSize
    {
        get => chunkSize;
        set => chunkSize = value;
    }
    public bool Parallel
    {
        get => parallel;
        set => parallel = value;
    }
    public bool IsParallel
    {
        get => Parallel && ThreadCount > 1;
    }
    public AutoBool HashMode
    {
        get => hashMode;
        set => hashMode = value;
    }
    public bool UseHashCache
    {
        get => useHashCache;
        set => useHashCache = value;
    }
    public bool IsDefault
    {
        get => isDefault;
        // Private, so only construction and CloneWithName decide it; Clone keeps the source's
        // value.
        private set => isDefault = value;
    }
    public ProfileKind Kind
    {
        get => kind;
        set => kind = value;
    }
    public HashAlg HashAlgorithm
    {
        get => hashAlgorithm;
        set => hashAlgorithm = value;
    }
    public void SetName(string value)
    {
        Name = value;
    }
    public SearchProfile CloneWithName(string newName)
    {
        // MemberwiseClone is shallow: the filter arrays are shared with the source, so changing an
        // element in one shows in the other, while assigning a new array through a setter does
        // not.
        var clone = (SearchProfile)MemberwiseClone();
        // Cleared before the name is set, otherwise the getter would keep reporting DefaultName
        // for a clone of the default profile.
        clone.IsDefault = false;
        clone.Name = newName;
        return clone;
    }
    public override string ToString() => Name;
    /// <summary>
    /// Concatenates a header, Name and a newline, then each scalar option through one format string
    /// with its property name and value, ending with HashAlgorithm as Name="value"; the filter
    /// arrays, Kind and IsDefault are not included.
    /// </summary>
    public string Describe() => StringTable.Get(1909)
        + Name
        + "\n" + string.Format(StringTable.Get(1911), nameof(MinSize), MinSize)
        + string.Format(StringTable.Get(1911), nameof(MaxSize), MaxSize)
        + string.Format(StringTable.Get(1911), nameof(IncludeHidden), IncludeHidden)
        + string.Format(StringTable.Get(1911), nameof(IncludeSystem), IncludeSystem)
        + string.Format(StringTable.Get(1911), nameof(IncludeSubfolders), IncludeSubfolders)
        + string.Format(StringTable.Get(1911), nameof(IncludeAll), IncludeAll)
        + string.Format(StringTable.Get(1911), nameof(IncludeLinks), IncludeLinks)
        + string.Format(StringTable.Get(1911), nameof(VerifyContent), VerifyContent)
        + string.Format(StringTable.Get(1911), nameof(CompareBytes), CompareBytes)
        + string.Format(StringTable.Get(1911), nameof(IncludeEmpty), IncludeEmpty)
        + string.Format(StringTable.Get(1911), nameof(SkipDuplicates), SkipDuplicates)
        + string.Format(StringTable.Get(1911), nameof(SkipUnique), SkipUnique)
        + string.Format(StringTable.Get(1911), nameof(UseCache), UseCache)
        + string.Format(StringTable.Get(1911), nameof(Recurse), Recurse)
        + string.Format(StringTable.Get(1911), nameof(MinDepth), MinDepth)
        + string.Format(StringTable.Get(1911), nameof(ThreadCount), ThreadCount)
        + string.Format(StringTable.Get(1911), nameof(EffectiveThreads), EffectiveThreads)
        + string.Format(StringTable.Get(1911), nameof(ResolvedThreads), ResolvedThreads)
        + string.Format(StringTable.Get(1911), nameof(ChunkSize), ChunkSize)
        + string.Format(StringTable.Get(1911), nameof(Parallel), Parallel)
        + string.Format(StringTable.Get(1911), nameof(IsParallel), IsParallel)
        + string.Format(StringTable.Get(1911), nameof(HashMode), HashMode)
        + string.Format(StringTable.Get(1911), nameof(UseHashCache), UseHashCache)
        + $"{nameof(HashAlgorithm)}=\"{HashAlgorithm}\"";
    /// <summary>
    /// Copy setting to new <see cref="SearchProfile"/> and returned that.
    /// </summary>
    /// <returns>New searchsetting.</returns>
    public SearchProfile Clone()
    {
        // Shallow like CloneWithName, but it also copies IsDefault, so a clone of the default
        // profile still reports DefaultName and RemoveProfile would reject it.
        return (SearchProfile)MemberwiseClone();
    }
}
