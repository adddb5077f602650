using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Lists the customer's pending (and previous) orders.
	/// </summary>
	public class ListPendingOrdersCmdParamVO : DataCmdParamVO
	{
		public ListPendingOrdersCmdParamVO(bool includePreviousOrders)
		{
			IncludePreviousOrders = includePreviousOrders;
		}

		public bool IncludePreviousOrders { get; set; }
	}
}
