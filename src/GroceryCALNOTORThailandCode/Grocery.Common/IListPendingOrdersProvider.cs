/*
 * Entity-list provider of PreviousOrderEntity items that also exposes previous orders and pending
 * orders as separate enumerations.
 */
using CCube.Grocery.Entity.Tactical;
using System.Collections.Generic;
using Galtatia.Common.Providers;

namespace Grocery.Common
{
	public interface IListPendingOrdersProvider : IEntityListProvider<PreviousOrderEntity>
	{
		IEnumerable<PreviousOrderEntity> PreviousOrders();
		IEnumerable<PendingOrderEntity> PendingOrders();
	}
}
