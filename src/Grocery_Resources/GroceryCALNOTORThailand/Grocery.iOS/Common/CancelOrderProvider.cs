/*
 * Sends the "GroceryManagerCancelOrder" command for the one order number given to the constructor.
 * The base Provider calls the two overrides to build the request, and the response handler maps
 * the status code to Idle or Error and raises the matching event.
 */
using Newtonsoft.Json;

using CCube.Core.ActionVOs;
using CCube.Core.DataCmdParamVOs;
using CCube.Core.DataCmdResponseVOs;

using CCube.Grocery.Common;
using CCube.Grocery.DataCmdParamVOs.Tactical;
using CCube.Grocery.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;
using Galtatia.Common.Providers;

namespace Grocery.Common
{
	public class CancelOrderProvider : Provider
	{
		private const string CommandName = "GroceryManagerCancelOrder";

		private string orderNo;

		public CancelOrderProvider (string orderNo)
		{
			this.orderNo = orderNo;
		}

		public string OrderNo {
			get {
				return orderNo;
			}
		}

		protected override DataCmdParamVO CreateDataCmdParam ()
		{
			// The parameter takes an array, so the single order number is wrapped in a one-element
			// array.
			return new CancelOrderCmdParamVO (new string[] {orderNo} );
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
