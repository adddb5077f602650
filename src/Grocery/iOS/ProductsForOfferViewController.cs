/*
 * Shows the paged, sortable list of products for a special offer, with the sort-by button hidden.
 * It uses the shared provider and sort/filter machinery of BaseSortFilterPagedViewController.
 * ViewDidLoad sets the menu title and starts the first provider update, and signing in starts
 * another one. Update failures go through HandleProviderUpdateError. That method picks between an
 * empty-results error state and an alert, and then the alert button handlers decide whether to
 * retry or settle the error state.
 */
using System;

using MonoTouch;
using MonoTouch.UIKit;
using MonoTouch.Foundation;
using MonoTouch.CoreGraphics;

using CCube.Core.ActionVOs;
using CCube.Grocery.Entity.Tactical;
using Grocery.Common;
using Grocery.Resources;

using Galtatia.iOS.UI;
using Grocery.Dashboard;
using CCube.Core;
using CCube.Common;

namespace Grocery.iOS
{
	[Register("ProductsForOfferViewController")]
	public class ProductsForOfferViewController : BaseSortFilterPagedViewController

	{
		/// <summary>
		/// Never null after construction: a null or empty title is stored as an empty string.
		/// </summary>
		private string menuTitle;
		
	#region Constructors

		public ProductsForOfferViewController (IProductsForSpecialOfferProvider productsForSpecialOfferProvider, string menuTitle)
			: base(productsForSpecialOfferProvider,productsForSpecialOfferProvider, "ProductsForOfferViewController", null, new GroceryNavBar(), true,true)
		{
			if(!string.IsNullOrEmpty(menuTitle))
			{
				this.menuTitle = menuTitle;
			}
			else
			{
				this.menuTitle = string.Empty;
			}
		}
		
	#endregion
		
	#region Memory Handling

        public override void DidReceiveMemoryWarning()
        {
            base.DidReceiveMemoryWarning();
        }

	#endregion

	#region View Lifecycle

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);

            if(!string.IsNullOrEmpty(menuTitle))
			{
				// A page view is tracked only when a title exists, so untitled screens send
				// nothing to analytics.
				GroceryIOC.Resolve<IAnalyticsController>(null).TrackPageName(menuTitle,false);
			}
        }
		
		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			sortFilterView.Title = menuTitle;
			sortFilterView.HideSortByButton();
            // Starts the first load of offer products when the view loads.
            productProvider.Update(false);
        }
		
		#region Error Handling
		
		protected override void HandleProviderUpdateError(ActionResponse response)
        {
            // Progress is hidden and sortFilterView is told about the error before any state
            // change or alert.
            ShowProgress(false, false);

            sortFilterView.ProviderResultError();

            bool showAlert = false;

            // With an empty list and the NoProducts status, only the error state is shown and no
            // alert. With an empty list and any other status, the error state is removed and an
            // alert is shown. With products already listed, the base handler runs and then an
            // alert is shown.
            if(productProvider.ProductCount() == 0 )
            {
                if (response.ResponseVO.StatusCode == (int)ApplicationMessages.NoProducts)
                {
                    ShowErrorState();
                }
                else
                {
                    RemoveErrorState();
                    showAlert = true;
                }
            }
            else
            {
                base.HandleProviderUpdateError(response);
                showAlert = true;
            }

            if (showAlert)
            {

                // AppDelegate decides from the status code whether the alert offers Retry. The
                // alert context depends on whether a sort or filter is applied.
                if (AppDelegate.Instance().ReTryNeededForResponseStatusCode(response.ResponseVO.StatusCode))
                {
                    AppDelegate.Instance().ShowOkRetryAlert(response, ApiErrorContext.ProductSearch,
                        (sortFilterView.SortFilterApplied() ? ApplicationContext.ProductSearchWithSortFilterApplied 
							: ApplicationContext.ProductSearch), 
                        HandleListProductsRetryAlert);
                }
                else
                {
                    AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.ProductSearch,
                        (sortFilterView.SortFilterApplied() ? ApplicationContext.ProductSearchWithSortFilterApplied : ApplicationContext.ProductSearch), 
                        HandleListProductsNormalAlert);
                }
            }



            // Runs on every error path, after any alert has been requested.
            sortFilterView.ResetSortFilterState();
        }

		#region Error Handling Alert Button Events
		
		/// <summary>
		/// After the OK alert is dismissed, an empty list shows the error state and a non-empty
		/// list clears it.
		/// </summary>
		private void HandleListProductsNormalAlert(Object sender, UIButtonEventArgs e)
        {
            if (productProvider.ProductCount() == 0)
            {
                ShowErrorState();
            }
            else
            {
                RemoveErrorState();
            }
        }
		
		private void HandleListProductsRetryAlert(Object sender, UIButtonEventArgs e)
		{
			// Button index 1 is treated as Retry and asks the provider to repeat its last request.
			// Any other button settles the error state in the same way as the OK alert.
			if (e.ButtonIndex == 1)
			{
                productProvider.Retry();
            }
            else
			{
                if (productProvider.ProductCount() == 0)
			    {
					ShowErrorState();
				}
				else
				{
					RemoveErrorState();
				}
			} 
		}
		
		#endregion	
		
		#region Other Implementation
		
		protected override void HandleUserSignedIn()
        {
            base.HandleUserSignedIn();
            // Reloads the products after sign-in, once the base class has handled the sign-in.
            productProvider.Update(false);
        }
		
        #endregion
        
        #endregion                
		
		#endregion
		
	#region Cleanup

		void ReleaseDesignerOutlets()
        {
        	// only release your individual controls here and not the ProductResultsViewController ones			
        }

	#endregion
	}
}
