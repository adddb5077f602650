/*
 * Adds barcode-aware product searching to the shared search manager as a lazily created singleton.
 * CreateSortFilterPagedCmdParam marks each paged request with whether a barcode is being searched.
 * When the response returns, HandleCommandResponse clears that flag. A successful barcode result
 * gets single-page paging information before the base class handles it. Other responses pass
 * through unchanged.
 */
using System;
using CCube.Core.ActionVOs;
using System.Linq;
using CCube.Grocery.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;
using CCube.Grocery.Common.DataCmdParamVOs.Tactical;
using CCube.Grocery.DataCmdParamVOs.Tactical;
using CCube.Core.DataCmdParamVOs;

namespace Grocery.Common
{
	/// <summary>
	/// 	Search controller.
	/// </summary>
	public class InternationalSearchController : SearchManager
	{
		#region Constructor

		protected InternationalSearchController () : base()
		{
		}

		#endregion

		/// <summary>
		/// Hides the base Instance and creates this subclass on first use. It relies on the
		/// inherited instance and syncRoot fields.
		/// </summary>
		public static new InternationalSearchController Instance
		{
			get {
				// Double-checked locking: the outer test skips the lock once created, and the
				// inner test stops two threads that both passed the outer test from each creating
				// an instance.
				if (instance == null) {
					lock (syncRoot) {
						if (instance == null) {
							instance = new InternationalSearchController ();
						}
					}
				}
				return instance as InternationalSearchController;
			}
		}

		// Overridden methods
		public override FilterCommandParamBase CreateSortFilterPagedCmdParam(int page){
			// searchingBarcode is copied onto the parameter so the request itself records which
			// kind of search it is.
			ProductSearchCmdParamVO productSearchCmdParamVO = new ProductSearchCmdParamVO (this.searchTerm, page);
			productSearchCmdParamVO.IsBarCodeSearch = searchingBarcode;
			return productSearchCmdParamVO;
		}
		
		// Overridden methods
		protected override void HandleCommandResponse (ActionResponse response)
		{
			// Starts as the original response, so anything not rebuilt below reaches the base
			// handler as received.
			ActionResponse responseToHandle = response; 
			
			if(searchingBarcode){
				// The flag is cleared before the status check, so a failed or empty barcode search
				// also returns later searches to normal mode.
				searchingBarcode = false;
				if (response.ResponseVO.StatusCode == (int)Errors.ERROR_CCUBE_OK) {

					ProductSearchCmdResponse cmdResp = (ProductSearchCmdResponse)response.ResponseVO;
										
					if (cmdResp.ProductList != null && cmdResp.ProductList.Count() > 0) {
					
						// The paging is built from the list itself. For example, 3 products give
						// Count 3, PageCount 3, TotalCount 3 and PageNo 1.
						PageInformationEntity pageEntity = new PageInformationEntity ();

						pageEntity.Count = cmdResp.ProductList.Count();
						
						pageEntity.PageCount =cmdResp.ProductList.Count();
						pageEntity.PageNo = 1;
						
						pageEntity.TotalCount = cmdResp.ProductList.Count();

						// Create new response with the paging and set it in the expected response object		
						ProductSearchCmdResponse productSearchCmdResponse = 
							 new ProductSearchCmdResponse(cmdResp.StatusCode,
														  cmdResp.StatusInfo,
														  cmdResp.DataStatus,
														  cmdResp.ProductList, 
														  pageEntity,
														  cmdResp.Facets);
						
						// create new action response to handle
						responseToHandle = new ActionResponse(response.ActionName,
												response.RequestId,
												response.ReqParamVO,
												productSearchCmdResponse);
						}
				}
			}
			
			// handle now
			base.HandleCommandResponse(responseToHandle);			
		}

	}//Class-InternationalSearchController
}
