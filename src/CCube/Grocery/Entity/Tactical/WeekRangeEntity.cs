using System;
using System.Collections.Generic;

namespace CCube.Grocery.Entity.Tactical
{
	/// <summary>
	/// The first and last day of a week of slots.
	/// </summary>
	public class WeekRangeEntity
	{
		public DateTime? StartDate { get; set; }

		public DateTime? EndDate { get; set; }
	}
}
