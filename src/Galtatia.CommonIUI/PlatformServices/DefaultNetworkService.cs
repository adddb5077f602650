namespace Galtatia.Common.PlatformServices
{
	/// <summary>
	/// Used when no platform service is supplied. It never raises NetworkAvailabilityUpdated.
	/// </summary>
	public class DefaultNetworkService : INetworkService
	{
		public DefaultNetworkService ()
		{
		}

		public event NetworkAvailabilityHandler NetworkAvailabilityUpdated;

		public bool NetworkAvailable ()
		{
			// for the default, we assume a connection is available
			return true;
		}
	}
}
