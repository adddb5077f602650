/*
 * Callback signalling that a new address was added.
 */
namespace Grocery.iOS
{
	public interface INewAddressAddedDelegate
	{
		void NewAddresAdded ();
	}
}
