using Galtatia.Common.Providers;

namespace Grocery.Common
{
	/// <summary>
	/// Books (reserves) a delivery or collection slot through the web API.
	/// </summary>
	public interface IBookSlotProvider : IProvider
	{
		void InitialiseWithDeliverySlot(Slot slotToBook);
		void InitialiseWithCollectionSlot(Slot slotToBook, string virtualStoreId, string postcode);
	}
}
