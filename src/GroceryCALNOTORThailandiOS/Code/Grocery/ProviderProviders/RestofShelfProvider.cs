/*
 * Loads the rest-of-shelf products for a shelf id fixed at construction, page by page, through the
 * GroceryManagerRestOfShelf command, with offers included. A successful response starts a new list
 * on the first page and appends on later ones, then raises the provider update. Other statuses set
 * the error state and raise the update error.
 */
using System.Collections.Generic;
using CCube.Core.ActionVOs;
using CCube.Core.DataCmdParamVOs;
using CCube.Grocery.DataCmdParamVOs.Tactical;
using CCube.Grocery.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;

namespace Grocery.Common
{
	public class RestOfShelfProvider : PagedProductProvider
	{
		private const string CommandName = "GroceryManagerRestOfShelf";
		private string shelfId;

		/// <summary>
		/// Passes true to the base, so IncludeOffers reports true.
		/// </summary>
		public RestOfShelfProvider(string shelfId) : base(true)
		{
			this.shelfId = shelfId;
		}

		public override DataCmdParamVO CreatePagedDataCmdParam(int page)
		{
			return new RestOfShelfCmdParamVO(shelfId, page);
		}
		
		protected override void HandleCommandResponse(ActionResponse response)
		{
			// A null response is ignored and the state is left unchanged.
			if (response != null)
			{
				base.HandleCommandResponse(response);
				if (response.ResponseVO.StatusCode == (int)OperationStatus.OK)
				{
					this.state = Galtatia.Common.Providers.ProviderState.Idle;
					RestOfShelfCmdResponse result = response.ResponseVO as RestOfShelfCmdResponse;
					// currentPage comes from the paged base. Any value up to 1 replaces the list,
					// so reloading page 1 discards the pages added before it.
					if (currentPage <= 1)
					{
						this.productList = new List<ProductEntity>(result.ProductList);
					}
					else
					{
						this.productList.AddRange(result.ProductList);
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
