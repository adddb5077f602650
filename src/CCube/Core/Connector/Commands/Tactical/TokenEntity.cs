using System;

namespace CCube.Core.Connector.Commands.Tactical
{
	/// <summary>
	/// The signed-in customer's session tokens; kept in the CacheHandler (a table of the grocery database, so they outlive a restart), sent by the connector with each action.
	/// </summary>
	public class TokenEntity
	{
		public string SessionToken { get; set; }

		public string RefreshToken { get; set; }
	}
}
