/*
 * Loads the products of the last order page by page on top of PagedProductProvider. The page
 * number chosen by the base class becomes the command parameter. Each successful page either
 * starts a new product list or extends the current one.
 */
using System.Collections.Generic;
using System.Linq;

using CCube.Core.ActionVOs;
using CCube.Core.DataCmdParamVOs;
using CCube.Grocery.DataCmdParamVOs.Tactical;
using CCube.Grocery.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;
using Galtatia.Common.Providers;

namespace Grocery.Common
{
	public class ListLastOrderProvider : PagedProductProvider
	{	
		private const string CommandName="ListLastOrder";
		
		/// <summary>
		/// Passes true to the base as includeOffers.
		/// </summary>
		public ListLastOrderProvider () : base(true)
		{
			
		}		

		public override CCube.Core.DataCmdParamVOs.DataCmdParamVO CreatePagedDataCmdParam (int page)
		{
			return new ListLastOrderCmdParamVO(page);
		}

		protected override void HandleCommandResponse (ActionResponse response)
		{			
			if(response != null) 
			{	
				// The base call runs first so that currentPage already holds the page number from
				// this response when it is checked below.
				base.HandleCommandResponse(response);

				if (response.ResponseVO.StatusCode == 0)
				{
					this.state = ProviderState.Idle;

                    ListLastOrderCmdResponse resp = (ListLastOrderCmdResponse)response.ResponseVO;

                    // Page 1 (or 0) starts a fresh list. For a response with PageNumber 3, the
                    // items are appended after pages 1 and 2.
                    if (this.currentPage <= 1)
                    {
						this.productList = new List<ProductEntity>(resp.LastOrderList);
                    }
                    else
                    {	
						this.productList.AddRange(resp.LastOrderList.ToList());
                    }
					
					this.OnProviderUpdated(response);
				}
				else
                {
                    if (response.ResponseVO.StatusCode == (int)Errors.ERROR_CCUBE_NODATA)
                        isDataAvailable = true;
		
					this.state = ProviderState.Error;
					this.OnProviderUpdateError(response);
				}
			}
		}
		
		protected override string ActionNameForCommand ()
		{			
			return ListLastOrderProvider.CommandName;
		}
	}
}
