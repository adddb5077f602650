using System;
using System.Collections.Generic;

using CCube.Grocery.Common.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;

namespace CCube.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The other products of a product's shelf.
	/// </summary>
	public class RestOfShelfCmdResponse : FilterCmdResponseBase
	{
		public List<ProductEntity> ProductList { get; set; }
	}
}
