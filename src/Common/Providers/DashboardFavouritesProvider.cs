/*
 * Supplies favourites for a dashboard carousel. It reuses the favourites command but keeps only
 * available products from the first page, in random order, and at most 40 of them. Later pages are
 * appended unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CCube.Core.Common.CoreContext;
using CCube.Core.ActionVOs;
using Galtatia.Common.Providers;
using CCube.Grocery.DataCmdParamVOs.Tactical;
using CCube.Grocery.Entity.Tactical;
using CCube.Grocery.DataCmdResponseVOs;
using CCube.Core.Controller;

namespace Grocery.Common
{
	public class DashboardFavouritesProvider : FavouritesProvider
	{
		public DashboardFavouritesProvider ()
		{
		}

		#region ProviderBase Overrides

        protected override void HandleCommandResponse(ActionResponse response)
        {
            if(response!=null)
            {
                // This runs FavouritesProvider's full handling first, including its own state
                // change and events; the list it builds is then replaced below.
                base.HandleCommandResponse(response);
                if(response.ResponseVO.StatusCode == (int)CoreException.NoError)
                {
                    state = ProviderState.Idle;
                    var favouriteResponse = response.ResponseVO as FavouriteListCmdResponse;
                    if(currentPage<=1)
                    {
                        productList = new List<ProductEntity>(favouriteResponse.FavouriteList);
                        // OrderBy evaluates the random key once per product, giving a shuffle. For
                        // example, 55 available products become a random 40, and 10 become all 10
                        // in random order.
                        var rnd = new Random();
                        productList.RemoveAll(p => ShouldRemoveProductFromCarousel(p));
                        productList = productList.OrderBy(p => rnd.Next()).ToList();
                        productList = productList.Take(40).ToList();
                    }
                    else
                    {
                        // Appended pages skip the availability filter and the 40-item cap.
                        productList.AddRange(favouriteResponse.FavouriteList);
                    }
                    OnProviderUpdated(response);
                }
                else
                {
                    state = ProviderState.Error;
                    OnProviderUpdateError(response);
                }
            }
        }

        /// <summary>
        /// A product is dropped from the carousel when its IsAvailable flag is false.
        /// </summary>
        static bool ShouldRemoveProductFromCarousel(ProductEntity product)
        {
            return !product.IsAvailable;
        }

		#endregion
	}
}
