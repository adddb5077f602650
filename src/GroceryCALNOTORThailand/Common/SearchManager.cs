using System;
using System.Collections.Generic;
using Grocery.Resources;
using CCube.Core.ActionVOs;
using CCube.Core.DataCmdResponseVOs;
using CCube.Core.DataCmdParamVOs;
using CCube.Core.Controller;
using System.Linq;
using CCube.Grocery.DataCmdParamVOs.Tactical;
using Galtatia.Common.Providers;
using CCube.Grocery.Entity.Tactical;
using CCube.Grocery.DataCmdResponseVOs;
using CCube.Core.Common;
using CCube.Core.Common.CoreContext;
using Galtatia.Common;
using CCube.Core.Logger;
using CCube.Grocery.Common.DataCmdParamVOs.Tactical;

namespace Grocery.Common
{
    /// <summary>
    /// This is Search Manager Class for events related to search.
    /// This Manager Process to handle various operations over Search.
    /// </summary>    
    public class SearchManager : SortFilterPagedProductProvider,ISearchController
    {
        /// <summary>
        /// The paged search and the slow searches use the same command name. Slow responses reach
        /// HandleSlowSearchResponse through their own callback.
        /// </summary>
        private const String CommandName = "SearchManagerProductSearch";
        protected static volatile SearchManager instance;

        #region Search Region
        
        /// <summary>
        /// Event Publish when search data updates.
        /// </summary>
        public event SlowSearchCompleteHandler SlowSearchUpdated;

        /// <summary>
        /// Event Published when error occurs, while updating search data.
        /// </summary>
        public event ProviderUpdateHandler SlowSearchUpdateError;

        /// <summary>
        /// Stores the string to be search.
        /// </summary>
        protected string searchTerm = "";
        
        /// <summary>
        /// Flag indicates whether search is barcode search
        /// </summary>
        protected bool searchingBarcode = false;

        /// <summary>
        /// Stores list of slow search terms still awaiting a response.
        /// </summary>
        private List<string> slowSearchItems = new List<string>();

        /// <summary>
        /// Stores list of search results.
        /// </summary>
        private List<ProductEntity> slowSearchResults = new List<ProductEntity>();

        #endregion

        protected SearchManager() : base(true)
		{
		}

        /// <summary>
        /// Maintains the single instance.
        /// </summary>
        protected static object syncRoot = new Object();
		public static SearchManager Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        // The second check inside the lock keeps two threads that both saw null
                        // from creating two instances. The field is volatile so the new instance
                        // is seen fully built.
                        if (instance == null)
                            instance = new SearchManager();
                    }
                }


                return instance;
            }
        }

        /// <summary>
        /// Creates Search Filter Command Request.
        /// </summary>
        /// <param name="page"></param>
        /// <returns></returns>
        public override FilterCommandParamBase CreateSortFilterPagedCmdParam(int page)
        {
            // Reads searchTerm when the parameter is built, which is why Search sets the term
            // before calling Update.
            return new ProductSearchCmdParamVO(searchTerm, page);
        }

        /// <summary>
        /// Gets Command Name.
        /// </summary>
        /// <returns></returns>
        protected override string ActionNameForCommand()
        {
            return CommandName;
        }
		
        /// <summary>
        /// Handles Response for the command send.
        /// </summary>
        /// <param name="response"></param>
        protected override void HandleCommandResponse(ActionResponse response)
        {
            if (response != null)
            {
                base.HandleCommandResponse(response);

                if (response.ResponseVO.StatusCode == (int)CommandStatusCode.Success)
                {
                    state = ProviderState.Idle;
                    ProductSearchCmdResponse productSearchCommandResponse = response.ResponseVO as ProductSearchCmdResponse;
                    // The first page replaces the list and records search history. Later pages
                    // append to the existing list.
                    if (this.currentPage <= 1)
                    {
                        // if its searching my typing barcode, and search term has multiple results
                        // there is a high chance that some user error has occurred
                        // what we want to do is to throw error in this case asking to enter precise barcode.
                        if (this.searchingBarcode)
                        {
                            // The barcode flag is cleared on the first page response, so later
                            // pages are never barcode-checked.
                            this.searchingBarcode = false;
                            // A single result is accepted without checking its barcode. Example:
                            // three results with none whose EANBarcode equals the term give the
                            // error. If one does match, all three are kept.
                            if (productSearchCommandResponse.ProductList != null && productSearchCommandResponse.ProductList.Count() > 1)
                            {
                                bool containEANSearchTerm = false;
                                foreach (ProductEntity entity in  productSearchCommandResponse.ProductList)
                                {
                                    if (entity.EANBarcode.Equals(searchTerm))
                                    {
                                        containEANSearchTerm = true;
                                        break;
                                    }
                                }  
                                if (!containEANSearchTerm)
                                {
                                    this.productList = new List<ProductEntity>();
                                    // The status is overwritten on the response object itself, so
                                    // error listeners see the barcode status code. State stays
                                    // Idle from above.
                                    response.ResponseVO.StatusCode = (int)CommandStatusCode.FailedWithSendingEanCodeWithMultipleProduct;
                                    this.OnProviderUpdateError(response);
                                    // Returning here skips search history and the update event.
                                    return;
                                }

                            }
                        }
                        // A null product list becomes an empty list.
                        this.productList = new List<ProductEntity>(productSearchCommandResponse.ProductList ?? Enumerable.Empty<ProductEntity>());
                        // History is added only after a successful first page.
                        GroceryIOC.Resolve<ISearchHistoryController>().AddSearchHistoryItem(this.searchTerm);
                    }
                    else
                    {
                        // Relies on productList already holding the earlier pages.
                        this.productList.AddRange(productSearchCommandResponse.ProductList ?? Enumerable.Empty<ProductEntity>());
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

        /// <summary>
        /// Clean-Up Method.
        /// </summary>
        public override void CleanUp()
        {
        }

        #region HandleSlowSearchUpdates
        
        /// <summary>
        /// Handles SlowSearch Response Message.
        /// </summary>
        /// <param name="response"></param>
        private void HandleSlowSearchResponse(ActionResponse response)
        {
            ProductSearchCmdParamVO param = response.ReqParamVO as ProductSearchCmdParamVO;
            // Responses are matched to pending terms by the term in the request. With duplicate
            // terms, each response removes one entry.
            int i = slowSearchItems.FindIndex(delegate(string item)
            {
                return item == param.SearchTerm;
            }
            );
            if (i != -1)
            {
                if (response.ResponseVO.StatusCode == (int)CommandStatusCode.Success)
                {
                    ProductSearchCmdResponse commandResponse = response.ResponseVO as ProductSearchCmdResponse;
                    // Only the first product of each slow search is kept. A failed or empty search
                    // adds nothing but still counts as answered.
                    if (commandResponse.ProductList != null && commandResponse.ProductList.Count() > 0)
                        slowSearchResults.Add(commandResponse.ProductList.ElementAt<ProductEntity>(0));
                }
                slowSearchItems.RemoveAt(i);
            }
            // The event fires once nothing is pending. Results follow the order in which responses
            // arrive, not the order of the terms. A response whose term is not pending can fire
            // the event again if the list is already empty.
            if (slowSearchItems.Count == 0)
            {
                this.OnSlowSearchUpdated();
            }
        }

        /// <summary>
        /// Trigger a SlowSearchUpdated event.
        /// </summary>
        private void OnSlowSearchUpdated()
        {
            // With no handlers, the results are still collected but nobody is told.
            if (SlowSearchUpdated != null)
            {
                SlowSearchUpdated(slowSearchResults);
            }
        }

        #endregion

        #region Search Public Method
        
        /// <summary>
        /// Function to get search term.
        /// </summary>
        /// <returns></returns>
        public string SearchTerm()
        {
            return this.searchTerm;
        }

        /// <summary>
        /// Function to set slow search items.
        /// </summary>
        public void SlowSearchItems(List<string> inSlowSearchItems)
        {
            if (inSlowSearchItems != null)
            {
                // The caller's list is kept, not copied, and entries are removed from it as
                // responses arrive. An empty list sends nothing and never fires the event. A null
                // list leaves the previous items and results in place.
                this.slowSearchItems = inSlowSearchItems;
                this.slowSearchResults = new List<ProductEntity>();
                if (slowSearchItems.Count > 0)
                {
                    foreach (string slowSearchItem in inSlowSearchItems)
                    {
                        // Each slow search asks only for page 1.
                        ProductSearchCmdParamVO cmdParamVO = new ProductSearchCmdParamVO(slowSearchItem, 1);
                        Controller.Instance().ExecuteCommand(new ActionRequest(SearchManager.CommandName, cmdParamVO, new OnControllerResponseToUI(this.HandleSlowSearchResponse), true));
                    }
                }
            }
        }

        /// <summary>
        /// Function to process search asynchronously to  get updates on progress
        /// </summary>
        /// <param name="newSearchTerm"></param>
        /// <param name="isBarcode"></param>
        public void Search(string newSearchTerm, bool isBarcode = false)
        {
            CoreContextManager.Logger.LogMessage(LogTypes.GroceryUI, LogLevels.Trace, String.Format("Searching for : {0}", newSearchTerm));
            // An in-flight request is cancelled only while Updating and only when its id is not
            // -1.
            if (state == ProviderState.Updating)
            {
                if (commandRequestId != -1)
                {
                    Controller.Instance().CancelCommand(this.commandRequestId);
                }
            }
            this.state = ProviderState.Idle;
            this.searchTerm = newSearchTerm;
            // Sort and filter choices are reset for every new term.
            this.currentSortFilterOption.Reset();
            this.searchingBarcode = isBarcode;
            this.Update(false);
        }

        #endregion

        /// <summary>
        /// Enum to maintain State of Search manager
        /// </summary>
        enum SearchStatus { Idle, Searching, Error };
    }
}
