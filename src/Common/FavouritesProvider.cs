/*
 * Fetches the shopper's favourite products page by page through the "ListFavourites" command. Each
 * response is turned into a product list plus an Idle or Error state, and listeners are notified
 * through the provider events.
 */
using System.Collections.Generic;
using Galtatia.Common.Providers;
using CCube.Grocery.Entity.Tactical;
using CCube.Grocery.DataCmdResponseVOs;
using CCube.Core.DataCmdParamVOs;
using CCube.Grocery.DataCmdParamVOs.Tactical;
using CCube.Grocery.Common.DataCmdParamVOs.Tactical;
using CCube.Core.Controller;

namespace Grocery.Common
{
    public class FavouritesProvider : SortFilterPagedProductProvider
    {

        #region Constructors

        public FavouritesProvider ()
            :base(true)
        {
        }

        #endregion

        #region Overrides

        const string CommandName = "ListFavourites";

        /// <summary>
        /// Each request carries only the page number; sorting and filtering are left to the base
        /// provider.
        /// </summary>
        public override FilterCommandParamBase CreateSortFilterPagedCmdParam (int page)
        {
            return new FavouriteListCmdParamVO (page);
        }

        #endregion

        #region ProviderBase Overrides

        protected override void HandleCommandResponse (CCube.Core.ActionVOs.ActionResponse response)
        {
            if (response != null)
            {
                // The base handling runs before the state and list are set here.
                base.HandleCommandResponse (response);
                if (response.ResponseVO.StatusCode == (int)CoreException.NoError)
                {
                    state = ProviderState.Idle;
                    var favouriteResponse = response.ResponseVO as FavouriteListCmdResponse;
                    // Page 1 (or lower) starts a fresh list; later pages append, so pages must
                    // arrive in order to keep the list consistent.
                    if (currentPage <= 1)
                    {
                        productList = new List<ProductEntity> (favouriteResponse.FavouriteList);
                    }
                    else
                    {
                        productList.AddRange (favouriteResponse.FavouriteList);
                    }

                    OnProviderUpdated (response);
                }
                else
                {
                    state = ProviderState.Error;

                    // Only the ecommerce-unavailable error empties the list; other errors keep the
                    // products already loaded.
                    if(response.ResponseVO.StatusCode == (int)CoreException.EcommerceUnavailableException)
                    {
                        productList = new List<ProductEntity> ();
                    }

                    OnProviderUpdateError (response);
                }
            }
        }

        protected override string ActionNameForCommand ()
        {
            return CommandName;
        }

        #endregion
    }
}
