/*
 * Reads an attribute's value, or the default when it is absent.
 */
using System.Xml.Linq;

public static class XAttributeReader
{
	public static string ValueOr(XAttribute attribute, string defaultValue)
	{
		return attribute == null ? defaultValue : attribute.Value;
	}
}
