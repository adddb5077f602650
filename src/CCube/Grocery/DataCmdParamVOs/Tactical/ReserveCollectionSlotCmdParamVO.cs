/*
 * Picks a collection slot either by slot id and virtual store, or by start and end times.
 */
using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Reserves a collection slot, by its id or by its times.
	/// </summary>
	public class ReserveCollectionSlotCmdParamVO : DataCmdParamVO
	{
		public ReserveCollectionSlotCmdParamVO(string slotId, string virtualStoreId)
		{
			SlotId = slotId;
			VirtualStoreId = virtualStoreId;
		}

		/// <summary>
		/// Leaves SlotId and VirtualStoreId null. Neither constructor sets Postcode or LocationId.
		/// </summary>
		public ReserveCollectionSlotCmdParamVO(DateTime slotStartDateTime, DateTime slotEndDateTime)
		{
			SlotStart = slotStartDateTime;
			SlotEnd = slotEndDateTime;
		}

		public string SlotId { get; set; }

		public string VirtualStoreId { get; set; }

		public string Postcode { get; set; }

		/// <summary>
		/// LocationId is a string here, while CollectionSlotCmdParamVO holds it as an int.
		/// </summary>
		public string LocationId { get; set; }

		public DateTime? SlotStart { get; set; }

		public DateTime? SlotEnd { get; set; }
	}
}
