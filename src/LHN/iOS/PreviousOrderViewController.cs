/*
 * Lists the products of one previous order with sort and filter controls and a bottom banner whose
 * button adds the whole order to the basket. ViewDidLoad builds the banner with its button
 * disabled, titles the list from the order date and starts loading. Each provider update may
 * refresh allProductList, an unfiltered copy of the products, and enables the button when
 * BasketManager says some can be added. Pressing the button either pages through the remaining
 * results, with isBulkAddClicked keeping the paging going from HandleProviderUpdated, or hands the
 * job to a BulkAddOrderViewController when a favourite, new or special-offer filter is active.
 * Collected products go to a confirmation alert. A yes subscribes to basket events for the
 * multi-add, and those handlers unsubscribe when the basket reports success or failure.
 */
using System;
using System.Linq;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Grocery.Common;
using System.Collections.Generic;
using CCube.Grocery.Entity.Tactical;
using Galtatia.iOS.UI;
using Grocery.Resources;
using System.Drawing;
using CCube.Core.ActionVOs;
using CCube.Core.Common;

namespace Grocery.iOS
{
	[Register("PreviousOrderViewController")]
    public class PreviousOrderViewController : BaseSortFilterPagedViewController, IBulkAddOrderInterface
	{
		#region Instance variables

		/// <summary>
		/// Must split on spaces into at least three parts. ViewDidLoad reads parts 1 and 2.
		/// </summary>
		public string OrderDate;
		/// <summary>
		/// Set only by the second constructor. Used with orderReference to build a separate
		/// provider for a filtered bulk add.
		/// </summary>
		public string orderNumber;
		public string orderReference;
		private const float BottomBannerHeight = 71;
		BottomBannerView bottomBannerView;
		/// <summary>
		/// Copy of the provider's list, taken on updates that are not filtered. It is the source
		/// for bulk add, for the button state and for tracking, and it stays null until the first
		/// non-empty update.
		/// </summary>
		private List<ProductEntity> allProductList;
		/// <summary>
		/// Created on the first filtered bulk add and reused after that.
		/// </summary>
		private BulkAddOrderViewController bulkAddOrderViewController;
		private bool showBulkAdd = false;
		/// <summary>
		/// True while pages are being loaded to collect the whole order. Cleared once the
		/// confirmation alert is built, on load errors and on basket events.
		/// </summary>
		private bool isBulkAddClicked = false;
		/// <summary>
		/// Tracks the basket subscription so that AddEventHandlers never subscribes twice.
		/// </summary>
		private bool isEventHandlersRegistered = false;
        #endregion

        #region Constructor

        /// <summary>
        /// The one provider fills both provider roles of the base class.
        /// </summary>
        public PreviousOrderViewController(PreviousOrderProvider previousOrderProvider, string orderDate, bool isShowBulkAdd = false)
            : base(previousOrderProvider, previousOrderProvider, null, null, new GroceryNavBar(), true,true)
		{
			OrderDate = orderDate;
			showBulkAdd = isShowBulkAdd;
		}

        public PreviousOrderViewController(PreviousOrderProvider previousOrderProvider, string orderDate, string orderNum,string orderRef, bool isShowBulkAdd = false)
            : base(previousOrderProvider, previousOrderProvider, null, null, new GroceryNavBar(), true, true)
        {
            OrderDate = orderDate;
            showBulkAdd = isShowBulkAdd;
            orderNumber = orderNum;
            orderReference = orderRef;
        }

        #endregion

		#region Memory

		public override void DidReceiveMemoryWarning()
		{
			base.DidReceiveMemoryWarning ();
		}

		#endregion


		#region Lifecycle methods

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			// Created before ResetFrames runs, because ResetFrames reads the banner's frame.
			CreateBottomBannerView ();

			// Example: "A B C" gives the title resource followed by " B C".
			string[]splitDate = OrderDate.Split(' ');
			string titleDate = GroceryResources.Avocado_Orderdetails_Title + ' ' + splitDate[1] + ' '+  splitDate[2];

            // An app option can hide the sort and filter controls. The title is still set.
            if (GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.DisabledOrderPLPSortFilter))
            {
                sortFilterView.HideSortFilter(true);

            }
			sortFilterView.Title = titleDate;
			productProvider.Update(false);
			ResetFrames();
		}

		public override void ViewDidAppear (bool animated)
		{
			base.ViewDidAppear (animated);

			GroceryIOC.Resolve<IAnalyticsController>().TrackPageName("Recent order", false);
		}

		/// <summary>
		/// Amend-order mode always hides the banner and stops. Otherwise the banner is pinned to
		/// the bottom only when bulk add is enabled.
		/// </summary>
		public override void ViewWillLayoutSubviews()
		{
			base.ViewWillLayoutSubviews();

			if (groceryController.IsInAmendOrderMode())
			{
				bottomBannerView.Hidden = true;
				return;
			}
			if(showBulkAdd)
			{
                bottomBannerView.Hidden = false;
				bottomBannerView.Frame = new RectangleF (0, this.View.Frame.Height - BottomBannerHeight, this.View.Frame.Width, BottomBannerHeight);
			}
		}

		#endregion

		#region Register Events

		public void RegisterEvents()
		{
			GroceryIOC.Resolve<IBasketController>().BasketItemsUpdated += HandleBasketItemsUpdated;
			GroceryIOC.Resolve<IBasketController>().BasketItemUpdatedError += HandleBasketItemUpdatedError;
		}

        public void DeregisterEvents()
        {
			GroceryIOC.Resolve<IBasketController>().BasketItemsUpdated -= HandleBasketItemsUpdated;
			GroceryIOC.Resolve<IBasketController>().BasketItemUpdatedError -= HandleBasketItemUpdatedError;
        }

		/// <summary>
		/// Acts only when the requested state differs from the current one, so two calls with true
		/// subscribe once.
		/// </summary>
		private void AddEventHandlers(bool addEventHandlers)
		{
			if (isEventHandlersRegistered != addEventHandlers) 
			{
				if (addEventHandlers) {
					RegisterEvents ();
				} else {
					DeregisterEvents ();
				}
				isEventHandlersRegistered = addEventHandlers;
			}
		}
		#endregion

        #region override

        public override bool ShouldShowBanner()
		{
			return true;
		}

        public override string BannerTitle()
        {
            return GroceryResources.PreviousOrderBannerTitle;
        }

        public override bool IsPreviousOrder()
        {
            return true;
        }

        /// <summary>
        /// The table is shortened to end at the banner's top (banner Top minus sortFilterView
        /// Bottom) only when bulk add is shown outside amend-order mode. The other branches keep
        /// TableViewFrame's size.
        /// </summary>
        public override  void ResetFrames()
        {
            RectangleF frameForTableView = TableViewFrame();
            if (showBulkAdd)
            {
                bottomBannerView.Hidden = false;
                if (groceryController.IsInAmendOrderMode())
                {
                    bottomBannerView.Hidden = true;
                    frameForTableView = new RectangleF(frameForTableView.X, frameForTableView.Y, frameForTableView.Width, frameForTableView.Height);
                }
                else
                    frameForTableView = new RectangleF(frameForTableView.X, frameForTableView.Y, frameForTableView.Width, bottomBannerView.Frame.Top - sortFilterView.Frame.Bottom);
            }
            else
            {
                bottomBannerView.Hidden = true;
                frameForTableView = new RectangleF(frameForTableView.X, frameForTableView.Y, frameForTableView.Width, frameForTableView.Height);
            }
            SetTableViewFrame(frameForTableView);
        }
		/// <summary>
		/// Does nothing when the banner is already gone.
		/// </summary>
		private void DestroyBottomBannerView()
		{
			if (bottomBannerView != null) {
				bottomBannerView.RemoveFromSuperview ();
				bottomBannerView.Dispose ();
				bottomBannerView = null;
			}
		}
		/// <summary>
		/// Drops the basket subscriptions so the basket controller's events stop pointing at this
		/// controller.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (disposing) 
			{
				DestroyBottomBannerView();
				bulkAddOrderViewController = null;
				AddEventHandlers (false);
			}
			
			base.Dispose (disposing);
		}


		#endregion

		#region Internal

		/// <summary>
		/// Builds the banner once: it is loaded from a nib, wired to AddAllProductsOfOrder, nudged
		/// 3 points down and disabled until an update finds addable products.
		/// </summary>
		private void CreateBottomBannerView()
		{
			if (bottomBannerView == null) {
                bottomBannerView = (UIViewExtensions.LoadViewFromNib("BottomBannerView", View) as BottomBannerView);
                bottomBannerView.Initialise(GroceryResources.Bulk_Add_Button_Title, new EventHandler(AddAllProductsOfOrder), groceryController.IsInAmendOrderMode());

                bottomBannerView.Frame = new RectangleF(0, View.Frame.Height - BottomBannerHeight, bottomBannerView.Frame.Width, BottomBannerHeight);
                bottomBannerView.UpdateButtonFrame(new RectangleF(bottomBannerView.ButtonFrame().X, bottomBannerView.ButtonFrame().Y+3, bottomBannerView.ButtonFrame().Width, bottomBannerView.ButtonFrame().Height));
                View.AddSubview(bottomBannerView);
                bottomBannerView.EnableButton(false);
                bottomBannerView.SetBannerButtonAccessibilityID("bulk_add_btn");
			}
		}

		public void AddAllProductsOfOrder(object sender, EventArgs e)
		{
			// When a favourite, new or special-offer filter is on, the loaded list is filtered.
			// The whole order then comes from a separate provider: the first press creates and
			// initialises the bulk-add controller, and later presses call AddProductsToBasket,
			// showing progress only if pages are available. With no such filter, the remaining
			// pages load first, or allProductList is used directly.
			var filter = CurrentFilterOption () as FilterOption;

			if (filter != null) 
			{
				var filterSelectedState = filter.CurrentSelectedState as FilterSelectedState;
				if(filterSelectedState.Favourite || filterSelectedState.NewProduct || filterSelectedState.SpecialOffer)
				{
					if(bulkAddOrderViewController!=null)
					{
						if(bulkAddOrderViewController.CheckPageAvailability())
							ShowProgress (true, false);
                        
						bulkAddOrderViewController.AddProductsToBasket ();
					}
					else
					{   
						 ShowProgress (true, false);
						var orderProductProvider = ProductProvider() as PreviousOrderProvider;
						bulkAddOrderViewController = new BulkAddOrderViewController (new PreviousOrderProvider(orderNumber,orderReference), this);
						bulkAddOrderViewController.InitializeController ();
					}
				}
				else
				{
					if((productProvider as PagedProductProvider).ShouldPage())
					{
						// The flag makes each later HandleProviderUpdated call
						// GettingAllProductsForBulkAdd, which keeps loading until ShouldPage is
						// false.
						isBulkAddClicked = true;
						ShowProgress (true, false);
						LoadNextPage ();
					}
					else
					{
						AddAllProductsToBasket(allProductList);
					}
				}
			} 
			else 
			{
				AddAllProductsToBasket(allProductList);
			}
		}

		/// <summary>
		/// Clears the paging flag. The plural title is used only for counts above 1, so 0 or 1
		/// addable products get the single-item wording.
		/// </summary>
		public void AddAllProductsToBasket(List<ProductEntity> productList)
		{
			isBulkAddClicked = false;
			string alertMessageTitle;
			int basketAddableProductsCount = BasketManager.CountOfProductsCanBeAddedToBasket(productList);

			if (basketAddableProductsCount > 1)
			{
				alertMessageTitle = string.Format(GroceryResources.Bulk_Add_Products_Alert_Title, basketAddableProductsCount); 
			}
			else
			{
				alertMessageTitle = string.Format(GroceryResources.Bulk_Add_Products_Alert_Title_With_Single_Item, basketAddableProductsCount);
			}

			var alertView = new UIAlertView (){Title = alertMessageTitle, Message = GroceryResources.Bulk_Add_Products_Alert_Msg};
			alertView.AddButton (GroceryResources.NO);
			alertView.AddButton (GroceryResources.YES);

			alertView.Clicked += (sender, buttonEvent) =>
			{
				// NO was added first, so index 1 is YES.
				if (buttonEvent.ButtonIndex == 1)
				{
					ContinueWithAddProducts(productList);
				}
			};

			alertView.Show ();
		}

		/// <summary>
		/// Subscribes before the multi-add so that its completion or error reaches the handlers,
		/// which hide the progress shown here.
		/// </summary>
		public void ContinueWithAddProducts(List<ProductEntity> productList)
		{
			AddEventHandlers (true);
			AppDelegate.Instance ().ShowProgress (true, string.Empty, string.Empty);
			GroceryIOC.Resolve<IBasketController>().ChangeBasketWithMultiAdd(productList);
			string strProductID = PrepareStringForTrackingBulkAdd();
			GroceryIOC.Resolve<IAnalyticsController>().TrackBasketAction(strProductID,"scAdd","Quantity","Bulk Add");

		}

		/// <summary>
		/// Reads allProductList. Example: ids 11 and 22 give ";11,;22," and then ";11,;22" after
		/// the trailing comma is trimmed.
		/// </summary>
		public string PrepareStringForTrackingBulkAdd()
		{
			string strProductID = string.Empty;
			for (int i = 0; i < allProductList.Count; i++)
			{
				var product = allProductList.ElementAt(i);
				strProductID = strProductID + string.Format(";{0},", product.ProductId);
			}
			return strProductID.TrimEnd(',');
		}

		protected override string AnalyticPageName()
		{
			return "Previous Orders";
		}

		#endregion
		
		protected override void HandleProviderUpdated (ActionResponse response)
		{
			base.HandleProviderUpdated (response);

			// An empty result shows the empty state, but the button follows allProductList, which
			// may still hold an earlier load.
			if (productProvider.ProductList() == null || productProvider.ProductList().Count () == 0) 
			{
				ShowErrorState ();
				bottomBannerView.EnableButton( BasketManager.CanAddProducts(allProductList));
			} else
			{
				RemoveErrorState();

				var filter = CurrentFilterOption () as FilterOption;
				if (filter != null) 
				{
					var filterSelectedState = filter.CurrentSelectedState as FilterSelectedState;
					// The copy is refreshed when none exists yet, or when no favourite, new or
					// special-offer filter is on and either no sort is applied or bulk-add paging
					// is running. Filtered or sorted results otherwise leave the stored copy
					// alone.
					if (allProductList == null || (!filterSelectedState.Favourite && !filterSelectedState.NewProduct && !filterSelectedState.SpecialOffer && (CurrentSortOption()==SortOrder.NONE || isBulkAddClicked))) 
					{
						allProductList = new List<ProductEntity>(productProvider.ProductList());
					}
				} else if (allProductList == null)
				{
					allProductList = new List<ProductEntity>(productProvider.ProductList());
				}
				bottomBannerView.EnableButton( BasketManager.CanAddProducts(allProductList));
			}

			GettingAllProductsForBulkAdd ();
		}

		/// <summary>
		/// Continues bulk-add paging: it loads the next page while ShouldPage is true and shows the
		/// confirmation once it is false.
		/// </summary>
		public void GettingAllProductsForBulkAdd()
		{
			if (isBulkAddClicked) {
				if((productProvider as PagedProductProvider).ShouldPage())
				{
					ShowProgress (true, false);
					LoadNextPage ();
				}
				else
				{
					AddAllProductsToBasket(allProductList);
				}
			
			}
		}

		/// <summary>
		/// The zero-product cases match the offers list. During bulk-add paging a failure that
		/// needs an alert gets a plain failure message. In every other case, including NoProducts
		/// with nothing loaded, the OK or retry alert is shown, in the sort-and-filter context when
		/// one is applied.
		/// </summary>
		protected override void HandleProviderUpdateError(ActionResponse response)
		{
            ShowProgress(false, false);
            sortFilterView.ProviderResultError();

			bool shouldShowAlert = false;
			if (productProvider.ProductCount() == 0) 
			{
				if(response.ResponseVO.StatusCode == (int)ApplicationMessages.NoProducts)
				{
					//Provider should show no search results so show this
					ShowErrorState();
				} 
				else 
				{
					//Action failed so show Alert and default state
					RemoveErrorState();
					shouldShowAlert = true;
				}
			} else 
			{
				base.HandleProviderUpdateError(response);
				shouldShowAlert = true;
			}

			if (shouldShowAlert && isBulkAddClicked) {
				var alertView = new UIAlertView ("", GroceryResources.bulk_add_failure_Alert_msg, null, GroceryResources.OK);
				alertView.Show ();

			} else {
				if (AppDelegate.Instance().ReTryNeededForResponseStatusCode(response.ResponseVO.StatusCode))
				{
					AppDelegate.Instance().ShowOkRetryAlert(response, ApiErrorContext.GetOrderDetails,sortFilterView.SortFilterApplied() ? ApplicationContext.SortAndFilterDetails : ApplicationContext.PreviousOrders ,HandleGetOrderDetailsRetryAlert);
				} else
				{
                    AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.GetOrderDetails, sortFilterView.SortFilterApplied() ? ApplicationContext.SortAndFilterDetails : ApplicationContext.PreviousOrders, HandleGetOrderDetailsNormalAlert);
				}
			}

            // The sort and filter state is reset and the button re-evaluated after every error,
            // and bulk-add paging stops.
            sortFilterView.ResetSortFilterState();
            bottomBannerView.EnableButton(BasketManager.CanAddProducts(allProductList));
			isBulkAddClicked = false;
		}
        private void HandleGetOrderDetailsNormalAlert(object sender, UIButtonEventArgs e)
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

		/// <summary>
		/// Index 1 is Try Again and calls Retry on the provider. Cancel sets the empty state from
		/// the product count.
		/// </summary>
		private void HandleGetOrderDetailsRetryAlert(object sender, UIButtonEventArgs e)
		{
			if (e.ButtonIndex == 1) {
				//Pressed Try Again
				productProvider.Retry();
			} else {
				//Pressed Cancel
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


        /// <summary>
        /// Success and failure end the multi-add the same way: the flag is cleared, progress is
        /// hidden and the basket handlers are unsubscribed.
        /// </summary>
        private void HandleBasketItemsUpdated(ActionResponse response)
        {
			isBulkAddClicked = false;
			AppDelegate.Instance ().ShowProgress (false,string.Empty, string.Empty);
			AddEventHandlers (false);
        }

        private void HandleBasketItemUpdatedError(ActionResponse response)
        {
			isBulkAddClicked = false;
			AppDelegate.Instance ().ShowProgress (false,string.Empty, string.Empty);
			AddEventHandlers (false);
        }


		/// <summary>
		/// Called when the bulk-add controller fails to collect the order. Progress is hidden and a
		/// failure alert is shown.
		/// </summary>
		public void DidFailOfCollectOrderProductList()
		{
			ShowProgress (false, false);

			var alertView = new UIAlertView ("", GroceryResources.bulk_add_failure_Alert_msg, null, GroceryResources.OK);
			alertView.Show ();
		}

		/// <summary>
		/// The collected list, not allProductList, goes to the confirmation alert.
		/// </summary>
		public void DidFinishOfCollectOrderProductList(List<ProductEntity> productList)
		{
			ShowProgress (false, false);
			AddAllProductsToBasket(productList);
		}

		private void ReleaseDesignerOutlets ()
		{
		}
	}
}
