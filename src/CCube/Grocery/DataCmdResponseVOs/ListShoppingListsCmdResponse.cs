/*
 * Answer to listing the customer's shopping lists, on top of DataResponse's shared fields.
 */
using System;
using System.Collections.Generic;

using CCube.Core.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;

namespace CCube.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The customer's shopping lists.
	/// </summary>
	public class ListShoppingListsCmdResponse : DataResponse
	{
		/// <summary>
		/// Lists only; their products come separately through
		/// GetProductsFromShoppingListCmdParamVO, page by page.
		/// </summary>
		public List<ShoppingListEntity> ShoppingListEntityList { get; set; }
	}
}
