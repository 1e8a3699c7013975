/// <summary>
/// A volume the machine has (ScanDriver.ListVolumes): RootPath is where it is mounted ("C:\"), Path the name
/// that SSD overrides are kept under.
/// </summary>
public sealed class ScanResult
{
	public string Path;

	public string RootPath;
}
