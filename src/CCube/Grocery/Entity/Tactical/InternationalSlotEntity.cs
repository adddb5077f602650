using System;
using System.Collections.Generic;

namespace CCube.Grocery.Entity.Tactical
{
	/// <summary>
	/// The slot (UTC) the customer has reserved, as the web API holds it.
	/// </summary>
	public class InternationalSlotEntity
	{
		public DateTime? Start { get; set; }

		public DateTime? End { get; set; }

		public DateTime? ReservationExpiry { get; set; }

		/// <summary>
		/// "Reserved", "Booked" or "Expired".
		/// </summary>
		public string Status { get; set; }

		public decimal Charge { get; set; }

		public string LocationId { get; set; }
	}
}
