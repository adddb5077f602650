/*
 * Shows a shopping list's products in a paged table beneath a fixed header that holds the list's
 * title. ViewDidLoad builds the header, sizes the table for amend-order mode and screen height,
 * then asks the provider to update. The provider callbacks switch between the empty/error state
 * and the content. On failure, the code shows an OK alert or an OK/Retry alert. Their handlers
 * either retry the provider or settle the state based on the current product count.
 */
using System;
using System.Drawing;
using System.Linq;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Grocery.Common;
using CCube.Grocery.Entity.Tactical;
using Grocery.Resources;
using Galtatia.Common;
using Galtatia.Common.Providers;
using Galtatia.iOS.UI;
using CCube.Core.ActionVOs;
using Galtatia.iOS.Utils;

namespace Grocery.iOS 
{
    public class ShoppingListViewController : BasePagedProductViewController
    {
        public ShoppingListViewController(ShoppingListProductsProvider shoppingListProductsProvider, string title) 
			: base(shoppingListProductsProvider, null, null, new GroceryNavBar(),true,true)
        {
            // Stored for ViewDidLoad, which puts it in the header label, because the view is not
            // built yet at construction.
            this.title = title;
        }

		UIView headerView;
		string title;
		
        public override void ViewDidLoad ()
        {		
            base.ViewDidLoad ();
            // The header is 46 points high, which is why the table below starts at y = 46.
            headerView = new UIView(new RectangleF(0,0,320,46));
			headerView.BackgroundColor = UIColor.Clear;
			headerView.ClipsToBounds = false;
					
			UIImageView scrollableHeaderView = new UIImageView(new RectangleF( 0, 0, 320, 46));
			scrollableHeaderView.Image = UIImage.FromFile("Images/BookASlot/background_non_selectable_grey.png");
			UILabel menuLabel = new UILabel(new RectangleF(10, -1, 244, 45));
			menuLabel.Font = UIFontExtensions.GaltatiaBoldFont(19);
			menuLabel.TextColor = UIColorExtensions.GaltatiaTitleTextColour();
			
			menuLabel.Text = title;
            headerView.AddSubview(scrollableHeaderView);
			headerView.AddSubview(menuLabel);
			this.View.AddSubview (headerView);
			
			if (GroceryIOC.Resolve<IGroceryController>().IsInAmendOrderMode())
			{
			    // In amend-order mode the table is 73 points shorter on both screen sizes: 384
			    // against 457 on the taller phone, and 297 against 370 otherwise.
			    productTableView.Frame = new RectangleF( 0, 46, 320, iOSUtils.UserInterfaceIsPhone5 ? 384 : 297);
			}
			else
			{
				this.productTableView.Frame = new RectangleF( 0, 46, 320, iOSUtils.UserInterfaceIsPhone5 ? 457 : 370);
			}
			
            // Runs after the table frame is set, so the update callbacks act on a table that is
            // already laid out.
            productProvider.Update(true); 
        }
		
		public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            // The page is tracked on every appearance, not just the first load.
            GroceryIOC.Resolve<IAnalyticsController>().TrackPageName("Shopping Lists", false);
        }

        protected override void HandleProviderUpdated(ActionResponse response)
        {
            base.HandleProviderUpdated(response);
            // An update that succeeds but returns a null or empty list is still shown as the
            // empty/error state.
            if (productProvider.ProductList() == null || productProvider.ProductList().Count() == 0)
            {
                this.ShowErrorState();
            }
            else
            {
                this.RemoveErrorState();
            }
        }

        protected override void HandleProviderUpdateError(ActionResponse response)
        {
            // The progress display is cleared first, before any alert or error state is shown.
            this.ShowProgress(false, false);
            bool shouldHandle = false;
            // When the list is empty and the status is NoProducts, only the error state shows,
            // with no alert. For an empty list with any other status, the error state is removed
            // and an alert is shown. When products already exist, the base handling runs and an
            // alert is also shown.
            if (productProvider.ProductCount() == 0)
            {
                //NO products to show display error
                if (response.ResponseVO.StatusCode != (int)ApplicationMessages.NoProducts)//show generic error
                {
                    shouldHandle = true;
                    this.RemoveErrorState();
                }
                else
                {
                    this.ShowErrorState();
                }   
            }
            else
            {
                //show alert
                base.HandleProviderUpdateError(response);
                shouldHandle = true;
            }

            if (shouldHandle)
            {
                // Whether a retry is offered depends only on the status code, as judged by
                // AppDelegate.
                if (AppDelegate.Instance().ReTryNeededForResponseStatusCode(response.ResponseVO.StatusCode))
                {
                    //retry
                    AppDelegate.Instance().ShowOkRetryAlert(response, ApiErrorContext.ListFavourites, ApplicationContext.Lastorder, HandleLastOrderRetryAlert);
                }
                else
                {
                    AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.ListFavourites, ApplicationContext.Lastorder, HandleLastOrderNormalAlert);
                }
            }
        }

        private void HandleLastOrderNormalAlert(object sender, UIButtonEventArgs e)
        {
            // After the alert is dismissed, the screen is settled by the current product count
            // rather than by the failed response.
            if (productProvider.ProductCount() == 0)
            {
                ShowErrorState();
            }
            else
            {
               RemoveErrorState();
            }
        }

        private void HandleLastOrderRetryAlert(object sender, UIButtonEventArgs e)
        {
            // Index 1 is the retry button and restarts the provider. Any other button falls back
            // to settling the state by the product count.
            if (e.ButtonIndex == 1)
            {
                //retry 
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
    }
}
