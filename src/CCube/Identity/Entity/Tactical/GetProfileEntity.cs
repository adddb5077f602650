using System;
using System.Collections.Generic;

namespace CCube.Identity.Entity.Tactical
{
	/// <summary>
	/// Who the customer is.
	/// </summary>
	public class GetProfileEntity
	{
		public string CustomerId { get; set; }

		public string CustomerName { get; set; }
	}
}
