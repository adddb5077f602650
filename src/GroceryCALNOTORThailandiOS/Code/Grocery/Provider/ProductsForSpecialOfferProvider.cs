/*
 * Loads the products of one special offer, page by page, through the ListProductsBySpecialOffer
 * command, with offers included. InitialiseWithOfferId must be called before the first load,
 * because each page request is built from the stored offer id. A successful response replaces the
 * list for the first page and appends to it for later pages, then raises the normal provider
 * update. Any other status sets the error state and raises the update error.
 */
using System.Collections.Generic;
using CCube.Core.ActionVOs;
using CCube.Grocery.Common.DataCmdParamVOs.Tactical;
using CCube.Grocery.DataCmdParamVOs.Tactical;
using CCube.Grocery.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;

namespace Grocery.Common
{
	public class ProductsForSpecialOfferProvider : SortFilterPagedProductProvider, IProductsForSpecialOfferProvider
	{
		private const string CommandName = "ListProductsBySpecialOffer";
		
		/// <summary>
		/// Stays empty until InitialiseWithOfferId is called.
		/// </summary>
		protected string offerId = string.Empty;

		/// <summary>
		/// Passes true to the base, so IncludeOffers reports true.
		/// </summary>
		public ProductsForSpecialOfferProvider() : base(true)
		{
		}

		public void InitialiseWithOfferId(string offerId)
		{
			this.offerId = offerId;
		}

		public override FilterCommandParamBase CreateSortFilterPagedCmdParam(int page)
		{
			return new ListProductsBySpecialOfferCmdParamVO(this.offerId, page);
		}
		
		protected override void HandleCommandResponse(ActionResponse response)
		{
			// A null response is ignored and the state is left unchanged.
			if (response != null)
			{
				// The base class sees the response before the product list is changed.
				base.HandleCommandResponse(response);
				
				if (response.ResponseVO.StatusCode == (int)OperationStatus.OK)
				{
					this.state = Galtatia.Common.Providers.ProviderState.Idle;
					
					ListProductsBySpecialOfferCmdResponse result = response.ResponseVO as ListProductsBySpecialOfferCmdResponse;
					// A page of 1 or below starts a new list copied from the response; later pages
					// add to the rows already held. For example, three pages of 20 give 60 rows.
					if (currentPage <= 1)
					{
						this.productList = new List<ProductEntity>(result.ListProductsEntity);
					}
					else
					{
						this.productList.AddRange(result.ListProductsEntity);
					}
					
					this.OnProviderUpdated(response);
				}
				else
				{
					this.state = Galtatia.Common.Providers.ProviderState.Error;
					this.OnProviderUpdateError(response);
				}
			}
		}
		
		protected override string ActionNameForCommand()
		{
			return CommandName;
		}
		
	}
}
