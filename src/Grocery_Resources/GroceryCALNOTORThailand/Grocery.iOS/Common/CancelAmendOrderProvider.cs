/*
 * Sends the "GroceryManagerCancelAmendOrder" command with a parameter object that takes no
 * arguments, through the base Provider flow. The response sets the state to Idle or Error and
 * raises the matching updated or error event.
 */
using CCube.Core.ActionVOs;
using CCube.Core.DataCmdParamVOs;
using CCube.Grocery.DataCmdParamVOs.Tactical;
using CCube.Grocery.DataCmdParamVOs;

using Galtatia.Common.Providers;

namespace Grocery.Common
{
	public class CancelAmendOrderProvider : Provider
	{

		private const string CommandName = "GroceryManagerCancelAmendOrder";

		public CancelAmendOrderProvider ()
		{
		}
		protected override DataCmdParamVO CreateDataCmdParam()
		{
			return new CancelAmendOrderCmdParamVO ();
		}

		protected override string ActionNameForCommand ()
		{
			return CommandName;
		}

		#region private methods

		/// <summary>
		/// A null response is ignored; otherwise the base handler runs first, then the status code
		/// picks Idle or Error.
		/// </summary>
		protected override void HandleCommandResponse (ActionResponse response)
		{
			if (response != null) {
				base.HandleCommandResponse (response);
				if (response.ResponseVO.StatusCode == (int)ResponseCode.RESPONSE_OK) {
					state = ProviderState.Idle;
					OnProviderUpdated (response);
				}
				else {
					state = ProviderState.Error;
					OnProviderUpdateError (response);
				}
			}
		}
		#endregion
	}
}
