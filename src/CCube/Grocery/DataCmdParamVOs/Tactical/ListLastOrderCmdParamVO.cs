using System;
using System.Collections.Generic;

using CCube.Grocery.Common.DataCmdParamVOs.Tactical;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Lists the products of the customer's last order.
	/// </summary>
	public class ListLastOrderCmdParamVO : FilterCommandParamBase
	{
		public ListLastOrderCmdParamVO(int page)
		{
			Page = page;
		}
	}
}
