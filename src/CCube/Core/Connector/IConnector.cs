using System;

using CCube.Core.ActionVOs;
using CCube.Core.DataCmdResponseVOs;

namespace CCube.Core.Connector
{
	/// <summary>
	/// Sends actions to one back end and turns its answers into response VOs.
	/// </summary>
	public interface IConnector
	{
		/// <summary>
		/// The application's parameters, sent with every action.
		/// </summary>
		System.Collections.Generic.Dictionary<string, string> Parameters { get; set; }

		/// <summary>
		/// Sends the action and waits for its answer; a failure answers with an error status.
		/// </summary>
		DataResponse Execute(ActionRequest request);
	}
}
