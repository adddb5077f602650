/*
 * Loads the products of one previous order page by page for the sort, filter and paging base
 * provider. The base provider asks CreateSortFilterPagedCmdParam for each page's parameters and
 * sends the command named by ActionNameForCommand. HandleCommandResponse then replaces the product
 * list on the first page, appends to it on later pages, and raises the update or error event.
 */
using System.Collections.Generic;
using System.Runtime;
using System.Linq;

using CCube.Core.ActionVOs;
using Galtatia.Common.Providers;

using CCube.Grocery.Common.DataCmdParamVOs.Tactical;



using CCube.Core.Logger;


using CCube.Grocery.Entity.Tactical;

namespace Grocery.Common
{
	public class PreviousOrderProvider:SortFilterPagedProductProvider
	{
		string orderNumber;
		string orderReference;

		// Command name for commands requested from PreviousOrderProvider
		private const string CommandName = "PreviousOrderListCmd";

		public PreviousOrderProvider(string orderNumber, string orderReference):base(true)
		{
			this.orderNumber = orderNumber;
			this.orderReference = orderReference;
		}

		public override CCube.Grocery.Common.DataCmdParamVOs.Tactical.FilterCommandParamBase CreateSortFilterPagedCmdParam (int page)
		{
			return new CCube.Grocery.DataCmdParamVOs.Tactical.GetOrderDetailsCmdParamVO(orderNumber, orderReference, "0", page);
		}
		
		protected override void HandleCommandResponse(ActionResponse response)
		{
			if (response != null)
			{
				// Base handling runs before this class sets its own state and list.
				base.HandleCommandResponse(response);

				if (response.ResponseVO.StatusCode == (int) StatusCode.ErrorCodeSuccess)
				{
					state = ProviderState.Idle;
					var orderDetailResponse = response.ResponseVO as CCube.Grocery.DataCmdResponseVOs.GetOrderDetailsCmdResponse;
					// Pages 0 and 1 start a fresh list, and later pages accumulate onto it.
					if (currentPage <= 1)
					{
						productList = new List<ProductEntity>(orderDetailResponse.ListProductsEntity);
					}
					else
					{
						productList.AddRange (
                            orderDetailResponse.ListProductsEntity);
					}

					OnProviderUpdated(response);
				}
				else
				{
					// On a non-success status the list already loaded is left unchanged; a null
					// response is ignored without any event.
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
