using System;
using System.Collections.Generic;

using CCube.Grocery.Common.DataCmdParamVOs.Tactical;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Lists the products of one of the customer's shopping lists.
	/// </summary>
	public class GetProductsFromShoppingListCmdParamVO : FilterCommandParamBase
	{
		public GetProductsFromShoppingListCmdParamVO(string shoppingListId, int page)
		{
			ShoppingListId = shoppingListId;
			Page = page;
		}

		public string ShoppingListId { get; set; }
	}
}
