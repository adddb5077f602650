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
		/// Sends the action through its connector and waits for the answer.
		/// </summary>
		public DataResponse Execute(ActionRequest request)
		{
			return connectorDictionary[InternationalApi].Execute(request);
		}
	}
}
