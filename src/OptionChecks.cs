/// <summary>
/// Licence-dependent parts of the main window.
/// </summary>
internal static class OptionChecks
{
	/// <summary>The File menu (results files) is shown for a licence that allows it; without a licence it is not.</summary>
	public static bool AllowsFileMenu(SessionDictionary options)
	{
		return options != null && options.IsAllowed();
	}
}
