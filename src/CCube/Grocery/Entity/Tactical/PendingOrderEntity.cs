using System;
using System.Collections.Generic;

namespace CCube.Grocery.Entity.Tactical
{
	/// <summary>
	/// An order the customer has placed and that has not yet been delivered or collected.
	/// </summary>
	public class PendingOrderEntity
	{
		public long Id { get; set; }

		public string OrderNumber { get; set; }

		public string OrderReference { get; set; }

		public string FormattedOrderId { get; set; }

		public string Status { get; set; }

		public string OrderStatus { get; set; }

		/// <summary>
		/// "delivery" or "collection".
		/// </summary>
		public string ShoppingMethod { get; set; }

		public SlotType SlotType { get; set; }

		public OrderSlotEntity Slot { get; set; }

		public DateTime? SlotDateTimeStart { get; set; }

		public DateTime? SlotDateTimeEnd { get; set; }

		/// <summary>
		/// Until when (UTC) the order can still be amended.
		/// </summary>
		public DateTime? AmendExpiryTimeStamp { get; set; }

		public DateTime? DeliveryDate { get; set; }

		public string DeliveryInformation { get; set; }

		public AddressEntity Address { get; set; }

		public string TotalPrice { get; set; }

		public string GuidePrice { get; set; }
	}

	/// <summary>
	/// The slot (UTC) of an order or of the basket, and its state.
	/// </summary>
	public class OrderSlotEntity
	{
		public DateTime? Start { get; set; }

		public DateTime? End { get; set; }

		/// <summary>
		/// "Reserved", "Booked" or "Expired".
		/// </summary>
		public string Status { get; set; }
	}
}
