using System;

namespace CCube.Core.Connector.Commands.InternationalGrocery
{
	/// <summary>
	/// The international grocery API connector's session.
	/// </summary>
	public interface IConnectorCommand
	{
		/// <summary>
		/// The session key sent with every action (when no token is cached).
		/// </summary>
		string SessionKey { get; set; }
	}
}
