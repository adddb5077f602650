using System;

namespace CCube.Grocery
{
	/// <summary>
	/// How the customer gets the order: delivered home or collected.
	/// The several names of each kind are the same value.
	/// </summary>
	public enum SlotType
	{
		Delivery = 0,
		DELIVERY = Delivery,
		DELIVERY_SLOT = Delivery,
		HomeDelivery = Delivery,
		Collection = 1,
		COLLECTION = Collection,
		COLLECTION_SLOT = Collection,
		CollectionPoint = Collection,
		ClickAndCollect = Collection,
		Click = Collection
	}
}
