using System;
using System.Collections.Generic;

using CCube.Core.ActionVOs;
using CCube.Core.Connector.Commands.InternationalGrocery;
using CCube.Core.DataCmdResponseVOs;

namespace CCube.Core.Connector
{
	/// <summary>
	/// Holds the connectors to the back ends by name; every action goes to the international grocery API ("INTERNATIONALAPI").
	/// </summary>
	public class ConnectorManager
	{
		public const string InternationalApi = "INTERNATIONALAPI";

		private static readonly ConnectorManager instance = new ConnectorManager();

		private Dictionary<string, IConnector> connectorDictionary = new Dictionary<string, IConnector>();

		private ConnectorManager()
		{
			connectorDictionary[InternationalApi] = new InternationalGroceryConnector();
		}

		public static ConnectorManager Instance()
		{
			return instance;
		}

		/// <summary>
		/// Gives each connector the application's parameters for it (by connector name, any case): it sends them with every action.
		/// </summary>
		public void SetParameters(Dictionary<string, Dictionary<string, string>> parameters)
		{
			foreach (KeyValuePair<string, Dictionary<string, string>> entry in parameters)
			{
				IConnector connector;
				if (connectorDictionary.TryGetValue(entry.Key.ToUpperInvariant(), out connector))
				{
					connector.Parameters = entry.Value;
				}
			}
		}

		/// <summary>
		/// Sends the action through its connector and waits for the answer.
		/// </summary>
		public DataResponse Execute(ActionRequest request)
		{
			return connectorDictionary[InternationalApi].Execute(request);
		}
	}
}
