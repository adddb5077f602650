using System;
using System.Collections.Generic;

using CCube.Grocery.Common.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;

namespace CCube.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The products of a previous order.
	/// </summary>
	public class GetOrderDetailsCmdResponse : FilterCmdResponseBase
	{
		public List<ProductEntity> ListProductsEntity { get; set; }
	}
}
