/// <summary>
/// Base of the settings objects (ScanSettings).
/// </summary>
public abstract class SettingsBase
{
	/// <summary>
	/// Protected so that only derived settings classes can create an instance.
	/// </summary>
	protected SettingsBase()
	{
	}
}
