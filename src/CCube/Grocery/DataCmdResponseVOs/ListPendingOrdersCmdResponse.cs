using System;
using System.Collections.Generic;

using CCube.Core.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;

namespace CCube.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The customer's pending and previous orders.
	/// </summary>
	public class ListPendingOrdersCmdResponse : DataResponse
	{
		public List<PendingOrderEntity> PendingOrders { get; set; }

		public List<PreviousOrderEntity> PreviousOrders { get; set; }
	}
}
