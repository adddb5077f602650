/*
 * Adds page tracking to a product provider. Update always starts from page 1. LoadNextPage
 * requests currentPage + 1 while pages remain and no update is running. CreateDataCmdParam passes
 * updatingPage to the subclass's CreatePagedDataCmdParam. HandleCommandResponse stores the paging
 * counters from each successful response. Subclasses call this handler first and then decide
 * between replacing and appending from the updated currentPage.
 */
using CCube.Core.ActionVOs;
using CCube.Core.DataCmdParamVOs;
using CCube.Grocery.Common.DataCmdResponseVOs;
using Galtatia.Common.Providers;

namespace Grocery.Common
{
	public abstract class PagedProductProvider : ProductProvider, IPagedProductProvider
	{									
		public abstract DataCmdParamVO CreatePagedDataCmdParam (int page);
		
		protected int updatingPage = 0;
		
		protected int currentPage = 0;
		
		protected int totalPageCount = 0;
		
		protected int pageProductCount = 0;
		
		protected int totalProductCount = 0;
		
		public PagedProductProvider (bool includeOffers) : base(includeOffers)
		{
			
		}
		
		public int CurrentPage() // the last updated page
        {
            return currentPage;
        }
        
		public int UpdatingPage() // the current updating page, set before calling update
        {
            return updatingPage;
        }
		
        public int TotalPageCount()
        {
            return totalPageCount;
        }
		
        public int PageProductCount()
        {
            return pageProductCount;
        }
		
        public int TotalProductCount()
        {
            return totalProductCount;
        }
		
		public override void Update (bool forceApi)
		{
			// A normal update restarts paging at page 1.
			this.updatingPage = 1;
			
			base.Update (forceApi);
		}
		
		public override void Reset ()
		{
			base.Reset ();

			totalPageCount = 0;

			totalProductCount = 0;
			
			pageProductCount = 0;
			
			currentPage = 0;

			updatingPage = 0;
		}
		
		#region implemented methods of EntityListProvider
		
		protected override CCube.Core.DataCmdParamVOs.DataCmdParamVO CreateDataCmdParam ()
		{
			return this.CreatePagedDataCmdParam(updatingPage);
		}
		
		protected override void HandleCommandResponse (ActionResponse response)
		{
			if (response != null) {
				// The paging counters are updated only on status 0. After an error they keep their
				// last successful values.
				base.HandleCommandResponse (response);

				if (response.ResponseVO.StatusCode == 0) {
					
					// The cast assumes every successful response of a paged subclass derives from
					// FilterCmdResponseBase.
					FilterCmdResponseBase resp = (FilterCmdResponseBase)response.ResponseVO;

					this.totalPageCount = resp.TotalPageCount;

					this.totalProductCount = resp.TotalProductCount;

					this.currentPage = resp.PageNumber;

					this.pageProductCount = resp.PageProductCount;				
				}
			}
		}
		#endregion
			
		public virtual bool LoadNextPage()
        {
            if (this.state != ProviderState.Updating)
            {
                if (this.currentPage < this.totalPageCount)
                {
                    // For example, with currentPage 2 and totalPageCount 5, page 3 is requested.
                    // The base Update is called directly so that this class's Update override does
                    // not reset the page to 1.
                    this.updatingPage = currentPage + 1;

                    base.Update(false);

                    return true;
                }
            }

            return false;
        }
		
		/// <summary>
		/// Applies the same test as LoadNextPage without starting a request.
		/// </summary>
		public virtual bool ShouldPage() {
			return this.state != ProviderState.Updating && this.currentPage < this.totalPageCount;			
		}
	}	
}
