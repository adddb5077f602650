/*
 * Holds a past order for display. It is filled either property by property or from a
 * PendingOrderEntity, whose fields the second constructor copies under this class's names.
 */
using System;
using System.Collections.Generic;

namespace CCube.Grocery.Entity.Tactical
{
	/// <summary>
	/// An order the customer placed in the past.
	/// </summary>
	public class PreviousOrderEntity
	{
		public PreviousOrderEntity()
		{
		}

		/// <summary>
		/// The previous order that <paramref name="pendingOrder"/> has become.
		/// </summary>
		public PreviousOrderEntity(PendingOrderEntity pendingOrder)
		{
			OrderNumber = pendingOrder.OrderNumber;
			OrderRefNumber = pendingOrder.OrderReference;
			// Falls back to Status when OrderStatus is null or empty, so an order that only has
			// Status set still shows a state.
			OrderStatus = string.IsNullOrEmpty(pendingOrder.OrderStatus) ? pendingOrder.Status : pendingOrder.OrderStatus;
			DeliveryDate = pendingOrder.DeliveryDate;
			SlotDateTimeStart = pendingOrder.SlotDateTimeStart;
			SlotDateTimeEnd = pendingOrder.SlotDateTimeEnd;
			DeliveryLocationDateTimeDescription = pendingOrder.DeliveryInformation;
			GuidePrice = pendingOrder.GuidePrice;
			// Every alias of Collection (ClickAndCollect, COLLECTION and the rest) has the value 1
			// and gives "True"; any other value gives "False".
			IsClickAndCollect = pendingOrder.SlotType == SlotType.Collection ? "True" : "False";
		}

		public string OrderNumber { get; set; }

		public string OrderRefNumber { get; set; }

		/// <summary>
		/// The copy constructor never sets this, so it stays null there.
		/// </summary>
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
