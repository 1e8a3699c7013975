/*
 * Reports offline only when no network is available; a failed check counts as online.
 */
using System.Net.NetworkInformation;

public static class NetworkStatus
{
	public static bool IsOffline
	{
		get
		{
			try
			{
				return !NetworkInterface.GetIsNetworkAvailable();
			}
			catch (System.Exception)
			{
				return false;
			}
		}
	}
}
