/*
 * Asks for version details for a given application and platform name with the
 * GroceryManagerGetAppVersion action. The GetAppVersion result from a successful reply becomes the
 * provider's entity.
 */
using CCube.Common.Entity.Tactical;
using Galtatia.Common.Providers;
using CCube.Core.DataCmdParamVOs;
using CCube.Common.DataCmdParamVOs.Tactical;
using CCube.Core.ActionVOs;
using CCube.Common.DataCmdResponseVOs;
using CCube.Grocery.DataCmdResponseVOs;

namespace Grocery.Common
{
    public class AppVersionProvider : EntityProvider<GetAppVersionEntity>
    {
        private const string CommandName = "GroceryManagerGetAppVersion";

        private string applicationName, platformName;

        public AppVersionProvider (string applicationName, string platformName)
        {
            this.applicationName = applicationName;
            this.platformName = platformName;
        }

        protected override DataCmdParamVO CreateDataCmdParam ()
        {
            return new GetAppVersionCmdParamVO (applicationName, platformName);
        }

        protected override string ActionNameForCommand ()
        {
            return CommandName;
        }

        protected override void HandleCommandResponse (ActionResponse response)
        {
            // A null response is ignored. Status 0 stores the result and then raises the updated
            // event, and any other status sets Error and raises the error event.
            if (response != null) {
                base.HandleCommandResponse (response);
                if (response.ResponseVO.StatusCode == 0) {
                    state = ProviderState.Idle;
                    GetAppVersionCmdResponse cmdResponse = (GetAppVersionCmdResponse)response.ResponseVO;
                    this.entity = cmdResponse.GetAppVersion;
                    OnProviderUpdated (response);
                } else {
                    state = ProviderState.Error;
                    OnProviderUpdateError (response);
                }
            }
        }
    }
}
