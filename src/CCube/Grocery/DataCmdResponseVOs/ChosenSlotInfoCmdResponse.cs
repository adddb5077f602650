using System;
using System.Collections.Generic;

using CCube.Core.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;

namespace CCube.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The slot the customer has booked.
	/// </summary>
	public class ChosenSlotInfoCmdResponse : DataResponse
	{
		public ChosenSlotEntity ChosenSlot { get; set; }

		public InternationalSlotEntity InternationalSlotEntity { get; set; }

		public AddressEntity AddressEntity { get; set; }

		/// <summary>
		/// "delivery" or "collection".
		/// </summary>
		public string ShoppingMethod { get; set; }

		/// <summary>
		/// In amend mode, until when (UTC) the changes can be saved.
		/// </summary>
		public DateTime? AmendExpiry { get; set; }
	}
}
