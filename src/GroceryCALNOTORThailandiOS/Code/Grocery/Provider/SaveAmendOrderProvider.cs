/*
 * Sends the save-amend-order command with a parameterless request and maps the response status to
 * the idle or error state, raising the matching provider event; nothing from the response is
 * stored.
 */
using CCube.Core.ActionVOs;
using CCube.Core.DataCmdParamVOs;
using CCube.Grocery.DataCmdParamVOs.Tactical;
using CCube.Grocery.Entity.Tactical;
using Galtatia.Common.Providers;

namespace Grocery.Common
{
	public class SaveAmendOrderProvider : Provider
	{
		private const string CommandName = "GroceryManagerSaveAmendOrder";

		public SaveAmendOrderProvider()
		{
		}
		
		protected override DataCmdParamVO CreateDataCmdParam()
		{
			return new SaveAmendOrderCmdParamVO();
		}

		protected override string ActionNameForCommand()
		{
			return CommandName;
		}


		/// <summary>
		/// A null response is ignored and the state is left unchanged.
		/// </summary>
		protected override void HandleCommandResponse(ActionResponse response)
		{
			if (response != null)
			{
				base.HandleCommandResponse(response);

				if (response.ResponseVO.StatusCode == (int)OperationStatus.OK)
				{
					this.state = ProviderState.Idle;
					
					OnProviderUpdated(response);
				}
				else
				{
					this.state = ProviderState.Error;
					OnProviderUpdateError(response);
				}
			}
		}
	}
}
