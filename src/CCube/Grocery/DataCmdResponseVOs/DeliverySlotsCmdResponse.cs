using System;
using System.Collections.Generic;

using CCube.Core.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;

namespace CCube.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The delivery slots of some weeks.
	/// </summary>
	public class DeliverySlotsCmdResponse : DataResponse
	{
		public List<SlotEntity> DeliverySlots { get; set; }

		public List<WeekRangeEntity> WeekRanges { get; set; }
	}
}
