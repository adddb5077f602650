/*
 * Fetches the products of one category through the sort/filter product provider base. The
 * constructor stores the category ID, CreateSortFilterCmdParam wraps it in a
 * ProductListCmdParamVO, and the "ProductList" action name identifies the request. When the
 * response arrives, the base handler runs first. On success the provider goes idle, replaces its
 * product list wholesale and raises the updated event. Any other status sets the error state and
 * raises the error event.
 */
using System.Collections.Generic;
using CCube.Core.ActionVOs;
using CCube.Core.DataCmdParamVOs;
using Galtatia.Common.Providers;
using CCube.Grocery.DataCmdParamVOs.Tactical;
using CCube.Grocery.Entity.Tactical;
using CCube.Grocery.DataCmdResponseVOs;

namespace Grocery.Common
{
    public class ShelfProvider : SortFilterProductProvider
    {
        /// <summary>
        /// Constant holds the command name.
        /// </summary>
        private const string CommandName = "ProductList";

        private string categoryId;

        public ShelfProvider(string categoryId) : base(true)
        {
            this.categoryId = categoryId;
        }


        /// <summary>
        /// Creates Data Command Parameter.
        /// </summary>
        /// <returns></returns>
        public override CCube.Grocery.Common.DataCmdParamVOs.Tactical.FilterCommandParamBase CreateSortFilterCmdParam()
        {
            return new ProductListCmdParamVO(this.categoryId);
        }

        /// <summary>
        /// Handles command response.
        /// </summary>
        /// <param name="response"></param>
        protected override void HandleCommandResponse(ActionResponse response)
        {
            // A null response is ignored, so no state change happens and no event fires.
            if (response != null)
            {
                base.HandleCommandResponse(response);
                if (response.ResponseVO.StatusCode == (int)CommandStatusCode.Success)
                {
                    state = ProviderState.Idle;
                    var productListCmdResponse = response.ResponseVO as ProductListCmdResponse;
                    // A new List is built from the response's products, so adding to or removing
                    // from productList later does not change the response collection.
                    this.productList = new List<ProductEntity>(productListCmdResponse.ProductList);
                    this.OnProviderUpdated(response);
                }
                else
                {
                    state = ProviderState.Error;
                    this.OnProviderUpdateError(response);
                }
            }
        }

        /// <summary>
        /// Identifying a command request.
        /// </summary>
        /// <returns></returns>
        protected override string ActionNameForCommand()
        {
            return CommandName;
        }
    }
}
