using System;
using System.Collections.Generic;

namespace CCube.Grocery.Entity.Tactical
{
	/// <summary>
	/// A delivery or collection slot offered for booking.
	/// </summary>
	public class SlotEntity
	{
		public DateTime? SlotDateTimeStart { get; set; }

		public DateTime? SlotDateTimeEnd { get; set; }
	}
}
