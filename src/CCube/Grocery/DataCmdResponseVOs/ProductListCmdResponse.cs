using System;
using System.Collections.Generic;

using CCube.Grocery.Common.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;

namespace CCube.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The products of a category (shelf).
	/// </summary>
	public class ProductListCmdResponse : FilterCmdResponseBase
	{
		public List<ProductEntity> ProductList { get; set; }
	}
}
