using System.Collections.Generic;

/// <summary>
/// A localisable component: hands its default texts to the logger and takes translated texts.
/// </summary>
public interface IFilterDialog
{
	void ExportTexts(StringTableLogger logger);

	/// <summary>
	/// KeyBindingsDialog calls this from its constructor when overrides exist.
	/// </summary>
	void ApplyTexts(Dictionary<string, string> strings);
}
