using System;
using System.Collections.Generic;

namespace CCube.Grocery.Entity.Tactical
{
	/// <summary>
	/// A place where orders can be collected.
	/// </summary>
	public class CollectionPointEntity
	{
		public string VirtualStoreID { get; set; }

		public string Name { get; set; }

		/// <summary>
		/// How far it is from the postcode asked for, as shown ("2.5 km").
		/// </summary>
		public string Distance { get; set; }

		public string PageNumber { get; set; }
	}
}
