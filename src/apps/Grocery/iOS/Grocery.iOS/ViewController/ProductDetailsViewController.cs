/*
 * Shows the details screen for one product by loading a ProductDetailView from a nib into this
 * controller's view and handing the view this controller as its interface. When the product-detail
 * app option is on, it subscribes to the provider's events and asks the provider to update.
 * Provider callbacks then load the product's extended-info URL into the view's web view, show
 * error alerts with retry or sign-in, or refresh the basket state shown for the selected product.
 * AddEventHandlers switches the subscription on and off, and Dispose undoes it. SelectedProduct is
 * shared by these paths and moves from the list product to the detail entity once details are
 * available.
 */
using System;
using System.Drawing;

using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Galtatia.iOS.UI;
using CCube.Grocery.Entity.Tactical;
using Grocery.Common;
using Grocery.Resources;
using Galtatia.Common.Providers;
using CCube.Core.ActionVOs;
using CCube.Core.Common.CoreContext;

namespace Grocery.iOS {
	[Register("ProductDetailsViewController")]
	public class ProductDetailsViewController : GroceryViewController, ProductDetailView.IProductViewInterface {
		#region Instance Variables
		IProductDetailProvider productDetailProvider;
		private ProductDetailView detailView;
		private ProductDetailView.IDelegate productDelegate;
		private bool showingNavBar = false;
		private bool eventHandlersAdded = false;
		/// <summary>
		/// Copied from showSearchoption; it drives SearchRequired, ShowTitle and the title chosen
		/// in ViewDidLoad, so the search option and the scan-result title are opposite modes.
		/// </summary>
		private bool barcodeSearch = true;
		private bool isFromBasket = false;
		#endregion
		#region Initialisation
		public ProductDetailsViewController(IProductDetailProvider productDetailProvider, bool showingNavBar, bool showSearchoption = true,  bool isFromBasket = false)
			: base("ProductDetailsViewController", null, new GroceryNavBar(), showSearchoption, true, false, !showSearchoption, false) {
				this.productDetailProvider = productDetailProvider;
				CoreContextManager.Logger.LogTrace("Begin --- ProductDetailsViewController");
				this.showingNavBar = showingNavBar;
				CoreContextManager.Logger.LogTrace("End --- ProductDetailsViewController");
				barcodeSearch = showSearchoption;
				this.isFromBasket = isFromBasket;
		}
			
		/// <summary>
		/// Acts only when the requested state differs from eventHandlersAdded, so handlers are
		/// never attached twice and are never detached when they were not attached. For example,
		/// Dispose calling this with false after the option was off does nothing.
		/// </summary>
		private void AddEventHandlers(bool addEventHandlers) {
            if (eventHandlersAdded != addEventHandlers) {
				if (addEventHandlers) {
					productDetailProvider.ProviderUpdating += ProductDetailsProviderUpdating;
					productDetailProvider.ProviderUpdated += ProductDetailsProviderUpdated;
					productDetailProvider.ProviderUpdateError += ProductProviderUpdateError;
					productDetailProvider.ProviderItemUpdated += HandleProviderItemUpdated;
					productDetailProvider.ProviderBasketRefresh += HandleProviderBasketRefresh;
				} else {
					productDetailProvider.ProviderUpdating -= ProductDetailsProviderUpdating;
					productDetailProvider.ProviderUpdated -= ProductDetailsProviderUpdated;
					productDetailProvider.ProviderUpdateError -= ProductProviderUpdateError;
					productDetailProvider.ProviderItemUpdated -= HandleProviderItemUpdated;
					productDetailProvider.ProviderBasketRefresh -= HandleProviderBasketRefresh;
				}
				eventHandlersAdded = addEventHandlers;
			}
		}

		#endregion
        
		#region View lifecycle
        public override void ViewDidLoad() {
			base.ViewDidLoad();
			NavigationController.SetNavigationBarHidden(false, true);
			View.BackgroundColor = UIColor.White;
			detailView = CCube.IOS.Core.Extensions.ViewExtensions.LoadViewFromNib("ProductDetailView", View) as ProductDetailView;
			// Sizes the loaded view to fill the controller's view at load time.
			detailView.Frame = new RectangleF(0, 0, View.Frame.Width, View.Frame.Height);
			detailView.BackgroundColor = UIColor.White;
			View.AddSubview(detailView);
			detailView.Setup(this);
			// Events are subscribed and an update requested only when this option is on; with it
			// off, no provider callback reaches this controller and the web view is not loaded
			// from here.
			if (GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.UseProductDetailAPI)) {
				AddEventHandlers(true);
				productDetailProvider.Update(true);
			}
			// Product-info title when the basket is shown and the screen came from the basket;
			// otherwise the scan-result title only when the search option is off, else Title is
			// left as set by the base.
			if (AppDelegate.Instance().IsBasketShown() && isFromBasket)
				Title = GroceryResources.Avocado_ProductInfo_Title;
			else if (!barcodeSearch)
				Title = GroceryResources.AVOCADO_SCAN_RESULT_TITLE;
			AddAccessibilityIDs();
		}
		private void AddAccessibilityIDs() {
			View.SetAccessibilityId("Product_Detail_home_accessibility_id");
		}
		public override void ViewDidAppear(bool animated) {
			base.ViewDidAppear(animated);
			// Tracks the detail entity's id once details are available, otherwise the list
			// product's id.
			GroceryIOC.Resolve<IAnalyticsController>().TrackProductDetails(SelectedProduct().ProductId);
		}
		public override bool SearchRequired() {
			return barcodeSearch;
		}
		public override bool ShowTitle() {
			return !barcodeSearch;
		}
		/// <summary>
		/// Unlike ViewDidLoad, this falls back to the scan-result title in every case other than
		/// basket-shown-and-from-basket.
		/// </summary>
		public override string HeaderTitle() {
			if (AppDelegate.Instance().IsBasketShown() && isFromBasket)
				return GroceryResources.Avocado_ProductInfo_Title;
			else
				return GroceryResources.AVOCADO_SCAN_RESULT_TITLE;
		}
		public override bool ShouldAllowLHNDrag() {
			if (AppDelegate.Instance().IsBasketShown())
				return false;
			else
				return base.ShouldAllowLHNDrag();
		}
        /// <summary>
        /// Three outcomes: a retry-eligible status gets an OK/Retry alert; the
        /// anonymous-not-allowed status while signed out gets an alert with a Sign In button; every
        /// other status gets a plain OK alert.
        /// </summary>
        public void ProductProviderUpdateError(ActionResponse response) {
            if (AppDelegate.Instance().ReTryNeededForResponseStatusCode(response.ResponseVO.StatusCode)) {
				AppDelegate.Instance().ShowOkRetryAlert(response, ApiErrorContext.ProductSearch, ApplicationContext.ProductDetails, HandleProductDetailsRetryAlert);
			} else {
				ApiErrorContext errorContext = ApiErrorContext.ProductSearch;
				if (response.ResponseVO.StatusCode == (int)ApplicationMessages.AnonymousUserNotAllowedOperation && !groceryController.SignedIn()) {
					errorContext = ApiErrorContext.ProductSearch_Anonymous;
					AppDelegate.Instance().ShowErrorAlert(response, errorContext, ApplicationContext.ProductDetails, GroceryResources.OK, new string[]{GroceryResources.Sign_In}, HandleSignInAlert);
				} else {
					AppDelegate.Instance().ShowOkAlert(response, errorContext, ApplicationContext.ProductDetails, HandleProductDetailsNormalAlert);
				}
			}
		}
			
		public void ProductDetailsProviderUpdated(ActionResponse response) {
			// Stays empty when there is no detail entity or it has no URL; the same empty value is
			// loaded when error alerts are dismissed.
			string productExtendedInfoURL = string.Empty;
			ProductDetailEntity p = productDetailProvider.ProductDetail();
			if (p != null && !string.IsNullOrEmpty(p.ExtendedInfoUrl)) {
				productExtendedInfoURL = p.ExtendedInfoUrl;
			}

			detailView.LoadHTMLInWebView(productExtendedInfoURL);
		}

		/// <summary>
		/// Both basket events re-render the basket state for the current product id.
		/// </summary>
		private void HandleProviderBasketRefresh(ActionResponse response) {
			detailView.HandleBasketItemUpdated(SelectedProduct().ProductId);
		}

		private void HandleProviderItemUpdated(int index) {
			detailView.HandleBasketItemUpdated(SelectedProduct().ProductId);
		}

		private void HandleSignInAlert(object sender, UIButtonEventArgs e) {
			// Only button index 1 opens login; any other index closes the alert with no action.
			if (e.ButtonIndex == 1) {
				GroceryIOC.Resolve<IUserManager>().ShowLogin();
			}
		}

		private void ProductDetailsProviderUpdating() {
		}
        public override void ViewWillDisappear(bool animated) {
			base.ViewWillDisappear(animated);
			// Hides the navigation bar again on leaving when it was not showing before, undoing
			// the unhide in ViewDidLoad.
			if (!showingNavBar) {
				NavigationController.SetNavigationBarHidden(true, true);
			}
		}
        public override void ViewDidDisappear(bool animated) {
			base.ViewDidDisappear(animated);
		}
		protected override void Dispose(bool disposing) {
            CoreContextManager.Logger.LogTrace("Begin --- ProductDetailsViewController::Dispose", "Dispose");
            if (disposing)
            { 
				// Detaches from the provider so its events no longer call into this disposed
				// controller.
				AddEventHandlers(false);
                ReleaseDesignerOutlets();
            }
			base.Dispose(disposing);
            CoreContextManager.Logger.LogTrace("End --- ProductDetailsViewController::Dispose", "Dispose");
		}

        public void PushOfferController(string offerText) {
			if (groceryController.SignedIn()) {
				// Takes the controller directly below this one, which needs at least two
				// controllers on the stack. If it is the offers screen, the code pops back to it
				// instead of pushing a second one.
				UIViewController viewController = NavigationController.ViewControllers[NavigationController.ViewControllers.Length - 2];
				// Compares type names as strings, not the types themselves.
				if (viewController.GetType().Name.Equals(typeof(OffersViewController).Name)) {
					NavigationController.PopViewControllerAnimated(true);
				} else {
					ProductEntity p = SelectedProduct();
					if (p != null && !string.IsNullOrEmpty(p.OfferID) && !string.IsNullOrEmpty(offerText)) {
						// Pushes only when the product has an offer id and offerText is non-empty;
						// otherwise the tap does nothing. The search flag is passed both as is and
						// negated.
						UIViewController offersViewController = GroceryIOC.Resolve<IGroceryViewControllerFactory>().OffersViewControllerFromProduct(p, SearchRequired(), !SearchRequired(), false);
						NavigationController.PushViewController(offersViewController, true);
					}
				}
			} else {
				GroceryIOC.Resolve<IUserManager>().ShowLogin();
			}
		}
		/// <summary>
		/// Returns the provider's list product until the detail is available, and the detail entity
		/// after that.
		/// </summary>
		public ProductEntity SelectedProduct() {
			if (!productDetailProvider.IsProductDetailAvaialable()) {
				return productDetailProvider.Product ();
			} else {
				return productDetailProvider.ProductDetail();
			}
		}
		/// <summary>
		/// Always the list product, whether or not the detail has loaded.
		/// </summary>
		public ProductEntity SelectedProductInPLP() {
			return productDetailProvider.Product ();
		}
		private void HandleProductDetailsNormalAlert(object sender, UIButtonEventArgs e) {
			detailView.LoadHTMLInWebView(string.Empty);
		}
		private void HandleProductDetailsRetryAlert(object sender, UIButtonEventArgs e) {
			// Index 1 re-runs the update with false (ViewDidLoad passes true); any other button
			// clears the web view.
			if (e.ButtonIndex == 1) {
				productDetailProvider.Update(false);
			} else {
				detailView.LoadHTMLInWebView(string.Empty);
			}
		}
		#endregion

		#region ReleaseDesignerOutlets
		private void ReleaseDesignerOutlets() {
		     
		}
		#endregion
	}
}
