/*
 * A three-way setting (Auto, No, Yes), with Auto as the zero default.
 */
namespace DuplicateSearcher.Enums
{
	public enum AutoBool
	{
		Auto = 0,
		No = 1,
		Yes = 2
	}
}
