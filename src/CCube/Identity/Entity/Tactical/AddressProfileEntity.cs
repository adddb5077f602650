using System;
using System.Collections.Generic;

namespace CCube.Identity.Entity.Tactical
{
	/// <summary>
	/// The customer's address.
	/// </summary>
	public class AddressProfileEntity
	{
		public string AddressId { get; set; }
	}
}
