/*
 * Removes favourites by sending the "DeleteFavourites" command with a product-ID string. The
 * result arrives through HandleCommandResponse, which sets the provider state and raises the
 * updated or error event.
 */
using CCube.Core.Controller;
using CCube.Core.DataCmdParamVOs;
using CCube.Grocery.DataCmdParamVOs.Tactical;
using CCube.Grocery.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;
using Galtatia.Common.Providers;

namespace Grocery.Common
{
	public class DeleteFavouriteProvider : Provider
	{
        const string CommandName = "DeleteFavourites";

        string favouritesBaseProductIds;

        public DeleteFavouriteProvider (string favouritesBaseProductIds)
		{
            this.favouritesBaseProductIds = favouritesBaseProductIds;
		}

        /// <summary>
        /// Update reads this value each time it runs, so changing it between calls changes which
        /// favourites the next request deletes.
        /// </summary>
        public string FavouritesBaseProductIds
        {
            get
            {
                return favouritesBaseProductIds;
            }
            set
            {
                favouritesBaseProductIds = value;
            }
        }

        #region ProviderBase Overrides

        protected override CCube.Core.DataCmdParamVOs.DataCmdParamVO CreateDataCmdParam ()
        {
            return new DeleteFavouriteCmdParamVO(favouritesBaseProductIds);
        }

        protected override string ActionNameForCommand ()
        {
            return CommandName;
        }

        protected override void HandleCommandResponse (CCube.Core.ActionVOs.ActionResponse response)
        {
            if (response != null)
            {
                // The base handling runs first; a null response is ignored, leaving the state as
                // Updating.
                base.HandleCommandResponse (response);
                if (response.ResponseVO.StatusCode == (int)CoreException.NoError)
                {
                    state = ProviderState.Idle;
                    OnProviderUpdated (response);
                }
                else
                {
                    state = ProviderState.Error;
                    OnProviderUpdateError (response);
                }
            }
        }

        /// <summary>
        /// Sends the command with the current IDs and keeps the returned request ID. It then marks
        /// the provider Updating and raises the updating event; forceApi is passed through to the
        /// ActionRequest.
        /// </summary>
        public override void Update (bool forceApi)
        {
            DataCmdParamVO dataCmdParam = CreateDataCmdParam ();

            commandRequestId = Controller.Instance ().ExecuteCommand (new CCube.Core.ActionVOs.ActionRequest (ActionNameForCommand (), dataCmdParam, new CCube.Core.ActionVOs.OnControllerResponseToUI (HandleCommandResponse), forceApi));
            state = ProviderState.Updating;
            OnProviderUpdating ();
        }

        #endregion
	}
}
