/*
 * Picks a delivery slot either by slot id and delivery address id, or by start and end times.
 */
using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Reserves a delivery slot, by its id or by its times.
	/// </summary>
	public class ReserveDeliverySlotCmdParamVO : DataCmdParamVO
	{
		public ReserveDeliverySlotCmdParamVO(string slotId, int deliveryAddressId)
		{
			SlotId = slotId;
			DeliveryAddressId = deliveryAddressId;
		}

		/// <summary>
		/// Leaves SlotId null and DeliveryAddressId zero, so only SlotStart and SlotEnd describe
		/// the slot.
		/// </summary>
		public ReserveDeliverySlotCmdParamVO(DateTime slotStartDateTime, DateTime slotEndDateTime)
		{
			SlotStart = slotStartDateTime;
			SlotEnd = slotEndDateTime;
		}

		public string SlotId { get; set; }

		public int DeliveryAddressId { get; set; }

		public DateTime? SlotStart { get; set; }

		public DateTime? SlotEnd { get; set; }
	}
}
