/*
 * Holds a postal address as a name plus six free-text lines with no checks on them.
 * PendingOrderEntity carries one as its Address.
 */
using System;
using System.Collections.Generic;

namespace CCube.Grocery.Entity.Tactical
{
	/// <summary>
	/// A postal address.
	/// </summary>
	public class AddressEntity
	{
		public string Name { get; set; }

		public string AddressLine1 { get; set; }

		public string AddressLine2 { get; set; }

		public string AddressLine3 { get; set; }

		public string AddressLine4 { get; set; }

		public string AddressLine5 { get; set; }

		public string AddressLine6 { get; set; }
	}
}
