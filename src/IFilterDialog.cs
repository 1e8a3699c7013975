using System.Collections.Generic;

/// <summary>
/// A localisable component: hands its default texts to the logger and takes translated texts.
/// </summary>
public interface IFilterDialog
{
	void __n502efcb2fd8e25e3b2a30ab0(StringTableLogger logger);

	void __n80e22b40b6ed7b2d8127bb1c(Dictionary<string, string> strings);
}
