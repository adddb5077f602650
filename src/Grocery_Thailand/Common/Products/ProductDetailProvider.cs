/*
 * Loads the full detail record for one product through the "ProductDetails" command. The provider
 * starts with the given ProductEntity as its only list entry and uses that entry's ProductId to
 * build the request. On success it replaces the entry with the returned ProductDetail and marks
 * the detail as available. Product returns whichever entry is currently held, while ProductDetail
 * returns it only after success, cast to ProductDetailEntity.
 */
using System.Collections.Generic;
using Galtatia.Common.Providers;
using CCube.Core.ActionVOs;
using CCube.Core.Common.CoreContext;
using CCube.Core.DataCmdParamVOs;
using CCube.Grocery.DataCmdParamVOs;
using CCube.Grocery.DataCmdParamVOs.Tactical;
using CCube.Grocery.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;
namespace Grocery.Common
{
    public class ProductDetailProvider : ProductProvider,IProductDetailProvider
    {
		const string CommandName = "ProductDetails";
		/// <summary>
		/// Starts false and becomes true on the first successful response; nothing here sets it
		/// back to false.
		/// </summary>
		bool detailAvailable = false;
        public ProductDetailProvider(ProductEntity product):base(false)
        {
            productList.Add(product);
        }

        /// <summary>
        /// Returns the original product before a response arrives and the fetched detail
        /// afterwards, or null if the list is empty.
        /// </summary>
        public ProductEntity Product()
        {
            if (productList.Count > 0)
            {
                return productList[0];
            }
            else
                return null;
        }

        public ProductDetailEntity ProductDetail()
        {
            ProductEntity productEntity = Product();
            if (productEntity != null && detailAvailable == true)
            {
                // The as cast yields null if the held entry is not a ProductDetailEntity.
                return productEntity as ProductDetailEntity;
            }
            else return null;
        }
        public bool IsProductDetailAvaialable()
        {
            return detailAvailable;
        }

        protected override DataCmdParamVO CreateDataCmdParam()
        {
            // With no product held there is no id to send, so null is returned as the parameter.
            if (productList.Count > 0)
            {
                return new ProductDetailCmdParamVO(productList[0].ProductId);
            }
            else return null;
        }

        /// <summary>
        /// A null response is ignored. A nonzero status moves the provider to Error and keeps the
        /// current entry and flag unchanged.
        /// </summary>
        protected override void HandleCommandResponse(ActionResponse response)
        {
            if (response != null)
            {
                base.HandleCommandResponse(response);
                if (response.ResponseVO.StatusCode == 0)
                {
                    state = ProviderState.Idle;
					ProductDetailCmdResponse productDetailCmdResponse = response.ResponseVO as ProductDetailCmdResponse;
                    // A new list replaces the old one, so the product passed to the constructor is
                    // no longer held after a successful response.
                    productList = new List<ProductEntity>();
                    productList.Add(productDetailCmdResponse.ProductDetail);
                    detailAvailable = true;
                    OnProviderUpdated(response);
                }
                else
                {
                    state = ProviderState.Error;
                    OnProviderUpdateError(response);
                }
            }
        }

		protected override string ActionNameForCommand()
		{
			return CommandName;
		}
	}
}
