using System;
using System.Collections.Generic;

namespace CCube.Grocery.Entity.Tactical
{
	/// <summary>
	/// One of the customer's delivery addresses.
	/// </summary>
	public class DeliveryAddressEntity
	{
		public string AddressID { get; set; }

		public string Nickname { get; set; }

		public string Postcode { get; set; }

		/// <summary>
		/// "Y" for the address the customer's orders now go to.
		/// </summary>
		public string SelectedForCustomer { get; set; }
	}
}
