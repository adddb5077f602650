/*
 * Gives the date window for listing delivery slots. The dates are nullable, so the parameterless
 * constructor leaves both unset.
 */
using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Lists the delivery slots between two dates.
	/// </summary>
	public class DeliverySlotsCmdParamVO : DataCmdParamVO
	{
		public DeliverySlotsCmdParamVO()
		{
		}

		/// <summary>
		/// Sets both dates to non-null values. WeekNumber stays zero and IsDateFormattingRequired
		/// stays false.
		/// </summary>
		public DeliverySlotsCmdParamVO(DateTime startDate, DateTime endDate)
		{
			StartDate = startDate;
			EndDate = endDate;
		}

		public DateTime? StartDate { get; set; }

		public DateTime? EndDate { get; set; }

		public int WeekNumber { get; set; }

		public bool IsDateFormattingRequired { get; set; }
	}
}
