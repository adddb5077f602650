/*
 * Declares a single callback signalling that an address has been selected.
 */
namespace Galtatia.iOS.UI
{
	public interface IAddressChooseDelegate
	{
		void AddressSelected();
	}
}
