/// <summary>
/// Names behind the language menu's items ("language|description").
/// </summary>
public static class EncodingNames
{
	/// <summary>The language name of a menu text: the part before '|', as SelectLanguageMenuItem reads it.</summary>
	public static string FromMenuText(string menuText)
	{
		// Null gives empty. Text without '|' comes back whole.
		return (menuText ?? string.Empty).Split('|')[0];
	}
}
