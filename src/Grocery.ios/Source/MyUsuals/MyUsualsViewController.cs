/*
 * Shows the user's usuals through a paged, sortable and filterable product list base, and passes
 * the usuals provider to the base twice. Loading the view starts an update, and the update
 * handlers switch between the error state and the product list depending on whether any products
 * came back. Error handling also depends on the product count: an empty list with the
 * fetching-usuals error code shows the error state and no alert, and other cases show an alert.
 * That alert offers a retry when the app delegate reports the status code needs one, and its
 * context depends on whether a sort or filter is applied.
 */
using System;
using System.CodeDom.Compiler;

using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Grocery.Common;
using CCube.Grocery.Entity.Tactical;
using Grocery.Resources;
using System.Runtime.CompilerServices;
using CCube.Core;
using System.Linq;
using BugSense;

namespace Grocery.iOS {
    [Register("MyUsualsViewController")]
    public class MyUsualsViewController : BaseSortFilterPagedViewController {
        public MyUsualsViewController(UsualsProvider usualsProvider) : base(usualsProvider, usualsProvider, null, null, new GroceryNavBar(), true, true) {
        }

        public override void DidReceiveMemoryWarning() {
            // Releases the view if it doesn't have a superview.
            base.DidReceiveMemoryWarning();
        }

        #region View lifecycle

        public override void ViewDidLoad() {
            base.ViewDidLoad();
            sortFilterView.Title = GroceryResources.Avocado_My_usuals_Title;
            // Starts loading the usuals as soon as the view loads; results arrive through
            // HandleProviderUpdated.
            productProvider.Update(false);
        }

        public override void ViewDidAppear(bool animated) {
            base.ViewDidAppear(animated);

            GroceryIOC.Resolve<IAnalyticsController>().TrackPageName ("Usuals");
        }

        protected override string AnalyticPageName()
        {
            return "Usuals";
        }

        protected override void HandleProviderUpdated(CCube.Core.ActionVOs.ActionResponse response) {
            base.HandleProviderUpdated(response);
            // A null or empty product list shows the error state instead of an empty grid.
            if (productProvider.ProductList() == null || productProvider.ProductList().Count() == 0){
                ShowErrorState();
            }else {
                RemoveErrorState();
            }
        }
        
        protected override void HandleProviderUpdateError(CCube.Core.ActionVOs.ActionResponse response) {
            ShowProgress(false);
            sortFilterView.ProviderResultError();

            Boolean alertShown = false;

            // With no products loaded, only the fetching-usuals error code shows the error state
            // without an alert; other codes clear it and alert. With products loaded, the base
            // handler runs and an alert follows.
            if (productProvider.ProductCount()==0) {
                if(response.ResponseVO.StatusCode == (int)APIError.ErrorCodeFetchingUserUsualException){
                    ShowErrorState();
                }else {
                    RemoveErrorState();
                    alertShown = true;
                }
            }else {
                base.HandleProviderUpdateError(response);
                alertShown = true;
            }
            
            if (alertShown) {


                if (AppDelegate.Instance().ReTryNeededForResponseStatusCode(response.ResponseVO.StatusCode)) {
                    AppDelegate.Instance().ShowOkRetryAlert(response, ApiErrorContext.ListUsuals, sortFilterView.SortFilterApplied() ? ApplicationContext.UsualsFilterApplied : ApplicationContext.Usuals, HandleListUsualsRetryAlert);
                } else {
                    AppDelegate.Instance().ShowOkAlert (response, ApiErrorContext.ListUsuals, sortFilterView.SortFilterApplied() ? ApplicationContext.UsualsFilterApplied : ApplicationContext.Usuals, HandleListUsualsNormalAlert);
                }
            }
            
            // Sort and filter state is reset after every error, whichever branch ran.
            sortFilterView.ResetSortFilterState();
        }

        void HandleListUsualsNormalAlert (object sender, UIButtonEventArgs e)
        {
            if(productProvider.ProductCount()==0){
                ShowErrorState();
            }else {
                RemoveErrorState();
            }
        }

        void HandleListUsualsRetryAlert (object sender, UIButtonEventArgs e)
        {
            // Button index 1 retries the provider; any other button picks the error state from the
            // product count, as the normal alert handler does.
            if (e.ButtonIndex == 1) {
                productProvider.Retry();
            } else if(productProvider.ProductCount()==0) {
                ShowErrorState();
            }else {
                RemoveErrorState();
            }

        }
        
        #endregion

        void ReleaseDesignerOutlets() {
        }
    }
}
