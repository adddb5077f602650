using System;
using System.Collections.Generic;

namespace CCube.Identity.Entity.Tactical
{
	/// <summary>
	/// How to reach the customer.
	/// </summary>
	public class CustomerProfileEntity
	{
		public string Email { get; set; }
	}
}
