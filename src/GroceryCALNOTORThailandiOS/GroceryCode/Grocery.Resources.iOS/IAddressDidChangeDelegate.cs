/*
 * Callback signalling that an address changed.
 */
namespace Grocery.iOS
{
	public interface IAddressDidChangedDelegate
	{
		void AddressChanged ();
	}
}
