using System;
using System.Collections.Generic;

namespace CCube.Grocery.RestResults.Tactical
{
	/// <summary>
	/// The delivery address just added.
	/// </summary>
	public class AddNewDeliveryAddressResult
	{
		public string Nickname { get; set; }

		public string Postcode { get; set; }

		/// <summary>
		/// Whether orders can be collected near the address ("true" or "false").
		/// </summary>
		public string ClickAndCollectAvailable { get; set; }
	}
}
