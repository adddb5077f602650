using System;
using System.Collections.Generic;

namespace CCube.Grocery.Entity.Tactical
{
	/// <summary>
	/// The slot the customer has booked (reserved): when, where and what it costs.
	/// </summary>
	public class ChosenSlotEntity
	{
		public SlotType SlotType { get; set; }

		public DateTime? SlotStartTime { get; set; }

		public DateTime? SlotEndTime { get; set; }

		/// <summary>
		/// Until when the slot stays reserved without checking out.
		/// </summary>
		public DateTime? SlotExpiryTime { get; set; }

		/// <summary>
		/// In amend mode, when the changes must be saved by.
		/// </summary>
		public DateTime? CheckoutBy { get; set; }

		public DateTime? OriginalSlotDateTimeStart { get; set; }

		public DateTime? OriginalSlotDateTimeEnd { get; set; }

		/// <summary>
		/// True when a slot is booked.
		/// </summary>
		public bool IsDeliverySlotAvailable { get; set; }

		public string Nickname { get; set; }

		public string Postcode { get; set; }

		public string VirtualStoreID { get; set; }

		public int WeekNumber { get; set; }

		public string DeliveryCharge { get; set; }

		public string DeliverySlotInfo { get; set; }

		public string BasketSurchargeMsg { get; set; }

		public string BasketSurchargeHelpMsg { get; set; }
	}
}
