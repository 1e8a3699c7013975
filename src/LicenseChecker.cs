/// <summary>
/// Whether this copy is activated, read from the licence data that LicenseInfo hands to FileListModel.
/// </summary>
internal static class LicenseChecker
{
	/// <summary>A licence with its keys is loaded and has not expired or been revoked (no licence: not activated).</summary>
	public static bool imh()
	{
		SessionDictionary options = FileListModel.GetGlobalOptions();
		return options != null && options.IsUsable();
	}
}
