/*
 * Previous-order table contract: previous and pending order lists, opening a previous order by
 * index, and the pending-order ProviderState.
 */
using System.Collections.Generic;
using CCube.Grocery.Entity.Tactical;
using Grocery.Common;
using Galtatia.Common.Providers;

namespace Grocery.iOS
{
	public interface IPreviousOrderTableViewDelegate
	{
		List<PreviousOrderEntity> GetPreviousOrders();
		List<PendingOrderEntity> GetPendingOrders();
		void PushPreviousOrderPlp(int index);
		ProviderState PendingOrderProviderState();
	}
}
