using System;
using System.Collections.Generic;

using CCube.Core.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;

namespace CCube.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The collection slots of some weeks.
	/// </summary>
	public class ListCollectionSlotsCmdResponse : DataResponse
	{
		public List<SlotEntity> CollectionSlots { get; set; }

		public List<WeekRangeEntity> WeekRanges { get; set; }
	}
}
