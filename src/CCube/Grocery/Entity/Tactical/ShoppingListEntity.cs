using System;
using System.Collections.Generic;

namespace CCube.Grocery.Entity.Tactical
{
	/// <summary>
	/// One of the customer's shopping lists.
	/// </summary>
	public class ShoppingListEntity
	{
		public string ShoppingListId { get; set; }

		public string Name { get; set; }

		public int ItemsCount { get; set; }
	}
}
