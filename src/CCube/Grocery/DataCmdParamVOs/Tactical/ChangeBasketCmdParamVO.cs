using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Changes the basket: the quantity, note or substitution choice of one product, or of several lines at once.
	/// </summary>
	public class ChangeBasketCmdParamVO : DataCmdParamVO
	{
		/// <summary>
		/// A line to change: its quantity (or weight) before and after, and the unit the customer chose.
		/// </summary>
		public class BasketLineItem
		{
			public BasketLineItem(string productId, float currentQuantity, string customerUnitChoice, float requestedQuantity, string currentCustomerUnitChoice)
			{
				ProductId = productId;
				CurrentQuantity = currentQuantity;
				CustomerUnitChoice = customerUnitChoice;
				RequestedQuantity = requestedQuantity;
				CurrentCustomerUnitChoice = currentCustomerUnitChoice;
			}

			public string ProductId { get; set; }

			public float CurrentQuantity { get; set; }

			public string CustomerUnitChoice { get; set; }

			public float RequestedQuantity { get; set; }

			public string CurrentCustomerUnitChoice { get; set; }
		}

		public ChangeBasketCmdParamVO()
		{
		}

		public ChangeBasketCmdParamVO(string productId, int quantity)
		{
			ProductId = productId;
			Quantity = quantity;
		}

		public ChangeBasketCmdParamVO(List<BasketLineItem> basketLineItems)
		{
			BasketLineItems = basketLineItems;
		}

		public string ProductId { get; set; }

		public string BaseProductId { get; set; }

		/// <summary>
		/// How many to add (negative to remove).
		/// </summary>
		public int Quantity { get; set; }

		public List<BasketLineItem> BasketLineItems { get; set; }

		/// <summary>
		/// True to add several products at once, listed in <see cref="ProductIdsWithQuantities"/>.
		/// </summary>
		public bool MultiAdd { get; set; }

		/// <summary>
		/// "id~quantity" pairs separated by "|".
		/// </summary>
		public string ProductIdsWithQuantities { get; set; }

		/// <summary>
		/// "Y" to have the basket's lines in the answer.
		/// </summary>
		public string GetLineItemsOption { get; set; }

		public SubstitutionOption Substitution { get; set; }

		public string SubstitutionNote { get; set; }

		public string NoteForShopper { get; set; }

		public bool IsSurchargeMessageRequired { get; set; }
	}
}
