/*
 * Supplies delivery addresses and their count, receives the selected row and scroll notices, and
 * flags click-and-collect address changes.
 */
using System.Collections.Generic;
using CCube.Grocery.Entity.Tactical;


namespace Grocery.iOS
{
	public interface IListDeliveryAddressDelegate
	{
		List<DeliveryAddressEntity> DeliveryAddressList();
		int DeliveryAddressListCount();
		void SelectedIndexpath(int row);
		bool IsClickAndCollectChangeAddress();
		void Scrolled();

	}
}
