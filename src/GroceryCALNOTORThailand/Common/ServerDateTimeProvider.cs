using System;
using CCube.Core.ActionVOs;
using CCube.Core.DataCmdParamVOs;
using CCube.Common.Entity.Tactical;
using Galtatia.Common.Providers;
using CCube.Common.DataCmdParamVOs.Tactical;
using CCube.Common.DataCmdResponseVOs;

namespace Grocery.Common
{
    /// <summary>
    /// Provides a common access to get probaly the chosen slot start time.
    /// </summary>
    public class ServerDateTimeProvider : EntityProvider<ServerDateTimeEntity>
    {
        /// <summary>
        /// Constant holds the command name.
        /// </summary>
        private const string CommandName = "GroceryManagerServerDateTime";

        /// <summary>
        /// Constructor to initialize the instance.
        /// </summary>
        public ServerDateTimeProvider()
        {
        }

        #region Data Update Section

        /// <summary>
        /// Creates Data Command Parameter.
        /// </summary>
        /// <returns></returns>
        protected override DataCmdParamVO CreateDataCmdParam()
        {
            // The request carries no arguments.
            return new ServerDateTimeCmdParamVO();
        }

        /// <summary>
        /// Getting Action/Command Name.
        /// </summary>
        /// <returns></returns>
        protected override string ActionNameForCommand()
        {
            return CommandName;
        }

        /// <summary>
        /// Handles command response.
        /// </summary>
        /// <param name="response"></param>
        protected override void HandleCommandResponse(ActionResponse response)
        {
			// A null response changes neither the entity nor the state, and no event fires.
			if (response != null)
	        {
                // Base handling runs before the entity and state are set here.
                base.HandleCommandResponse(response);
                if (response.ResponseVO.StatusCode == (int)CommandStatusCode.Success)
                {
                    state = ProviderState.Idle;
                    ServerDateTimeCmdResponse commandResponse = response.ResponseVO as ServerDateTimeCmdResponse;
                    this.entity = commandResponse.ServerDateTime;
                    this.OnProviderUpdated(response);
                }
                else
                {
                    state = ProviderState.Error;
                    // On failure the entity is cleared, so readers get null rather than a stale
                    // server time.
                    this.entity = null;
                    this.OnProviderUpdateError(response);
                }
            }
        }

        #endregion
    }
}
