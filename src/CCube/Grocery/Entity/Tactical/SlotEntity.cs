using System;
using System.Collections.Generic;

namespace CCube.Grocery.Entity.Tactical
{
	/// <summary>
	/// A delivery or collection slot offered for booking.
	/// </summary>
	public class SlotEntity
	{
		public string SlotId { get; set; }

		public string BranchNumber { get; set; }

		public DateTime? SlotDateTimeStart { get; set; }

		public DateTime? SlotDateTimeEnd { get; set; }

		public decimal ServiceCharge { get; set; }

		/// <summary>
		/// "Available", "Unavailable", "Reserved" or "Expired".
		/// </summary>
		public string Status { get; set; }
	}
}
