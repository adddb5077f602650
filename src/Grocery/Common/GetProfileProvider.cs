/*
 * Fetches a user profile: it gives the base provider the command name and a new profile parameter
 * object, then turns the reply into a provider state. A status code of zero sets Idle and raises
 * the update event; any other code sets Error and raises the error event.
 */
using Galtatia.Common.Providers;
using CCube.Core.ActionVOs;
using CCube.Identity.DataCmdParamVOs.Tactical;
using CCube.Core.DataCmdParamVOs;
using CCube.Core.DataCmdResponseVOs;

namespace Grocery.Common
{
    // Ensures that the correct command is used to get the user profile.
    public class GetProfileProvider : Provider
    {
        const string CommandName = "GroceryManagerGetUserProfile";

        public GetProfileProvider ()
            : base()
        {
        }

        protected override DataCmdParamVO CreateDataCmdParam()
        {
            return new GetProfileCmdParamVO();
        }

        protected override string ActionNameForCommand()
        {
            return CommandName;
        }

        protected override void HandleCommandResponse (ActionResponse response)
        {
            // A null response is ignored: the state stays as it was and no event is raised.
            if (response != null) {
                base.HandleCommandResponse (response);
                if (response.ResponseVO.StatusCode == 0) {
                    state = ProviderState.Idle;
                    OnProviderUpdated (response);
                } else {
                    state = ProviderState.Error;
                    OnProviderUpdateError (response);
                }
            }
        }
    }
}
