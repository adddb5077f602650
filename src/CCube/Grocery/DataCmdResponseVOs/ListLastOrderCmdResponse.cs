using System;
using System.Collections.Generic;

using CCube.Grocery.Common.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;

namespace CCube.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The products of the customer's last order.
	/// </summary>
	public class ListLastOrderCmdResponse : FilterCmdResponseBase
	{
		public List<ProductEntity> LastOrderList { get; set; }
	}
}
