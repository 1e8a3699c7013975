using System.Xml.Linq;

public static class wt
{
	public static string ValueOr(XAttribute attribute, string defaultValue)
	{
		return attribute == null ? defaultValue : attribute.Value;
	}
}
