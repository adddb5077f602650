using System;
using System.Collections.Generic;

namespace CCube.Identity.Entity.Tactical
{
	/// <summary>
	/// The customer's session with the web API.
	/// </summary>
	public class TokenEntity
	{
		public string SessionToken { get; set; }

		public string RefreshToken { get; set; }
	}
}
