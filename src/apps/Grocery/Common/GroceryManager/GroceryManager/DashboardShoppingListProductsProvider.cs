/*
 * Specialises the shopping-list product provider by replacing its response handling without
 * calling the base handler. A null response is ignored. On a zero status code it clears the
 * request id, stores the response, goes idle, copies the paging counters, strips unavailable
 * products through ProductProvider.RemoveUnavailableWhyNotTryProducts, then builds or extends the
 * product list before notifying listeners. Any other status puts the provider in the error state
 * and raises the error notification.
 */
using System;
using System.Collections.Generic;
using CCube.Core.DataCmdParamVOs;
using CCube.Core.Controller;
using CCube.Core.ActionVOs;
using Galtatia.Common.Providers;
using CCube.Core.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;
using CCube.Grocery.DataCmdParamVOs.Tactical;
using CCube.Grocery.DataCmdResponseVOs;

namespace Grocery.Common
{
	#region DashboardShoppingListProductsProvider
	public class DashboardShoppingListProductsProvider : ShoppingListProductsProvider
	{
		public DashboardShoppingListProductsProvider(String inShoppingListID) : base(inShoppingListID)
		{
		}

		protected override void HandleCommandResponse ( ActionResponse response)
		{
			if (response != null)
			{
				if (response.ResponseVO.StatusCode == 0)
				{

					commandRequestId = -1;
					updateResponse = response;
					state = ProviderState.Idle;
					GetProductsFromShoppingListCmdResponse cmdResp = response.ResponseVO as GetProductsFromShoppingListCmdResponse;

					totalPageCount = cmdResp.TotalPageCount;
					currentPage = cmdResp.PageNumber;
					totalProductCount = cmdResp.TotalProductCount;
					pageProductCount = cmdResp.PageProductCount;
					// Filtering happens per page, so pageProductCount and totalProductCount come
					// from the server and can be larger than what is actually added to
					// productList.
					IEnumerable<ProductEntity> availableProducts =  ProductProvider.RemoveUnavailableWhyNotTryProducts(cmdResp.ShoppingListProducts);	
					// Page 1 starts a fresh list and later pages append, so with three pages the
					// list grows page by page. A repeated page 1 discards everything loaded
					// before.
					if (currentPage == 1)
					{
						productList = new List<ProductEntity> (availableProducts);
					}
					else
					{
						productList.AddRange(availableProducts);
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
	}
	#endregion
}
