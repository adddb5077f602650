/*
 * My-orders table source contract: previous and pending order lists, opening a previous order by
 * index, cancel and amend by index path, and scroll offsets.
 */
using System.Collections.Generic;
using CCube.Grocery.Entity.Tactical;
using MonoTouch.Foundation;
using Grocery.Common;
using Galtatia.Common.Providers;

namespace Grocery.iOS
{
	public interface IMyOrdersTableViewSourceDelegate
	{
		List<PreviousOrderEntity> GetPreviousOrders();
		List<PendingOrderEntity> GetPendingOrders();
		void PushPreviousOrderPlp(int index);
		void CancelOrder(NSIndexPath index);
		void AmendOrder(NSIndexPath index);
		void Scrolled(float lastOffset, float newOffset);
	}
}
