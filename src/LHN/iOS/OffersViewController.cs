/*
 * Shows the products of one offer in a table under a 46-point header that carries the offer text.
 * The constructor stores the title, the search and basket-flow flags and a trimmed, capitalised
 * validity string. ViewDidLoad lays out the table and header, then starts loading products. A
 * successful update may replace the header text with the first product's promotion text. A failed
 * update shows either the empty state or an OK or retry alert, and the alert handlers re-request
 * or settle the empty state from the product count.
 */
using System;
using System.Linq;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Grocery.Common;
using Galtatia.iOS.UI;
using CCube.Grocery.Entity.Tactical;
using System.Drawing;
using Grocery.Resources;
using Galtatia.iOS.Utils;
using CCube.Core.ActionVOs;

namespace Grocery.iOS
{
	[Register("OffersViewController")]
	public class OffersViewController :  BaseProductViewController
	{
		#region Instance variables

		/// <summary>
		/// Header text. After an update it can be replaced when a validity string is set.
		/// </summary>
		private string offersTitle = null;
		private UIImageView offerImageView;
		private UIView headerView;
		private UILabel offerDescriptionLabel;
		/// <summary>
		/// Trimmed and capitalised in the constructor. An empty value turns the section banner off.
		/// </summary>
		private String offerValidity = null;
		/// <summary>
		/// Holds showSearchOption. It also drives ShowTitle as its inverse, so the title and search
		/// are never both requested.
		/// </summary>
		private bool barcodeSearch = true;
		private bool isFromBasket = false;
		/// <summary>
		/// Returned as the section header height, so the validity banner is 31 points tall.
		/// </summary>
		private float offerValidityBannerHeight = 31.0f; 

		#endregion

		#region Constructor

		/// <summary>
		/// The same provider feeds the whole list. A null offerValidity throws on Trim, since only
		/// the default "" is guarded.
		/// </summary>
		public OffersViewController (IProductProvider offersProvider, string offersTitle, bool showSearchOption = true, bool showTitle = false, String offerValidity="", bool isFromBasket = false) : base (offersProvider, null, null, new GroceryNavBar(), showSearchOption, true)
		{
			this.offersTitle = offersTitle;
			this.barcodeSearch = showSearchOption;
			this.offerValidity = offerValidity.Trim ();
			if (!string.IsNullOrEmpty (this.offerValidity)) {
				this.offerValidity = char.ToUpper (this.offerValidity [0]) + this.offerValidity.Substring (1);
			} else {
				this.offerValidity = string.Empty;
			}
			this.isFromBasket = isFromBasket;
		}

		#endregion

		#region Lifecycle
		[Outlet]
		private UITableView offerListView { get; set; }

		[Outlet]
		private UILabel offerTitle { get; set; }

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			// The table starts at y=46, just below the header. Amend-order mode takes 73 points
			// off the height (387 vs 460, 299 vs 372), and the Phone5 sizes are 88 points taller
			// than the others.
			if (groceryController.IsInAmendOrderMode ())
			{
                productTableView.Frame = new RectangleF(0, 46, 320, iOSUtils.UserInterfaceIsPhone5 ?  387: 299);
            }
			else
			{
                productTableView.Frame = new RectangleF(0, 46, 320, iOSUtils.UserInterfaceIsPhone5 ? 460 : 372);
            }

			// Height 46 matches the table's y offset. ViewToAutoHide returns this view.
			this.headerView = new UIView(new RectangleF (0, 0, 320, 46));
			headerView.BackgroundColor = UIColor.Clear;

			headerView.ClipsToBounds = false;
			this.View.AddSubview(headerView);

			this.offerImageView = new UIImageView ();
			offerImageView.Image = UIImage.FromBundle (@"Images/ShopNavigation/subnav_offers_background.png");
            offerImageView.Frame = new RectangleF(0, 0, 320, 45);
			headerView.AddSubview(offerImageView);

			offerDescriptionLabel = new UILabel ();
			// Two lines inside a 40-point frame let a long offer title wrap instead of running off
			// the 320-point width.
			offerDescriptionLabel.Lines = 2;
			offerDescriptionLabel.Frame = new RectangleF (5, 2, 315, 40);
			offerDescriptionLabel.BackgroundColor = UIColor.Clear;
			offerDescriptionLabel.TextColor = UIColor.White;
			offerDescriptionLabel.Font = UIFontExtensions.HelveticaNeueMediumFont (16.0f);
			offerDescriptionLabel.SetAccessibilityId ("offer_description_label");
			headerView.AddSubview (offerDescriptionLabel);

			offerDescriptionLabel.Text = offersTitle;

			// Starts loading the offer's products for the table.
			productProvider.Update (true);
		}

		public override void ViewDidAppear (bool animated)
		{
			base.ViewDidAppear (animated);

			GroceryIOC.Resolve<IAnalyticsController>().TrackPageName("Offers", false);
		}

		#endregion

		#region Class overrides

		public override bool SearchRequired()
		{
			return barcodeSearch;
		}

		public override bool ShowTitle()
		{
			return !barcodeSearch;
		}

		public override string TitleText ()
		{
			// The basket header text is used only when the screen was opened from the basket and
			// the basket is shown right now. A null resource becomes an empty string.
			var avocadoText = GroceryResources.AVOCADO_SCAN_RESULT_TITLE;
			var avocadoBasketText = GroceryResources.Avocado_Offer_PLP_Header_In_Basket_Flow;
			if (isFromBasket && AppDelegate.Instance().IsBasketShown()) {
				return (avocadoBasketText == null) ? string.Empty : avocadoBasketText; }
			return avocadoText;
		}

		public override bool InBasketFlow()
		{
			return this.isFromBasket;
		}

		protected override UIView ViewToAutoHide () {
			return headerView;
		}
		public override bool ShouldShowBanner()
		{
			return !string.IsNullOrEmpty (offerValidity);
		}

		public override string BannerTitle()
		{
            // The constructor has already capitalised the string. A one-character value is
            // returned unchanged.
            if (!string.IsNullOrEmpty(offerValidity) && offerValidity.Length > 1)
            {
                return char.ToUpper(offerValidity[0]) + offerValidity.Substring(1);
            }
            else
                return offerValidity;
		}
		/// <summary>
		/// Dragging the LHN is turned off in the basket flow. Otherwise the base class decides.
		/// </summary>
		public override bool ShouldAllowLHNDrag()
		{
			if (InBasketFlow())
			{
				return false;
			}
			return base.ShouldAllowLHNDrag();
		}

		protected override float HeightOfScetionHeader()
		{
			return offerValidityBannerHeight;
		}

		/// <summary>
		/// Three outcomes. With no products and a NoProducts status, only the empty state is shown.
		/// With no products and any other status, the empty state is cleared and an alert follows.
		/// When products are already loaded, for example while paging, the base class handles the
		/// error and an alert follows.
		/// </summary>
		protected override void HandleProviderUpdateError(ActionResponse response)
		{
			ShowProgress(false, false);

			//Check if there for results first, we may be paging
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
			if (shouldShowAlert)
			{
				// Statuses that AppDelegate marks as retryable get a retry alert, and all others
				// get a plain OK alert.
				if (AppDelegate.Instance().ReTryNeededForResponseStatusCode(response.ResponseVO.StatusCode))
				{
					AppDelegate.Instance().ShowOkRetryAlert(response, ApiErrorContext.ListProductsByOfferID, ApplicationContext.Offers, HandleAlertForRetryOffer);
				} else
				{
					AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.ListProductsByOfferID,ApplicationContext.Offers,HandleAlertForNormalOffer);
				}
			}
		}

        		
		#region Internal

		protected override void HandleProviderUpdated(ActionResponse response)
		{
			base.HandleProviderUpdated(response);

			if (!string.IsNullOrEmpty(offerValidity))
			{
				// Runs only when a validity string is set. Example: with 3 products and a first
				// promotion of "2 for 3", the header shows "2 for 3". If that promotion is empty,
				// the old title is kept. With 0 products the header is cleared.
				string offerPromotionText = (productProvider.ProductCount() > 0) ? productProvider.ProductList().ElementAt(0).OfferPromotion : null;
				offersTitle = (productProvider.ProductCount() > 0) ? ((string.IsNullOrEmpty(offerPromotionText)) ? offersTitle : offerPromotionText) : string.Empty; 
				this.offerDescriptionLabel.Text = offersTitle;
			}
		} 

		#endregion

		#region Alert handlers

		/// <summary>
		/// Button index 1 is Try Again and re-issues the same Update(true) as ViewDidLoad. Any
		/// other button sets the empty state from the current product count.
		/// </summary>
		private void HandleAlertForRetryOffer (object sender, UIButtonEventArgs e)
		{
			int buttonIndex = e.ButtonIndex;
			if (e.ButtonIndex == 1) {
			//Pressed Try Again
			  productProvider.Update(true);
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
		/// The empty state is shown only when nothing has loaded.
		/// </summary>
		private void HandleAlertForNormalOffer(object sender, UIButtonEventArgs e)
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
	
		#endregion

		/// <summary>
		/// Disposes the designer outlet views and clears their references.
		/// </summary>
		private void ReleaseDesignerOutlets ()
		{
			if (offerListView != null) {
				offerListView.Dispose ();
				offerListView = null;
			}
			if (offerTitle != null) {
				offerTitle.Dispose ();
				offerTitle = null;
			}
		}
	}


	#endregion
}
