/*
 * Declares a network availability query plus an event whose handler receives an availability flag.
 */
namespace Galtatia.Common.PlatformServices
{
	public interface INetworkService
	{
		event NetworkAvailabilityHandler NetworkAvailabilityUpdated;

		bool NetworkAvailable ();
	}

	public delegate void NetworkAvailabilityHandler(bool available);
}
