/// <summary>
/// Base of the settings objects (SearchSettings2).
/// </summary>
public abstract class SettingsBase
{
	protected SettingsBase()
	{
	}
}
