using System.Collections.Generic;
using CCube.Core.ActionVOs;
using CCube.Core.DataCmdParamVOs;
using Galtatia.Common.Providers;
using CCube.Grocery.Entity.Tactical;
using CCube.Grocery.DataCmdParamVOs.Tactical;
using CCube.Grocery.DataCmdResponseVOs;

namespace Grocery.Common
{
    /// <summary>
    /// Provide a common access to get list of products in a specific shopping list.
    /// </summary>
    public class ShoppingListProductsProvider : PagedProductProvider
    {
        /// <summary>
        /// Constant which holds command name.
        /// </summary>
        private const string CommandName = "GetProductsFromShoppingList";

        /// <summary>
        /// Holds shopping list ID.
        /// </summary>
        private string shoppingListID = string.Empty;

        /// <summary>
        /// Constructor to initialize the provider.
        /// </summary>
        /// <param name="inShoppingListID">shoppingListID</param>
        public ShoppingListProductsProvider(string inShoppingListID) : base(true)
        {
            this.shoppingListID = inShoppingListID;
        }

        #region Data Cmd parameter Region

        /// <summary>
        /// Constructing associated command name.
        /// </summary>
        /// <returns>string: Command name</returns>
        protected override string ActionNameForCommand()
        {
            return CommandName;
        }

        /// <summary>
        /// Function use to create data paged Command defined in Command Parameter.
        /// </summary>
        /// <param name="page">int: Page Number.</param>
        /// <returns>DataCmdParamVO: GetProductsFromShoppingListCmdParamVO to fetch data.</returns>
        public override DataCmdParamVO CreatePagedDataCmdParam(int page)
        {
            // The page number goes straight to the web API. The page number in the answer, not
            // this one, decides whether products replace or extend the list.
            return new GetProductsFromShoppingListCmdParamVO(shoppingListID, page);
        }

        #endregion

        #region Command Response Handling Region

        /// <summary>
        /// Overrided function use to handle command response.
        /// </summary>
        /// <param name="response">ActionResponse.</param>
        protected override void HandleCommandResponse(ActionResponse response)
        {
            if (response != null)
            {
                if (response.ResponseVO.StatusCode == (int)CommandStatusCode.Success)
                {
                    // Cleared only on success. On an error the request id keeps its previous
                    // value.
                    commandRequestId = -1;

                    this.updateResponse = response;
                    state = ProviderState.Idle;
                    var getProductsFromShoppingListCmdResponse = response.ResponseVO as GetProductsFromShoppingListCmdResponse;
                    this.totalPageCount = getProductsFromShoppingListCmdResponse.TotalPageCount;
                    this.currentPage = getProductsFromShoppingListCmdResponse.PageNumber;
                    this.totalProductCount = getProductsFromShoppingListCmdResponse.TotalProductCount;
                    this.pageProductCount = getProductsFromShoppingListCmdResponse.PageProductCount;

                    // Page 1 or lower starts a fresh list. Later pages append, so pages must
                    // arrive in order. Page 1 with 20 products and page 2 with 20 give 40. A page
                    // above 1 that is answered twice adds its products twice.
                    if (this.currentPage <= 1)
                    {
                        // Copied into a new list so that later AddRange calls never grow the
                        // response's own collection.
                        this.productList = new List<ProductEntity>(getProductsFromShoppingListCmdResponse.ShoppingListProducts);
                    }
                    else
                    {
                        this.productList.AddRange(getProductsFromShoppingListCmdResponse.ShoppingListProducts);
                    }
                    this.OnProviderUpdated(response);
                }
                else
                {
                    state = ProviderState.Error;
                    this.OnProviderUpdateError(response);
                }
            }
        }

        #endregion
    }
}
