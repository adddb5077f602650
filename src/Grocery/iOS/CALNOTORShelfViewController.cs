/*
 * Shows one category's products through BaseSortFilterPagedViewController, passing the shelf
 * provider as both of its first two arguments. ViewDidLoad titles the sort and filter view with
 * the category name and asks the provider to update. After a successful update, the error state is
 * shown when no products came back. After a failed update, the product count, status code and
 * sign-in state decide between that error state and one of three alerts. The alert handlers then
 * retry, open login, or recompute the error state.
 */
using System;

using MonoTouch.Foundation;
using MonoTouch.UIKit;

using CCube.Core;
using CCube.Core.ActionVOs;

using CCube.Grocery.Entity;
using CCube.Identity.Entity;

using Grocery.Common;
using Grocery.Resources;

using CCube.Grocery.Entity.Tactical;


using Galtatia.iOS.UI;
using System.Linq;

namespace Grocery.iOS
{
	[Register ("CALNOTORShelfViewController")]
	public partial class CALNOTORShelfViewController : BaseSortFilterPagedViewController
	{
		#region Constructors

		string categoryName;
 
		public CALNOTORShelfViewController (CALNOTORShelfProvider shelfProvider, string categoryName) : base (shelfProvider, shelfProvider, null, null, new GroceryNavBar (), true, true)
		{
			this.categoryName = categoryName;
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			this.sortFilterView.Title = categoryName;
			this.productProvider.Update(false);
		}

		protected override string AnalyticPageName ()
		{
			return "Shop";
		}

		public override void ViewDidAppear (bool animated)
		{
			base.ViewDidAppear (animated);

			AnalyticsManager.Instance().TrackPageName("Shelf", false);
		}

		protected override void HandleProviderUpdated (ActionResponse response)
		{
			base.HandleProviderUpdated (response);

			// The null test comes first so Count() is never called on a null list; null and empty
			// lists are treated alike.
			if (this.productProvider.ProductList () == null || this.productProvider.ProductList ().Count () == 0)
			{
				this.ShowErrorState ();
			}
			else 
			{
				this.RemoveErrorState ();
			}
		}

		protected override void HandleProviderUpdateError (ActionResponse response)
		{	
			this.ShowProgress(false , false );
			this.sortFilterView.ProviderResultError();

			bool showAlert = false;
			// With no products, a NoProducts status means an empty shelf and shows only the error
			// state, while any other status clears it and raises an alert. With products already
			// listed, the base handler runs and an alert is shown.
			if( this.productProvider.ProductCount() == 0)
			{
				if (response.ResponseVO.StatusCode == (Int64)ApplicationMessages.NoProducts)
				{
					this.ShowErrorState();
				}
				else 
				{
					this.RemoveErrorState();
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
				// A retryable status gets the retry alert, an anonymous-user refusal for a
				// signed-out user gets the sign-in alert, and anything else gets a plain OK alert.
				// The sort and filter flag only changes the context passed along.
				if (AppDelegate.Instance().ReTryNeededForResponseStatusCode(response.ResponseVO.StatusCode))
				{
					AppDelegate.Instance().ShowOkRetryAlert(response, ApiErrorContext.ListProductByCategory, !this.sortFilterView.SortFilterApplied() ? ApplicationContext.ListproductByCategory_Shelf : ApplicationContext.ListproductByCategory_Shelf_SortFilter, HandleShopCategoryRetryAlert);
				}
				else if (response.ResponseVO.StatusCode == (Int64)ApplicationMessages.AnonymousUserNotAllowedOperation && !groceryController.SignedIn())
				{
					ApiErrorContext context = ApiErrorContext.ListProductsByCategory_Anonymous;
					// Any open modal controller is closed first, without animation, before the
					// sign-in alert is shown.
					if (AppDelegate.Instance().ModalNavController !=null)
					{
						AppDelegate.Instance().CloseModalViewController (false);
					}
					AppDelegate.Instance().ShowErrorAlert (response, context, !this.sortFilterView.SortFilterApplied() ? ApplicationContext.ListproductByCategory_Shelf : ApplicationContext.ListproductByCategory_Shelf_SortFilter, GroceryResources.OK, new string[] { GroceryResources.Sign_In }, HandleSignInAlert);
				}
				else
				{
					AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.ListProductByCategory, !this.sortFilterView.SortFilterApplied() ? ApplicationContext.ListproductByCategory_Shelf : ApplicationContext.ListproductByCategory_Shelf_SortFilter, HandleShopCategoryNormalAlert);
				}
			}
 
			// Runs on every error path, whether or not an alert was shown.
			this.sortFilterView.ResetSortFilterState (); 
		 }

		private void HandleShopCategoryNormalAlert (object sender, UIButtonEventArgs e)
		{
			if (this.productProvider.ProductCount() == 0)
			{
				this.ShowErrorState();
			} 
			else 
			{
				this.RemoveErrorState();
			}
		}

		private void HandleSignInAlert(object sender, UIButtonEventArgs e)
		{
			// Only button index 1 opens the login screen; any other index does nothing.
			if (e.ButtonIndex == 1)
			{
				GroceryIOC.Resolve<Galtatia.iOS.UI.IUserManager>().ShowLogin();
			}
		}
 	 
		private void HandleShopCategoryRetryAlert (object sender, UIButtonEventArgs e)
		{
			// Index 1 retries the provider request. Any other button leaves the list as it is and
			// refreshes the error state from the product count.
			if (e.ButtonIndex == 1)
			{
				this.productProvider.Retry();
			}
			else
			{
				if (this.productProvider.ProductCount() == 0)
				{
					this.ShowErrorState();
				} 
				else 
				{
					this.RemoveErrorState();
				}
		 	}
		}
		#endregion
	}
}
