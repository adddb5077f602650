/*
 * Shows the products of a last-order provider in a paged product list, starting the fetch when the
 * view loads. After an update the error state is shown or removed by whether any products came
 * back. On failure it either shows the error state quietly (empty list with NoProducts status) or
 * raises an alert, with a retry button when AppDelegate says the status needs one. A second table
 * outlet from the nib stays hidden.
 */
using System;
using System.Drawing;
using System.Linq;
using CCube.Grocery.Entity.Tactical;
using CCube.Core.ActionVOs;
using Grocery.Common;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Galtatia.Common.Providers;
using Galtatia.iOS.Utils;
using Galtatia.iOS.UI;

namespace Grocery.iOS
{
	[Register ("LastOrderViewController")]
	public class LastOrderViewController : BasePagedProductViewController
	{
		public LastOrderViewController (ListLastOrderProvider lastOrderProvider)
            : base(lastOrderProvider, null, null, new GroceryNavBar(), true, true)
		{
		}

		public override void DidReceiveMemoryWarning ()
		{
			base.DidReceiveMemoryWarning ();
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			if (GroceryIOC.Resolve<IGroceryController>().IsInAmendOrderMode()) {
				// Heights are fixed per screen size; amend-order mode takes 73 points less on both
				// (430 instead of 503, 343 instead of 416).
				productTableView.Frame = new RectangleF (0, 0, 320, iOSUtils.UserInterfaceIsPhone5 ? 430 : 343);
			} else {
				productTableView.Frame = new RectangleF (0, 0, 320, iOSUtils.UserInterfaceIsPhone5 ? 503 : 416);
			}
			// Only productTableView is shown; the designer table stays hidden.
			lastOrderTableView.Hidden = true;
			productProvider.Update (false);
		}

		public override void ViewDidAppear (bool animated)
		{
			base.ViewDidAppear (animated);
			GroceryIOC.Resolve<IAnalyticsController> ().TrackPageName ("Last Order", false);
		}

		protected override void HandleProviderUpdated (ActionResponse response)
		{
			base.HandleProviderUpdated (response);
			if (productProvider.ProductList() == null || productProvider.ProductList().Count() == 0) {
				ShowErrorState ();
			} else {
				RemoveErrorState ();		
			}
		}

		/// <summary>
		/// With no products and a NoProducts status code only the error state is shown; any other
		/// failure raises an alert, and when products are already listed the base handler runs
		/// first.
		/// </summary>
		protected override void HandleProviderUpdateError (ActionResponse response)
		{
			ShowProgress (false, false);
			bool isDetailedErrorAlertRequired = false;
			if (productProvider.ProductCount () == 0) {
				if(response.ResponseVO.StatusCode == (int)ApplicationMessages.NoProducts) {
					ShowErrorState ();
				} else {
					RemoveErrorState ();
					isDetailedErrorAlertRequired = true;
				}
			} else {
				base.HandleProviderUpdateError (response);
				isDetailedErrorAlertRequired = true;
			}

			if (isDetailedErrorAlertRequired) {
				if (AppDelegate.Instance ().ReTryNeededForResponseStatusCode (response.ResponseVO.StatusCode)) {
					AppDelegate.Instance ().ShowOkRetryAlert (response, ApiErrorContext.ListFavourites, ApplicationContext.Lastorder, HandleLastOrderRetryAlert);
				} else {
					AppDelegate.Instance ().ShowOkAlert (response, ApiErrorContext.ListFavourites, ApplicationContext.Lastorder, HandleLastOrderNormalAlert);
				}
			}
		}

		void HandleLastOrderNormalAlert (object sender, UIButtonEventArgs e)
		{
			if (productProvider.ProductCount () == 0) {
				ShowErrorState ();
			} else {
				RemoveErrorState ();
			}
		}

		/// <summary>
		/// Button index 1 retries the provider; any other button only sets the error state from the
		/// product count.
		/// </summary>
		void HandleLastOrderRetryAlert (object sender, UIButtonEventArgs e)
		{
			if (e.ButtonIndex == 1) {
				productProvider.Retry ();
			} else {
				if (productProvider.ProductCount () == 0) {
					ShowErrorState ();
				} else {
					RemoveErrorState ();
				}
			}
		}

		[Outlet]
		UITableView lastOrderTableView { get; set; }

		/// <summary>
		/// Disposes the designer table outlet if present and clears the reference.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (lastOrderTableView != null) {
				lastOrderTableView.Dispose ();
				lastOrderTableView = null;
			}
		}
	}
}
