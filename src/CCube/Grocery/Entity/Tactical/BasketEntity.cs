using System;
using System.Collections.Generic;

namespace CCube.Grocery.Entity.Tactical
{
	/// <summary>
	/// The customer's basket: its totals and whether it amends an order.
	/// </summary>
	public class BasketEntity
	{
		public int ItemsCount { get; set; }

		public int TotalItemsCount { get; set; }

		public float BasketGuidePrice { get; set; }

		public float BasketGuideMultiBuySavings { get; set; }

		public string BasketSurchargeMsg { get; set; }

		public string BasketSurchargeHelpMsg { get; set; }

		public bool InAmendOrderMode { get; set; }

		/// <summary>
		/// Goes with InAmendOrderMode, which says whether the basket amends an order.
		/// </summary>
		public string AmendOrderId { get; set; }

		/// <summary>
		/// The slot reserved for the basket, if any.
		/// </summary>
		public OrderSlotEntity Slot { get; set; }
	}
}
