using System;
using System.Collections.Generic;

using CCube.Core.DataCmdResponseVOs;

namespace CCube.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// Answer to amending an order.
	/// </summary>
	public class AmendOrderCmdResponse : DataResponse
	{
		public string BasketSurchargeMsg { get; set; }

		public string BasketSurchargeHelpMsg { get; set; }
	}
}
