using System;
using System.Collections.Generic;

using CCube.Grocery.Common.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;

namespace CCube.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The products of a shopping list.
	/// </summary>
	public class GetProductsFromShoppingListCmdResponse : FilterCmdResponseBase
	{
		public List<ProductEntity> ShoppingListProducts { get; set; }
	}
}
