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

		public string PageNumber { get; set; }
	}
}
