using System;
using System.Collections.Generic;

namespace CCube.Grocery.Entity.Tactical
{
	/// <summary>
	/// The state of this version of the application, as the web API reports it.
	/// </summary>
	public class AppStatusEntity
	{
		/// <summary>
		/// "Live", "ExpiringSoon", "Expired" or "TempUnavailable".
		/// </summary>
		public string Status { get; set; }

		public DateTime? Expiry { get; set; }
	}
}
