using System;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Core.ActionVOs
{
	/// <summary>
	/// Called on the main thread with the answer to an <see cref="ActionRequest"/>.
	/// </summary>
	public delegate void OnControllerResponseToUI(ActionResponse response);

	/// <summary>
	/// An action to send through the controller: its name, its parameters and who gets the answer.
	/// </summary>
	public class ActionRequest
	{
		public ActionRequest(string actionName, DataCmdParamVO paramVO, OnControllerResponseToUI callback)
			: this(actionName, paramVO, callback, false)
		{
		}

		public ActionRequest(string actionName, DataCmdParamVO paramVO, OnControllerResponseToUI callback, bool forceApi)
		{
			ActionName = actionName;
			ParamVO = paramVO;
			Callback = callback;
			ForceApi = forceApi;
		}

		public string ActionName { get; private set; }

		public DataCmdParamVO ParamVO { get; private set; }

		public OnControllerResponseToUI Callback { get; private set; }

		/// <summary>
		/// True to ask the web API even where a cached answer would do.
		/// </summary>
		public bool ForceApi { get; private set; }
	}
}
