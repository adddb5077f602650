/*
 * Plain settable data for the customer's default delivery address, identified by nickname,
 * postcode and virtual store.
 */
using System;
using System.Collections.Generic;

namespace CCube.Grocery.Entity.Tactical
{
	/// <summary>
	/// The customer's default delivery address.
	/// </summary>
	public class DefaultDeliveryAddressEntity
	{
		public string Nickname { get; set; }

		public string Postcode { get; set; }

		public string VirtualStoreID { get; set; }

		public bool IsClickAndCollect { get; set; }

		/// <summary>
		/// Text rather than a bool; no code here ties it to IsClickAndCollect.
		/// </summary>
		public string ClickAndCollectAvailable { get; set; }
	}
}
