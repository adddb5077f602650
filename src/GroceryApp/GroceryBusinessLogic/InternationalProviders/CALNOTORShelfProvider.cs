using CCube.Grocery.DataCmdParamVOs.Tactical;
using CCube.Core.DataCmdParamVOs;
using System.Linq;
using CCube.Core.DataCmdResponseVOs;
using CCube.Core.ActionVOs;
using CCube.Grocery.Entity.Tactical;
using System.Collections.Generic;
using CCube.Grocery.DataCmdResponseVOs;
using Galtatia.Common.Providers;
using CCube.Grocery.Common.DataCmdParamVOs.Tactical;

namespace Grocery.Common
{
	/// <summary>
	/// 	CALNOTOR shelf provider.
	/// </summary>
	public class CALNOTORShelfProvider : SortFilterPagedProductProvider
	{
		private const string CommandName = "ProductList";

		private string categoryId;
	
		#region Constructor
	
		public CALNOTORShelfProvider (string categoryId) : base(true) {
			this.categoryId = categoryId;
		}
		
		#endregion
		
		// Overridden methods
		public override FilterCommandParamBase CreateSortFilterPagedCmdParam(int page){
			ProductListCmdParamVO productCmdParam = new ProductListCmdParamVO (categoryId);
			productCmdParam.Page = page;
			return productCmdParam;
		}
	
		// Over ridden methods
		protected override void HandleCommandResponse (ActionResponse response)
		{
			if (response != null) {
				
				// Call the overridden method
				base.HandleCommandResponse(response);
				
				// Check whether 'ErrorCode' is ZERO
				if (response.ResponseVO.StatusCode == (int)Errors.ERROR_CCUBE_OK) {
					this.state = ProviderState.Idle;
					
					ProductListCmdResponse cmd = (ProductListCmdResponse)response.ResponseVO;

					
					//Get product list from response
					if (this.currentPage <= 1) {
						// Copied, so later AddRange calls never change the response's own list.
						productList = new List<ProductEntity>(cmd.ProductList); 
					} else {
						productList.AddRange(cmd.ProductList);
					}

					//Let other components to know the Command complete status.
					OnProviderUpdated (response);
				} else {
					this.state = ProviderState.Error;
					
					// NODATA empties the list but is still reported as an error. Other errors keep
					// the previous list.
					if((Errors)response.ResponseVO.StatusCode == Errors.ERROR_CCUBE_NODATA) {
						productList = new List<ProductEntity>();
					}
					
					//Let other components to know about error
					OnProviderUpdateError (response);
				}
			}
		}
		
		protected override string ActionNameForCommand() {
			return CommandName;
		}
		
	}//Class-CALNOTORShelfProvider
}
