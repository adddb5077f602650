/*
 * Sends the "AddressManagerChangeAddress" command with the stored address id through the base
 * Provider flow. The response sets the state to Idle or Error and raises the matching updated or
 * error event.
 */
using CCube.Core.ActionVOs;
using CCube.Core.DataCmdParamVOs;
using CCube.Grocery.DataCmdParamVOs.Tactical;
using Galtatia.Common.Providers;

namespace Grocery.Common
{
	public class ChangeAddressProvider : Provider
	{

		#region private field
		private const string CommandName = "AddressManagerChangeAddress";

		private string addressId;
		#endregion

		#region public properties
		public ChangeAddressProvider (string addressId)
		{
			this.addressId = addressId;
		}

		/// <summary>
		/// Because it has a setter, the id can be changed after construction; CreateDataCmdParam
		/// reads the field when the request is built.
		/// </summary>
		public string AddrestId {
			get {
				return addressId;
			}
			set {
				addressId = value;
			}
		}
		#endregion

		#region private methods

		protected override DataCmdParamVO CreateDataCmdParam ()
		{
			return new ChangeDeliveryAddressCmdParamVO (addressId);
		}

		protected override string ActionNameForCommand ()
		{
			return CommandName;
		}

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
