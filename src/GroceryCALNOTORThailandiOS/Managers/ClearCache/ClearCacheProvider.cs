/*
 * Sends a parameterless ClearCache command through the Provider base and reports the outcome
 * through the provider's events. No data is kept from the reply.
 */
using CCube.Core.ActionVOs;
using CCube.Core.DataCmdParamVOs;
using CCube.Grocery.DataCmdParamVOs.Tactical;
using CCube.Grocery.Entity.Tactical;
using Galtatia.Common.Providers;

namespace Grocery.Common
{
    public class ClearCacheProvider : Provider
    {
        private const string CommandName = "ClearCache";

        public ClearCacheProvider() : base()
        {
        }

        /* ABSTRACT METHODS */
        
        protected override DataCmdParamVO CreateDataCmdParam()
        {
            return new ClearCacheCmdParamVO();
        }

         protected override string ActionNameForCommand()
        {
            return CommandName;
        }

        protected override void HandleCommandResponse(ActionResponse response)
        {
            
            // A null response is ignored, with no state change or event.
            if (response != null)
            {
                base.HandleCommandResponse(response);

                // Status 0 returns the provider to Idle and raises the updated event. Any other
                // status sets Error and raises the error event.
                if (response.ResponseVO.StatusCode == 0)
                {
                    state = ProviderState.Idle;
                    OnProviderUpdated(response);
                }
                else
                {  
                    state = ProviderState.Error;
                    OnProviderUpdateError(response);
                }

            }
        }
    }
}
