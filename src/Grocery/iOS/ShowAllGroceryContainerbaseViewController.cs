/*
 * Embeds a ShopViewConroller as a child inside a container view and feeds it the category ranges
 * held by the categories provider. ViewDidLoad creates the container, embeds the child, then calls
 * CheckProductCategories, so the child exists before any ranges reach it. CheckProductCategories
 * either hands over the cached list at once or waits for a provider update. While waiting, it
 * subscribes to the provider's events, guarded by rangeHandlersAdded. The first successful update
 * fills the child and unsubscribes. On iPhone, errors raise retry, sign-in or OK alerts, and an
 * aisle chosen in the child arrives through RangeSelected, which pushes a shelf controller.
 */
using System;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Galtatia.iOS.Utils;
using CCube.Core.ActionVOs;
using Grocery;
using CCube.Grocery.RestResults.Tactical;
using System.Collections.Generic;
using Grocery.Common;
using Galtatia.Common.Providers;
using CCube.Grocery.RestResults;
using System.Drawing;
using Galtatia.iOS.UI;
using MonoTouch.ObjCRuntime;
using System.Linq;

namespace Grocery.iOS
{
	public class ShowAllGroceryContainerbaseViewController : GroceryViewController,IShopNavigation
	{
		/// <summary>
		/// Embedded list controller, or null when none is attached; ShowShopAllGrocery replaces it
		/// and DestroyShopAllGroceries releases it.
		/// </summary>
		ShopViewConroller listViewController=null;

		protected UIView masterView;

		/// <summary>
		/// Records whether the three provider handlers are attached, so repeated add or remove
		/// calls never subscribe twice or unsubscribe handlers that were never added.
		/// </summary>
		private bool rangeHandlersAdded = false;

		/// <summary>
		/// Uses a GroceryNavBar with search and basket shown and title logo, title and shop button
		/// hidden.
		/// </summary>
		public ShowAllGroceryContainerbaseViewController() : 
			base (null, null, new GroceryNavBar (), true, true, false, false, false)
		{
		}

		public ShowAllGroceryContainerbaseViewController(IGroceryNavBarView groceryNavBarView,
			bool showSearch, bool showBasket, bool showTitleLogo, bool showTitle, bool showShopButton) : 
			base (null, null, groceryNavBarView, showSearch, showBasket, showTitleLogo, showTitle, showShopButton)
		{
		}

		/// <summary>
		/// Views the did load.
		/// </summary>
		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			// The container must exist before ShowShopAllGrocery sizes the child to its frame.
			InitialiseUI ();

			ShowShopAllGrocery ();
			// Runs after the child is embedded, because the cached-list path calls SetupRanges on
			// it straight away.
			CheckProductCategories ();
		}

		public void ShowShopAllGrocery()
		{
			// Removing any previous child first keeps repeated calls from stacking child
			// controllers in the container.
			DestroyShopAllGroceries ();

			listViewController = new ShopViewConroller();
			listViewController.SetNavigationDelegate (this);
			listViewController.View.Frame = masterView.Frame;

			// Follows the UIKit containment order: add the child controller, add its view, then
			// notify DidMoveToParentViewController.
			this.AddChildViewController(listViewController);
			masterView.AddSubview(listViewController.View);
			listViewController.DidMoveToParentViewController(this);
			masterView.Hidden = false;
			ShowNavTitle = false;
		}

		public void DestroyShopAllGroceries()
		{
			if (listViewController != null) 
			{
				// Reverses the containment steps before disposing, then clears the field so later
				// calls see no child.
				listViewController.WillMoveToParentViewController(null);
				listViewController.View.RemoveFromSuperview();
				listViewController.RemoveFromParentViewController();
				listViewController.Dispose ();
				listViewController = null;
			}
		}

		/// <summary>
		/// Initialises the user interface.
		/// </summary>
		private void InitialiseUI ()
		{
			//container view
			masterView = new UIView (this.View.Bounds);
			this.View.AddSubview (masterView);
		}


		public override void ViewDidAppear (bool animated)
		{
			base.ViewDidAppear (animated);
		}

		public override void ViewWillAppear (bool animated)
		{
			base.ViewWillAppear (animated);
		}

		protected override void Dispose (bool disposing)
		{
			if(disposing)
			{
				// Detaching the provider handlers first stops a pending update from calling back
				// into this disposed controller.
				AddRangeEventHandlers(false);
				DestroyShopAllGroceries();

				if(masterView!=null)
				{
					masterView.RemoveFromSuperview();
					masterView.Dispose ();
					masterView = null;
				}
			}
			base.Dispose (disposing);
		}

		/// <summary>
		/// Adds the range event handlers.
		/// </summary>
		/// <param name="addHandlers">If set to <c>true</c> add handlers.</param>
		private void AddRangeEventHandlers(bool addHandlers)
		{
			// Acts only when the requested state differs, e.g. two calls with true subscribe once
			// and the second is a no-op.
			if(rangeHandlersAdded!=addHandlers)
			{
				if(addHandlers)
				{
					groceryController.CatergoriesProvider().ProviderUpdated += HandleProviderUpdated;
					groceryController.CatergoriesProvider().ProviderUpdating += HandleProviderUpdating;
					groceryController.CatergoriesProvider().ProviderUpdateError += HandleProviderUpdateError;
				}
				else
				{
					groceryController.CatergoriesProvider().ProviderUpdated -= HandleProviderUpdated;
					groceryController.CatergoriesProvider().ProviderUpdating -= HandleProviderUpdating;
					groceryController.CatergoriesProvider().ProviderUpdateError -= HandleProviderUpdateError;;
				}
				rangeHandlersAdded=addHandlers;
			}
		}

		private void HandleProviderUpdated (ActionResponse response)
		{
			ShowProgress (false);
			// The subscription is one-shot: handlers come off after the first successful update,
			// so later provider updates do not reset the child's list.
			AddRangeEventHandlers(false);

			// Copies the provider's entities into a new list before handing them to the child.
			List<RangeBase> ranges = new List<RangeBase>(groceryController.CatergoriesProvider().EntityList ());
			listViewController.SetupRanges (ranges);
		}

		private void HandleProviderUpdating ()
		{
			ShowProgress (true);
		}

		protected virtual void HandleProviderUpdateError (ActionResponse response)
		{
			ShowProgress (false);
			// On iPad only the progress indicator is hidden and no alert is shown here.
			if(!iOSUtils.IsiPad)
			{
				// Statuses that need a retry get an OK/Retry alert, whose callback re-runs
				// CheckProductCategories.
				if(AppDelegate.Instance().ReTryNeededForResponseStatusCode(response.ResponseVO.StatusCode))
				{
					AppDelegate.Instance().ShowOkRetryAlert(response, ApiErrorContext.ListProductCategories, 
						ApplicationContext.ShopAllGroceries, HandleShopCategoriesRetryAlert);
				}
				else
				{
					ApiErrorContext context = ApiErrorContext.ListProductCategories;
					// Anonymous-user rejection while signed out gets an alert with an extra Sign
					// In button instead of the plain OK alert.
					if((response.ResponseVO.StatusCode==(int)ApplicationMessages.AnonymousUserNotAllowedOperation) && (!groceryController.SignedIn()))
					{
						context = ApiErrorContext.ListProductCategories_Anonymous;
						AppDelegate.Instance().ShowErrorAlert(response,context, ApplicationContext.ShopAllGroceries,
							Grocery.Resources.GroceryResources.OK,
							new string[]{Grocery.Resources.GroceryResources.Sign_In},
							HandleSignInAlert);
					}
					else
					{
						AppDelegate.Instance().ShowOkAlert(response,context, 
							ApplicationContext.ShopAllGroceries,HandleShopCategoriesAlert);
					}
				}
			}
		}

		private void HandleSignInAlert(object sender, UIButtonEventArgs e)
		{
			// Index 1 is the first extra button, Sign In; OK is index 0.
			if(e.ButtonIndex==1)
			{
				GroceryIOC.Resolve<IUserManager>().ShowLogin();
			}
		}
		#region ViewHandling

		public override void ViewWillLayoutSubviews ()
		{
			base.ViewWillLayoutSubviews ();
			// Width stays fixed at 320 points while the height follows this view.
			masterView.Frame = new RectangleF (this.View.Bounds.X, this.View.Bounds.Y, 320, this.View.Bounds.Height);
		}

		/// <summary>
		/// Check products list
		/// </summary>
		protected void CheckProductCategories()
		{
			// There are three outcomes: already updating, so just wait; error, missing or empty
			// list, so start an update and wait; otherwise use the cached list directly.
			bool refreshProviders = false;
			if (groceryController.CatergoriesProvider().State()==ProviderState.Updating)
			{
				refreshProviders = true;
			}
			else if(groceryController.CatergoriesProvider().State()==ProviderState.Error || 
				(!groceryController.CatergoriesProvider().IsEntityListAvailable()) ||
				(groceryController.CatergoriesProvider().EntityList().Count() == 0))
			{
				refreshProviders = true;
				groceryController.CatergoriesProvider().Update(false);
			}

			if(refreshProviders)
			{
				// Progress stays up until HandleProviderUpdated or HandleProviderUpdateError hides
				// it.
				ShowProgress(true);
				AddRangeEventHandlers(true);
			}
			else
			{
				List<RangeBase> ranges = new List<RangeBase>(groceryController.CatergoriesProvider().EntityList ());
				listViewController.SetupRanges (ranges);
			}
		}

		private void HandleShopCategoriesAlert(object sender, UIButtonEventArgs e)
		{
		}

		/// <summary>
		/// Handles the shop categories retry alert.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		private void HandleShopCategoriesRetryAlert(object sender, UIButtonEventArgs e)
		{
			// Index 1 is the Retry button; retrying repeats the full state check rather than
			// forcing an update.
			if(e.ButtonIndex==1)
			{
				//retry
				CheckProductCategories ();
			}
		}
			
		public virtual void RangeSelected(string categoryId, string categoryName)
		{
            // Called from the child at aisle level, with that aisle's id and name.
            UIViewController viewController = GroceryIOC.Resolve<IGroceryViewControllerFactory>().ShelfViewController (categoryId, categoryName);

			this.NavigationController.PushViewController (viewController,true);
		}

		/// <summary>
		/// Dismisses up and Reset
		/// </summary>
		public void DismissAndReset()
		{
		}

		#endregion
	}
}
