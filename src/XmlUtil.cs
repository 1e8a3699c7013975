/*
 * Writes attribute values on an XElement in culture-independent text: booleans as 1 or 0, and
 * numbers in invariant format.
 */
using System.Globalization;
using System.Xml.Linq;

public static class XmlUtil
{
	public static void SetBool(XElement element, string name, bool value)
	{
		element.SetAttributeValue(name, value ? "1" : "0");
	}

	public static void SetBoolUnlessDefault(XElement element, string name, bool value, bool defaultValue = true)
	{
		// A value equal to the default removes the attribute, because a null value deletes it, so
		// defaults never appear in the XML.
		if (value == defaultValue)
		{
			element.SetAttributeValue(name, null);
			return;
		}
		SetBool(element, name, value);
	}

	public static void SetInt(XElement element, string name, int value)
	{
		element.SetAttributeValue(name, value.ToString(CultureInfo.InvariantCulture));
	}

	public static void SetLong(XElement element, string name, long value)
	{
		element.SetAttributeValue(name, value.ToString(CultureInfo.InvariantCulture));
	}

	public static void SetString(XElement element, string name, string value)
	{
		// A null string removes the attribute rather than writing an empty one.
		element.SetAttributeValue(name, value);
	}
}
