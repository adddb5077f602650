using System;
using System.Linq;
using Grocery.Common;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using MonoTouch.Dialog;
using System.Drawing;
using Galtatia.Common.Providers;
using CCube.Core.ActionVOs;
using Galtatia.iOS.UI;
using Grocery.Resources;

namespace Grocery.iOS
{
	/// <summary>
	/// This shows the category list once the provider returns products, and shows an empty state or
	/// error view otherwise.
	/// </summary>
	[Register("BuyListContainerViewController")]
	public class BuyListContainerViewController : GroceryViewController, IBuyListMenuDelegate
	{
		private const string SeasonalBuyListEmptyImagePath = "Images/Icons/icon_seasonal_buy_list_empty.png";

		#region Fields

		private BuyListMasteriPadViewController listViewController;

		protected UIView masterView;

		private EmptyStateView emptyStateView;

		protected IBuyListController buyListController = null;

		/// <summary>
		/// Determines whether the key event handlers added.
		/// This should only ever be true once and the event hanlder should then be removed when the view disappears
		/// </summary>
		private bool buyListEventHandlersAdded = false;

		/// <summary>
		/// Determines whether this instance is initialised.
		/// Set to true once the initial upate or cached provider response returns
		/// </summary>
		protected bool initialised = false;

		#endregion


		#region Constructors

		public BuyListContainerViewController() : base(null, null, new GroceryNavBar(), true, true)
		{
			// Both constructors resolve the same named controller.
			buyListController = GroceryIOC.Resolve<IBuyListController>("G00004704");
		}

		public BuyListContainerViewController(string nibName, NSBundle bundle, IGroceryNavBarView groceryNavBarView, bool showSearch, bool showBasket, bool showTitleLogo = false, bool showTitle = false, bool showShopButton = false) : base(nibName, bundle, groceryNavBarView, showSearch, showBasket, showTitleLogo, showTitle, showShopButton)
		{
			buyListController = GroceryIOC.Resolve<IBuyListController>("G00004704");
		}

		#endregion


		#region Overrides

		protected override void Dispose(bool disposing)
		{
			if (disposing == true)
			{
				// Handlers must be removed before buyListController is nulled, because
				// AddBuyListEventHandlers reads it.
				AddBuyListEventHandlers(false);
				buyListController = null;
				masterView.RemoveFromSuperview();
				masterView.Dispose();
				masterView = null;
			}
			base.Dispose(disposing);
		}

		public override void ViewWillAppear(bool animated)
		{
			base.ViewWillAppear(animated);
			View.BackgroundColor = UIColor.White;

			// Only update if not initialised
			// If this has been previously initialised we want to preserve the state present last time it was shown
			if (!initialised)
			{
				// If an update is already in progress, only the progress overlay is shown; its
				// completion arrives through the handlers.
				if (buyListController.State() == ProviderState.Updating)
				{
					ShowProgress(true);
				}
				else
				{
					buyListController.Update(false);
				}
			}
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			InitialiseUI();

			// Handlers are attached before Update so the first updated or error event is received.
			AddBuyListEventHandlers(true);

			buyListController.Update(false);
		}

		#endregion


		#region UI Initialisation

		protected void InitialiseUI()
		{
			// The master view is resized again on every layout pass in ViewWillLayoutSubviews.
			masterView = new UIView(View.Bounds);
			View.AddSubview(masterView);
		}

		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);
			GroceryIOC.Resolve<IAnalyticsController>().TrackPageName("Seasonal", false);
		}

		#endregion


		#region Event Handling

		private void AddBuyListEventHandlers(bool addHandlers)
		{
			if (buyListEventHandlersAdded != addHandlers)
			{
				if (addHandlers == true)
				{
					buyListController.BuyListDetailsUpdated += HandleBuyListDetailsUpdated;
					buyListController.ProviderUpdated += HandleProviderUpdated;
					buyListController.ProviderUpdating += HandleProviderUpdating;
					buyListController.ProviderUpdateError += HandleProviderUpdateError;
				}
				else
				{
					buyListController.BuyListDetailsUpdated -= HandleBuyListDetailsUpdated;
					buyListController.ProviderUpdated -= HandleProviderUpdated;
					buyListController.ProviderUpdating -= HandleProviderUpdating;
					buyListController.ProviderUpdateError -= HandleProviderUpdateError;
				}
				buyListEventHandlersAdded = addHandlers;
			}
		}

		/// <summary>
		/// Manages the visibility of the loading overlay notifying the user that the provider is updating.
		/// This is only show if the current instance is not initilaised
		/// </summary>
		private void HandleProviderUpdating()
		{
			if (initialised == false)
			{
				ShowProgress(true);
			}
		}

		/// <summary>
		/// Handles provider updates that finish with errors.
		/// Removes any overlay views
		/// </summary>
		/// <param name='response'>
		/// Response VO containing details of the error.
		/// </param>
		protected virtual void HandleProviderUpdateError(ActionResponse response)
		{
			// If this has been previously initialised we want to preserve the state present last time it was shown
			if (initialised == false)
			{
				ShowProgress(false);
				// Either status code is shown as the empty state without the retry error view; any
				// other error shows the retry view.
				if (response.ResponseVO.StatusCode == (int)ApplicationMessages.NoProducts || response.ResponseVO.StatusCode == 2415)
				{
					ShowErrorView(false, ErrorIconSize.Large);
					ShowEmptyState(true);
				}
				else
				{
					ShowErrorView(true, ErrorIconSize.Large);
					ShowEmptyState(false);
				}
			}
		}

		protected void ShowEmptyState(bool show)
		{
			// Any existing empty view is removed first, so repeated calls never stack views.
			if (emptyStateView != null)
			{
				emptyStateView.RemoveFromSuperview();
				emptyStateView = null;
			}
			if (show)
			{
				// The 170-high view is centred vertically, e.g. a view height of 480 gives Y = 240
				// - 85 = 155.
				RectangleF emptyStateFrame = new RectangleF(0, this.View.Frame.Height / 2 - 85, 320f, 170f);

				emptyStateView = UIViewExtensions.LoadViewFromNib("EmptyStateView", this.View) as EmptyStateView;
				emptyStateView.Initialise(UIImage.FromBundle(SeasonalBuyListEmptyImagePath), GroceryResources.No_Products_Found_Message, null, false, emptyStateFrame);
				this.View.AddSubview(emptyStateView);

				View.BackgroundColor = UIColorExtensions.SideMenuBackground();
			}
		}

		protected override void HandleErrorRetry(object sender, EventArgs e)
		{
			ShowErrorView(false, ErrorIconSize.Large);
			// The error view is hidden before the forced update, so the progress and result
			// handlers start from a clear screen.
			buyListController.Update(true);
		}

		/// <summary>
		/// Handles the provider updated event, removing any overlays if relevant, ensuring the instance has not been initialised and 
		/// there is buy list data to show
		/// </summary>
		/// <param name='response'>
		/// The Responce VO containing details of the result from the provider update
		/// </param>
		protected virtual void HandleProviderUpdated(ActionResponse response)
		{
			// If this has been previously initialised we want to preserve the state present last time it was shown
			if (initialised == false)
			{
				ShowProgress(false);
				// Initialisation only completes when there are products, so with zero products
				// later updates are still handled.
				if (buyListController.ProductCount() > 0)
				{
					initialised = true;
					ShowEmptyState(false);
					var theCategoryList = buyListController.Categories().ToList ();
					// "All" is always the first menu entry; BuyListMenuSelected maps it back to an
					// empty category name.
					theCategoryList.Insert(0, "All");
					listViewController = new BuyListMasteriPadViewController(theCategoryList, this);
					// Child containment order: add the child, add its view, then notify it with
					// DidMoveToParentViewController.
					AddChildViewController (listViewController);
					listViewController.View.Frame = masterView.Bounds;
					masterView.AddSubview(listViewController.View);
					listViewController.DidMoveToParentViewController(this);

					masterView.Hidden = false;
				}
			}
		}

		private void HandleBuyListDetailsUpdated()
		{
			CheckHeaderTitle();
		}

		private void CheckHeaderTitle()
		{
			SetTitle(HeaderTitle());
		}

		#endregion

		#region IBuyListMenuDelegate

		/// <summary>
		/// Null and "All" both become an empty category; the page is pushed only when
		/// UpdateCategory returns true.
		/// </summary>
		public virtual void BuyListMenuSelected(string menuName)
		{
			// Basic sanity checking
			if (menuName == null)
			{
				menuName = string.Empty;
			}

			if (menuName.Equals("All"))
			{
				menuName = string.Empty;
			}

			if (buyListController.UpdateCategory (menuName))
			{
				LoadViewControllerForCategory(menuName);
			}
		}

		#endregion

		#region Public methods

		protected virtual void LoadViewControllerForCategory(string categoryName)
		{
			// Unveil the specific buy list page showing the products of the selected category
			// BuyListViewController (iPhone page) handles loading/error views and triggeres fetching of data

			var buyListViewController = new BuyListViewController (categoryName);
			NavigationController.PushViewController(buyListViewController, true);
		}

		public override void ViewWillLayoutSubviews()
		{
			base.ViewWillLayoutSubviews();
			masterView.Frame = View.Bounds;
		}
		#endregion
	}
}
