using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Starts amending a pending order: its lines go back into the basket.
	/// </summary>
	public class AmendOrderCmdParamVO : DataCmdParamVO
	{
		public AmendOrderCmdParamVO(string orderNumber)
		{
			OrderNumber = orderNumber;
		}

		public string OrderNumber { get; set; }

		public bool IsSurchargeMessageRequired { get; set; }
	}
}
