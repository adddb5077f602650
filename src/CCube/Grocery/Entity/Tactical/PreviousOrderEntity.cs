using System;
using System.Collections.Generic;

namespace CCube.Grocery.Entity.Tactical
{
	/// <summary>
	/// An order the customer placed in the past.
	/// </summary>
	public class PreviousOrderEntity
	{
		public string OrderNumber { get; set; }

		public string OrderRefNumber { get; set; }

		public string OrderDate { get; set; }

		public string OrderStatus { get; set; }

		public DateTime? DeliveryDate { get; set; }

		public DateTime? SlotDateTimeStart { get; set; }

		public DateTime? SlotDateTimeEnd { get; set; }

		public string DeliveryLocationDateTimeDescription { get; set; }

		public string GuidePrice { get; set; }

		/// <summary>
		/// "True" or "False".
		/// </summary>
		public string IsClickAndCollect { get; set; }
	}
}
