/*
 * Fetches the application status with the "GetAppStatus" command. On success it stores the
 * returned status entity as this provider's entity and signals an update. On any other status code
 * it sets the error state and signals an error.
 */
using CCube.Grocery.DataCmdParamVOs.Tactical;
using CCube.Core.DataCmdParamVOs;
using CCube.Core.ActionVOs;
using CCube.Grocery.DataCmdResponseVOs;
using Galtatia.Common.Providers;
using CCube.Grocery.Entity.Tactical;

namespace Grocery.Common
{
	/// <summary>
	/// 	CALNOTOR app status provider.
	/// </summary>
	public class CALNOTORAppStatusProvider : EntityProvider  <AppStatusEntity >
	{
		private const string CommandName = "GetAppStatus";
		
		#region Constructor
	
		public CALNOTORAppStatusProvider () : base()
		{
		}

		#endregion

		protected override DataCmdParamVO CreateDataCmdParam() {
			return new GetAppStatusCmdParamVO ();
		}
		
		protected override string ActionNameForCommand() {
			return CommandName;
		}
		
		protected override void HandleCommandResponse (ActionResponse response)
		{		
			if (response != null) {
				base.HandleCommandResponse(response);
			
				// The base handler runs first. Then the state and entity are set before
				// OnProviderUpdated, so listeners reading Entity() get the new status.
				if (response.ResponseVO.StatusCode == (int)Errors.ERROR_CCUBE_OK) {
					this.state = ProviderState.Idle;
					
					GetAppStatusCmdResponse cmd = (GetAppStatusCmdResponse ) response.ResponseVO;
					
					this.entity =  cmd.AppStatusEntity ;
	
					//Let other components to know the Command complete status.
					OnProviderUpdated (response);
				} else {
					this.state = ProviderState.Error;
					//Let other components to know about error
					OnProviderUpdateError (response);
				}
			}
		}

	}//class
}
