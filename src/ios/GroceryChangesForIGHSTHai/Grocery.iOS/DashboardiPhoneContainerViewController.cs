/*
 * Builds and manages the iPhone home dashboard: a vertical scroll view of child view controllers
 * (signed-in user details, a context card, favourites with a special-offers list or a
 * special-offers carousel, a store finder and an optional seasonal buy list) under a tappable
 * search header. UpdateSignedInState creates or destroys these children for the signed-in or
 * signed-out state and stacks them top to bottom, running a y offset and setting the scroll
 * content height to the last bottom edge. UpdateContainerSubViewFrames re-stacks whatever children
 * exist without creating any. An application-option update handler adds or removes the seasonal
 * list at run time. After the splash screen, a stored date in user defaults decides whether to
 * show a modal asking iPad users to switch apps. The remaining methods answer dashboard actions
 * and delegate callbacks by pushing or presenting other screens.
 */
using System;
using System.Drawing;

using MonoTouch.Foundation;
using MonoTouch.UIKit;

using Grocery.Common;
using Grocery.Resources;

using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;

using CCube.IOS.Core;

using CCube.Grocery.Entity.Tactical;
using MonoTouch.Dialog;


namespace Grocery.iOS
{
	[Register ("DashboardiPhoneContainerViewController")]
	public partial class DashboardiPhoneContainerViewController : DashBoardBaseContainerViewController, IMoveiPadUsersDelegate, IDashboardiPhoneDelegate, IDashboardDelegate
	{
		/// <summary>
		/// Set by ShouldShowAlert when the stored next-show date has passed; read once in
		/// SplashScreenLoaded.
		/// </summary>
		private bool alertShownAWeekBefore = false;
		/// <summary>
		/// True while the signed-in favourites view and special-offers list are shown, false while
		/// the carousel is shown instead; switching states uses it to decide which pair to tear
		/// down.
		/// </summary>
		private bool isShowingFavourite = false;
		private UIViewController signInViewController;
		private SetLanguageViewController setLanguageViewController;
		private DashboardiPhoneUserDetailViewController userDetailViewController;
		private DashboardiPhoneFavouriteViewController favouriteViewController;
		private DashboardStoreFinderViewController storeFinderViewController;
		private UIViewController specialOffersListViewController;
		private DashboardiPhoneFavouriteViewController specialOfferCarouselViewController;
		private DashboardiPhoneSeasonalBuylistViewController seasonalBuyListController;
		private AutoHideScrollHelper scrollHelper;
		
		/// <summary>
		/// Last seen value of the seasonal buy list option, compared on each option update so the
		/// view is only added or removed when the value actually changes.
		/// </summary>
		private bool enableSeasonalBuyList;
		/// <summary>
		/// Tracks whether the option-update handler is attached, so repeated AddEventHandlers calls
		/// never attach or detach it twice.
		/// </summary>
		private bool eventSubscribed;

		/// <summary>
		/// Reads the seasonal buy list option once here to seed the change check in the
		/// option-update handler.
		/// </summary>
		public DashboardiPhoneContainerViewController() : base("DashboardiPhoneContainerViewController", null, new GroceryNavBar(), false, true, true, true, false)
		{
			enableSeasonalBuyList = GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.EnableSeasonalBuyList);
		}
		
		#region View Lifecycle
		
		public override void ViewDidLoad ()
		{
			base.ViewDidLoad();
			AddEventHandlers(true);
			setupSearchHeader();
			AppDelegate.Instance().GroceryContainerViewController.SplashScreenCompleted += SplashScreenLoaded;
			// The scroll helper must exist before scrolling starts; HandleDashBoardScrolled
			// null-checks it, so scroll events before this point are ignored.
			scrollHelper = new AutoHideScrollHelper(dashboardScrollView,searchFieldContainerView);
			dashboardScrollView.Scrolled += HandleDashBoardScrolled;
		}

		/// <summary>
		/// BoolForKey returns false for a key that was never written, so the alert shows unless the
		/// banner flag is set, and it shows again whenever the stored next-show date has passed.
		/// </summary>
		private void SplashScreenLoaded()
		{
			// Must run first, because it sets the flag the condition below reads.
			ShouldShowAlert();
			if (!NSUserDefaults.StandardUserDefaults.BoolForKey("iPad_Banner_Shown_Already") || alertShownAWeekBefore)
			{
				AlertToMoveiPadUsersToiPadApp();
			}
		}

		#endregion

		/// <summary>
		/// Passing the current state is a no-op; only a change attaches or detaches the handler.
		/// </summary>
		private void AddEventHandlers(bool subscribe)
		{
			if (eventSubscribed != subscribe)
			{
				if (subscribe)
				{
					GroceryIOC.Resolve<IAppOptions>().ApplicationOptionUpdated += HandleLeanPlumVariablesUpdated;
				}
				else
				{
					GroceryIOC.Resolve<IAppOptions>().ApplicationOptionUpdated -= HandleLeanPlumVariablesUpdated;
				}
				
				eventSubscribed = subscribe;
			}
		}

		/// <summary>
		/// Runs on every option update: it always sends the three listed options to analytics, then
		/// handles only a change of the seasonal buy list option.
		/// </summary>
		private void HandleLeanPlumVariablesUpdated(ApplicationOption option)
		{
			GroceryIOC.Resolve<IAnalyticsController>().SetMVTvalues(GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.SkipFavouritesHub), GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.OrderSwitcherActive), GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.BasketBuilderActive));

			if (option == ApplicationOption.EnableSeasonalBuyList)
			{
				if (enableSeasonalBuyList != GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.EnableSeasonalBuyList))
				{
					enableSeasonalBuyList = GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.EnableSeasonalBuyList);

					// Enabling appends the list below everything else. Example: content height 600
					// puts the list at y = 600 and grows the content height to 690, the list being
					// a fixed 90 high. Destroying first keeps only one instance.
					if (enableSeasonalBuyList)
					{
						DestroySeasonalBuyListController();
						
						CreateSeasonalBuyListViewController();
						
						seasonalBuyListController.View.Frame = new RectangleF(0, dashboardScrollView.ContentSize.Height, seasonalBuyListController.View.Frame.Width, 90);
						dashboardScrollView.ContentSize = new SizeF(dashboardScrollView.Frame.Width, dashboardScrollView.ContentSize.Height + seasonalBuyListController.View.Frame.Height);
					}
					else
					{
						// Disabling shrinks the content height by the list's height before the
						// list is destroyed, while its frame can still be read.
						if (seasonalBuyListController != null)
						{
							dashboardScrollView.ContentSize = new SizeF(dashboardScrollView.Frame.Width, dashboardScrollView.ContentSize.Height - seasonalBuyListController.View.Frame.Height);
						}
						
						DestroySeasonalBuyListController();
					}
				}
			}
		}

		/// <summary>
		/// Tears down every child controller and detaches the option handler before the base
		/// disposes, so no option update reaches a disposed controller.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (disposing)
			{
				if (scrollHelper != null)
				{
					scrollHelper.Dispose();
					scrollHelper = null;
				}
				
				DestroySignInViewController();
				DestroyStoreFinderViewController();
				DestroyUserDetailViewController();
				DestroyFavouriteViewController();
				DestroySpecialOfferCarouselViewController();
				DestroySpecialOffersListViewController();
				DestroySeasonalBuyListController();

				AddEventHandlers(false);
			}

			base.Dispose (disposing);
		}
		
		#region IMoveiPadUsersDelegate
		
		/// <summary>
		/// Acts only when the device model contains "iPad"; on other devices nothing is shown and
		/// the next-show date is left unchanged.
		/// </summary>
		public void AlertToMoveiPadUsersToiPadApp ()
		{
			if (UIDevice.CurrentDevice.Model.Contains("iPad"))
			{
				MoveiPadUsersToiPadAppViewController moveiPadViewController = new MoveiPadUsersToiPadAppViewController (this);
				
				AppDelegate.Instance().ShowModalViewController (moveiPadViewController, true, true);
				// The navigation controller is reached after ShowModalViewController, which this
				// code relies on to wrap the view controller in one.
				moveiPadViewController.NavigationController.NavigationBarHidden = true;
				moveiPadViewController.View.BackgroundColor = UIColor.Clear;
				
				// Each showing pushes the next allowed showing a week ahead.
				SetDateToShowTheAlert();
				
			}
		}
		
		#endregion
		
		#region DashBoardBaseContainerViewController Overrides
		
		protected override UIScrollView DashBoardScrollView()
		{
			return dashboardScrollView;
		}
		/// <summary>
		/// Forwards the vertical offset so the helper can hide or show the search header while
		/// scrolling.
		/// </summary>
		protected override void HandleDashBoardScrolled(object sender, EventArgs e)
		{
			if (scrollHelper!=null)
				scrollHelper.ViewScrolled(dashboardScrollView.ContentOffset.Y);
		}

		protected override string AnalyticsPageName ()
		{
			return "Home";
		}

		/// <summary>
		/// Stacks the children from y = 0 down: yOffset is where the next view starts and maxY is
		/// the bottom of the last view placed, which becomes the scroll content height. Each child
		/// is created only if missing, so repeated calls reposition existing views instead of
		/// duplicating them. Controllers that belong only to the other state are destroyed first.
		/// </summary>
		protected override void UpdateSignedInState (bool showSignedIn)
		{
			ShowingSignedIn = showSignedIn;
			AddAmendOrderEventHandlers(showSignedIn);
			
			float yOffset= 0f;
			float maxY = 0f;

			if (showSignedIn)
			{
				DestroySignInViewController();
				DestroyStoreFinderViewController();

				// Logged in - show signed in view
				if (userDetailViewController == null)
				{
					userDetailViewController = new DashboardiPhoneUserDetailViewController(this);
					userDetailViewController.View.BackgroundColor = UIColor.White;
					this.AddChildViewController(userDetailViewController);
					userDetailViewController.View.Frame = new RectangleF(0, yOffset, userDetailViewController.View.Frame.Width, userDetailViewController.View.Frame.Height);
					dashboardScrollView.AddSubview(userDetailViewController.View);
					userDetailViewController.DidMoveToParentViewController(this);
				}
				
				// Example: a user detail view 120 high puts the context card at y = 120; if the
				// card is 80 high, favourites start at 200 and maxY is 200.
				yOffset+= userDetailViewController.View.Frame.Height;
				maxY = userDetailViewController.View.Frame.Bottom;
				
				if (ContextViewController == null)
				{
					ContextViewController = new DashboardContextCardViewController(this);
					this.AddChildViewController(ContextViewController);
					ContextViewController.View.Frame = new RectangleF(0, yOffset, ContextViewController.View.Frame.Width, ContextViewController.View.Frame.Height);
					dashboardScrollView.AddSubview(ContextViewController.View);
					ContextViewController.DidMoveToParentViewController(this);
				}
				// The context card is refreshed on every call, even when it already existed.
				ContextViewController.UpdateState(DashboardController.DashboardContextState());
				
				yOffset+= ContextViewController.View.Frame.Height;
				maxY = ContextViewController.View.Frame.Bottom;
			    
				if (DashboardController.UserHasFavouritesAvailable())
				{
					
					// Coming from the carousel state, the carousel is removed before the
					// favourites view is built.
					if(!isShowingFavourite)
						DestroySpecialOfferCarouselViewController();
					//show signed state based on availability
					if (favouriteViewController == null)
					{
						favouriteViewController = new DashboardiPhoneFavouriteViewController(this,true);
						favouriteViewController.View.BackgroundColor = UIColor.Clear;
						this.AddChildViewController(favouriteViewController);
						dashboardScrollView.AddSubview(favouriteViewController.View);
						favouriteViewController.DidMoveToParentViewController(this);
					}
					isShowingFavourite = true;
					// The favourites view sits one point left of the scroll view's edge (x = -1),
					// as the carousel does.
					favouriteViewController.View.Frame = new RectangleF(-1, yOffset, favouriteViewController.View.Frame.Width, favouriteViewController.View.Frame.Height);

					yOffset+= favouriteViewController.View.Frame.Height;
					maxY = favouriteViewController.View.Frame.Bottom;
					
					// Only built when missing; the carousel is destroyed again here because it and
					// this list are not shown together in the favourites state.
					if (specialOffersListViewController == null)
					{
						DestroySpecialOfferCarouselViewController();
						
						IGroceryViewControllerFactory groceryViewControllerFactory = GroceryIOC.Resolve<IGroceryViewControllerFactory>();
						specialOffersListViewController = groceryViewControllerFactory.SpecialOfferSignedInDashboardViewController(this);
						
						this.AddChildViewController(specialOffersListViewController);
						dashboardScrollView.AddSubview(specialOffersListViewController.View);
						specialOffersListViewController.DidMoveToParentViewController(this);
					}

					specialOffersListViewController.View.Frame = new RectangleF(0, yOffset, specialOffersListViewController.View.Frame.Width, specialOffersListViewController.View.Frame.Height);

					yOffset+= specialOffersListViewController.View.Frame.Height;
					maxY = specialOffersListViewController.View.Frame.Bottom;
					
				}
				else
				{
					// Without favourites, the favourites view and its list are replaced by the
					// carousel.
					if(isShowingFavourite){
						DestroyFavouriteViewController();
						DestroySpecialOffersListViewController();
					}
					isShowingFavourite = false;
					this.CreateSpecialOfferCarouselController();
					specialOfferCarouselViewController.View.Frame = new RectangleF(-1, yOffset,specialOfferCarouselViewController.View.Frame.Width, specialOfferCarouselViewController.View.Frame.Height);
					
					yOffset+= specialOfferCarouselViewController.View.Frame.Height;
					maxY = specialOfferCarouselViewController.View.Frame.Bottom;
				}
				
				if (GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.EnableSeasonalBuyList))
				{
					CreateSeasonalBuyListViewController();
					// The seasonal list height is always forced to 90, whatever its view's own
					// frame says.
					seasonalBuyListController.View.Frame = new RectangleF(0, yOffset, seasonalBuyListController.View.Frame.Width, 90);
					
					yOffset+= seasonalBuyListController.View.Frame.Height;
					maxY = seasonalBuyListController.View.Frame.Bottom;
				}
				
				// Check whether current order is valid and we are expecting user to come in & pay
				CheckSignedInDashboardOrder();
			}
			else
			{
				DestroyUserDetailViewController();
				DestroyContextViewController();
				
				// Show call to action
				if (signInViewController == null)
				{
					IGroceryViewControllerFactory viewControllerFactory = GroceryIOC.Resolve<IGroceryViewControllerFactory>();
					signInViewController = viewControllerFactory.DashboardWelcomeViewController(this);
					dashboardScrollView.AddSubview(signInViewController.View);
					
					this.AddChildViewController(signInViewController);
					signInViewController.View.Frame = new RectangleF(0, yOffset, signInViewController.View.Frame.Width, signInViewController.View.Frame.Height);					
					signInViewController.DidMoveToParentViewController(this);
					
				}
				yOffset += signInViewController.View.Frame.Height;
				maxY = signInViewController.View.Frame.Bottom;
				
				// Show special offers carousel [if available]
				if(isShowingFavourite)
				{
					DestroyFavouriteViewController();
					DestroySpecialOffersListViewController();
				}
				isShowingFavourite = false;
				
				this.CreateSpecialOfferCarouselController();

				// In the signed-out state the carousel sits 5 points lower, and the store finder
				// below moves back up by the same 5. Example: a sign-in view 200 high puts the
				// carousel at y = 205; with a carousel 150 high the store finder starts at y =
				// 350.
				yOffset += 5;
				specialOfferCarouselViewController.View.Frame = new RectangleF(-1, yOffset,specialOfferCarouselViewController.View.Frame.Width, specialOfferCarouselViewController.View.Frame.Height);

				yOffset+= specialOfferCarouselViewController.View.Frame.Height;
				maxY = specialOfferCarouselViewController.View.Frame.Bottom;

				// The store finder is created only when the hide-store-locator option is off; once
				// created it stays until sign-in destroys it.
				if (storeFinderViewController == null && !GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.HideStoreLocator))
				{
					storeFinderViewController = new DashboardStoreFinderViewController(this);
					dashboardScrollView.AddSubview(storeFinderViewController.View);
					
					this.AddChildViewController(storeFinderViewController);
					storeFinderViewController.View.Frame = new RectangleF(0, yOffset, storeFinderViewController.View.Frame.Width, storeFinderViewController.View.Frame.Height);
					storeFinderViewController.DidMoveToParentViewController(this);

				}
				if (storeFinderViewController != null)
				{
					yOffset -= 5;
					storeFinderViewController.View.Frame = new RectangleF(0, yOffset, storeFinderViewController.View.Frame.Width, storeFinderViewController.View.Frame.Height);
					yOffset+= storeFinderViewController.View.Frame.Height;
					maxY = storeFinderViewController.View.Frame.Bottom;
				}
				
				if (GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.EnableSeasonalBuyList))
				{
					CreateSeasonalBuyListViewController();
					seasonalBuyListController.View.Frame = new RectangleF(0, yOffset, seasonalBuyListController.View.Frame.Width, 90);
					
					yOffset+= seasonalBuyListController.View.Frame.Height;
					maxY = seasonalBuyListController.View.Frame.Bottom;
				}
			}

			// Content height is the bottom of the last placed view, so the scroll view can reach
			// exactly the end of the stack.
			dashboardScrollView.ContentSize = new SizeF(dashboardScrollView.Frame.Width, maxY);
		}

		/// <summary>
		/// Unlike UpdateSignedInState, this creates and destroys nothing and leaves the user detail
		/// and context views where they are, counting only their heights; every other existing
		/// child is moved down in the same order. Null views are skipped, so the stack closes up
		/// around missing children.
		/// </summary>
		protected override void UpdateContainerSubViewFrames()
		{
			// Redo the setup logic from UpdateSignedInState to place the subcontrollers in the right order
			
			float yOffset = 0;
			float maxY = 0;
			
			if (userDetailViewController != null && userDetailViewController.View != null)
			{
				yOffset += userDetailViewController.View.Frame.Height;
				maxY = userDetailViewController.View.Frame.Bottom;
			}
			
			if (ContextViewController != null && ContextViewController.View != null)
			{
				yOffset += ContextViewController.View.Frame.Height;
				maxY = ContextViewController.View.Frame.Bottom;
			}
			
			if (signInViewController != null && signInViewController.View != null)
			{
				signInViewController.View.Frame = new RectangleF(0, yOffset, signInViewController.View.Frame.Width, signInViewController.View.Frame.Height);
				yOffset += signInViewController.View.Frame.Height;
				maxY = signInViewController.View.Frame.Bottom;
			}
			
			if (favouriteViewController != null && favouriteViewController.View != null)
			{
				favouriteViewController.View.Frame = new RectangleF(-1, yOffset, favouriteViewController.View.Frame.Width, favouriteViewController.View.Frame.Height);

				yOffset+= favouriteViewController.View.Frame.Height;
				maxY = favouriteViewController.View.Frame.Bottom;
			}
			
			if (specialOffersListViewController != null && specialOffersListViewController.View != null)
			{
				specialOffersListViewController.View.Frame = new RectangleF(0, yOffset, specialOffersListViewController.View.Frame.Width, specialOffersListViewController.View.Frame.Height);

				yOffset+= specialOffersListViewController.View.Frame.Height;
				maxY = specialOffersListViewController.View.Frame.Bottom;
			}
			
			if (specialOfferCarouselViewController != null && specialOfferCarouselViewController.View != null)
			{
				// Matches the 5-point gap UpdateSignedInState adds above the carousel only when
				// signed out, and the store finder below takes the 5 points back.
				if (!ShowingSignedIn)
					yOffset += 5;
				specialOfferCarouselViewController.View.Frame = new RectangleF(-1, yOffset, specialOfferCarouselViewController.View.Frame.Width, specialOfferCarouselViewController.View.Frame.Height);
				yOffset+= specialOfferCarouselViewController.View.Frame.Height;
				maxY = specialOfferCarouselViewController.View.Frame.Bottom;
			}
			
			if (storeFinderViewController != null && storeFinderViewController.View != null)
			{
				yOffset -= 5;
				storeFinderViewController.View.Frame = new RectangleF(0, yOffset, storeFinderViewController.View.Frame.Width, storeFinderViewController.View.Frame.Height);
				yOffset+= storeFinderViewController.View.Frame.Height;
				maxY = storeFinderViewController.View.Frame.Bottom;
			}
			
			if (seasonalBuyListController != null && seasonalBuyListController.View != null)
			{
				seasonalBuyListController.View.Frame = new RectangleF(0, yOffset, seasonalBuyListController.View.Frame.Width, 90);
				
				yOffset+= seasonalBuyListController.View.Frame.Height;
				maxY = seasonalBuyListController.View.Frame.Bottom;
			}

			dashboardScrollView.ContentSize = new SizeF(dashboardScrollView.Frame.Width, maxY);
		}


		/// <summary>
		/// Acts only when both the favourites view and the special-offers list exist. If favourites
		/// are still available, the carousel is removed; otherwise the two views are removed, and
		/// their frames are worked out first from where they stood.
		/// </summary>
		protected override void CheckSignedInDashboardOrder()
		{
			// Special case as we have two views that coexist in signed-in mode
			if ((favouriteViewController != null) && (specialOffersListViewController != null))
			{
				if(!DashboardController.UserHasFavouritesAvailable())
				{
					if (favouriteViewController.View.Frame.Top < specialOffersListViewController.View.Frame.Top)
					{
						RectangleF favouritesFrame = favouriteViewController.View.Frame;
						RectangleF specialOffersFrame = specialOffersListViewController.View.Frame;
	
	
						// Copy the top of the favourites
						specialOffersFrame.Y = favouritesFrame.Top;
						
						favouritesFrame.Y = specialOffersFrame.Bottom;
						
						DestroyFavouriteViewController();
						DestroySpecialOffersListViewController();
						seasonalBuyListController.View.Frame = favouritesFrame;
					}

				}
				else
				{
					DestroySpecialOfferCarouselViewController();
				}
			}
		}

        #endregion
		
		/// <summary>
		/// Maps each dashboard action to a screen or flow; an action not listed here does nothing.
		/// </summary>
		public override void ExectuteDashboardAction(DashboardAction action)
		{
			switch (action)
			{
				case DashboardAction.BookASlot:
					GoToBookaSlot();
				break;
				
				case DashboardAction.Checkout:
					AppDelegate.Instance().InitiateCheckout();
				break;
				
				case DashboardAction.AmendOrder:
					AmendOrder();
				break;
				
				case DashboardAction.Signin:
					GroceryIOC.Resolve<IUserManager>().ShowLogin();
				break;
				
				case DashboardAction.Register:
					GroceryIOC.Resolve<IUserManager>().ShowRegistration();
				break;
				
				case DashboardAction.ShopNow:
				{
					// Pushed on the app-wide navigation controller rather than this controller's
					// own.
					ShowAllGroceryContainerbaseViewController showAllControler = new ShowAllGroceryContainerbaseViewController();
					GaltatiaAppDelegate.Instance().NavController.PushViewController(showAllControler, true);
				}
				break;
				
				case DashboardAction.StoreFinder:
				{
					GroceryWebViewController finderViewController = new GroceryWebViewController ("http://www.storefinder.example/store-locator/uk/apps/iphone/", "Store locator", false, false, false, false);
					GaltatiaAppDelegate.Instance().NavController.PushViewController (finderViewController, true);
				}
				break;
			}
			
		}
		
		/// <summary>
		/// Tapping anywhere in the search container opens search without the scanner; the scan
		/// button opens it with the scanner. The scan button and its divider are hidden when no
		/// camera is available.
		/// </summary>
		public void setupSearchHeader()
		{
			UITapGestureRecognizer searchFieldTapRecogniser = new UITapGestureRecognizer();
			
			searchFieldTapRecogniser.AddTarget(() => OnViewTapped(searchFieldTapRecogniser));
			
			this.searchFieldContainerView.AddGestureRecognizer(searchFieldTapRecogniser);
			
			bool hasCamera = DeviceUtility.IsCameraAvailable();
			
			this.scanButton.SetTitle(GroceryResources.ScanButtonTitle,UIControlState.Normal);
			
			this.scanButton.Hidden = !hasCamera;
			
			this.scanDividerImageView.Hidden = !hasCamera;
			
			this.scanButton.TouchUpInside += HandleScanButtonPressed;
			
			this.searchFieldLabel.Text = GroceryResources.SEARCH;
			this.searchFieldLabel.Font = UIFontExtensions.HelveticaNeueFont(14);
			
			this.searchFieldContainerView.SetAccessibilityId("search_action_bar");
			this.scanButton.SetAccessibilityId("scan_action_bar");
			this.searchFieldLabel.AccessibilityLabel = GroceryResources.AVOCADO_ACCESSIBILITY_SEARCH_FIELD;
			
		}
		
		private void HandleScanButtonPressed(object sender, EventArgs e)
		{
			this.ShowSearchWithScan(true);
		}
		
		private void OnViewTapped(UIGestureRecognizer sender)
		{
			this.ShowSearchWithScan(false);
		}
		
		/// <summary>
		/// Looks for a search screen already on the navigation stack by type name and carries its
		/// last search term into the new one, with a flag saying one was found; a new search screen
		/// is always pushed, without animation.
		/// </summary>
		private void ShowSearchWithScan(bool showScan)
		{
			bool foundSearchController = false;
			string lastSearchTerm = string.Empty;
			
			foreach(UIViewController controller in this.NavigationController.ViewControllers)
			{
				if (controller.GetType().Name.Equals(typeof(SearchViewController).Name))
				{
					lastSearchTerm = (controller as SearchViewController).LastSearchTerm();
					foundSearchController = true;
					break;
				}
			}
			
			// Navigate to search with/without scan
			this.NavigationController.PushViewController(new SearchViewController(foundSearchController, lastSearchTerm, showScan),false);
		}
		
		#region Signed In Subviews
		
		/// <summary>
		/// Always destroys the special-offers list first, even when the carousel already exists, so
		/// the list and carousel are never shown together.
		/// </summary>
		private void CreateSpecialOfferCarouselController()
		{
			DestroySpecialOffersListViewController();
			
			if (specialOfferCarouselViewController == null)
			{
				specialOfferCarouselViewController = new DashboardiPhoneFavouriteViewController(this,false);
				specialOfferCarouselViewController.View.BackgroundColor = UIColor.Clear;
				this.AddChildViewController(specialOfferCarouselViewController);
				dashboardScrollView.AddSubview(specialOfferCarouselViewController.View);
				specialOfferCarouselViewController.DidMoveToParentViewController(this);
			}
		}
		
		/// <summary>
		/// Creates the seasonal list only once; the caller is responsible for setting its frame and
		/// the content height.
		/// </summary>
		private void CreateSeasonalBuyListViewController()
		{
			if (seasonalBuyListController == null)
			{
				seasonalBuyListController = new DashboardiPhoneSeasonalBuylistViewController();
				seasonalBuyListController.View.BackgroundColor = UIColor.Clear;
				this.AddChildViewController(seasonalBuyListController);
				dashboardScrollView.AddSubview(seasonalBuyListController.View);
				seasonalBuyListController.DidMoveToParentViewController(this);
			}
		}
		
		/// <summary>
		/// The Destroy methods follow UIKit's child removal order: announce the move to no parent,
		/// remove the view, detach from the parent, then clear the field so a later call is a
		/// no-op.
		/// </summary>
		private void DestroySignInViewController()
		{
			if (signInViewController != null)
			{
				signInViewController.WillMoveToParentViewController(null);
				signInViewController.View.RemoveFromSuperview();
				signInViewController.RemoveFromParentViewController ();
				signInViewController.Dispose();
				signInViewController = null;
			}		
		}
		
		private void DestroyUserDetailViewController()
		{
			if (userDetailViewController != null)
			{
				userDetailViewController.WillMoveToParentViewController(null);
				userDetailViewController.View.RemoveFromSuperview();
				userDetailViewController.RemoveFromParentViewController ();
				userDetailViewController.Dispose();
				userDetailViewController = null;
			}
		}
		
		private void DestroyStoreFinderViewController()
		{
			if (storeFinderViewController != null)
			{
				storeFinderViewController.WillMoveToParentViewController(null);
				storeFinderViewController.View.RemoveFromSuperview();
				storeFinderViewController.RemoveFromParentViewController ();
				storeFinderViewController.Dispose();
				storeFinderViewController = null;
			}
		}
		
		private void DestroyFavouriteViewController()
		{
			if (favouriteViewController != null)
			{
				favouriteViewController.WillMoveToParentViewController(null);
				favouriteViewController.View.RemoveFromSuperview();
				favouriteViewController.RemoveFromParentViewController ();
				favouriteViewController = null;
			}
		}
		
		private void DestroySpecialOfferCarouselViewController()
		{
			if (specialOfferCarouselViewController != null)
			{
				specialOfferCarouselViewController.WillMoveToParentViewController(null);
				specialOfferCarouselViewController.View.RemoveFromSuperview();
				specialOfferCarouselViewController.RemoveFromParentViewController ();
				specialOfferCarouselViewController = null;
			}
		}
		
		private void DestroySpecialOffersListViewController()
		{
			if (specialOffersListViewController != null)
			{
				specialOffersListViewController.WillMoveToParentViewController(null);
				specialOffersListViewController.View.RemoveFromSuperview();
				specialOffersListViewController.RemoveFromParentViewController ();
				specialOffersListViewController.Dispose();
				specialOffersListViewController = null;
			}
		}
		
		private void DestroySeasonalBuyListController()
		{
			if (seasonalBuyListController != null)
			{
				seasonalBuyListController.WillMoveToParentViewController(null);
				seasonalBuyListController.View.RemoveFromSuperview();
				seasonalBuyListController.RemoveFromParentViewController ();
				seasonalBuyListController.Dispose();
				seasonalBuyListController = null;
			}
		}


		#endregion

		#region Dashboard iPhone Delegate
		/// <summary>
		/// Dismisses the iPad-move modal without further action.
		/// </summary>
		public void CrossButtonPressed()
		{
			AppDelegate.Instance().CloseModalViewController(true);
		}
		
		/// <summary>
		/// Launches the other app, then closes the modal.
		/// </summary>
		public void DownloadNowButtonPressed()
		{
			GaltatiaAppLauncher.LaunchApp(EGaltatiaApps.eTescoiPadGroceries);
			AppDelegate.Instance().CloseModalViewController(true);
		}
		
		/// <summary>
		/// Does nothing unless both title and id are non-empty; the offer provider is initialised
		/// with the id before the list screen is built.
		/// </summary>
		public void ShowSpecialOffersWithTitleAndId(string title, string id)
		{
			if(!String.IsNullOrEmpty(title)&& !String.IsNullOrEmpty(id))
			{
				GroceryIOC.Resolve<IAnalyticsController>().TrackHomePageClick("Special offers - " + title);

				IProductsForSpecialOfferProvider productsForSpecialOfferProvider = GroceryIOC.Resolve<IProductsForSpecialOfferProvider>();
				productsForSpecialOfferProvider.InitialiseWithOfferId(id);
				ProductsForOfferViewController offerViewController = new ProductsForOfferViewController(productsForSpecialOfferProvider, title);
				this.NavigationController.PushViewController(offerViewController, true);
			}
		}
		
		public void ShowAllSpecialOffers()
		{
			SpecialOffersContainerViewController specialOfferViewController = new SpecialOffersContainerViewController(null);
			this.NavigationController.PushViewController(specialOfferViewController, true);
		}
		
		/// <summary>
		/// A null product is ignored.
		/// </summary>
		public void FavouritesCarouselProductSelected(ProductEntity product)
		{
			if (product != null)
			{
				GroceryIOC.Resolve<IAnalyticsController>().TrackHomePageClick("Carousel - Product");
				ProductDetailsViewController detailsController = new ProductDetailsViewController(new ProductDetailProvider(product), true, true);
				this.NavigationController.PushViewController(detailsController, true);
			}
		}
		
		public void FavouritesCarouselOfferSelected(ProductEntity product)
		{
            UIViewController offerDetailsController = GroceryIOC.Resolve<IGroceryViewControllerFactory>().OffersViewControllerFromProduct(product, true, false);

			this.NavigationController.PushViewController(offerDetailsController, true);
		}
		
		public void ShowFavourites()
		{
			GroceryIOC.Resolve<IAnalyticsController>().TrackHomePageClick("Shop favorites");
			FavouritesViewController favouritesController = new FavouritesViewController(new FavouritesProvider());
			this.NavigationController.PushViewController(favouritesController, true);
		}

		/// <summary>
		/// Signed-in users begin slot booking. In amend-order mode they go straight to the slot
		/// chooser in modal mode; otherwise they choose a delivery type first. Signed-out users are
		/// sent to login.
		/// </summary>
		private void GoToBookaSlot()
		{
			if (groceryController.SignedIn())
			{
               
                AppDelegate.Instance().StartBookingSlot();
				
				if (groceryController.IsInAmendOrderMode())
				{
					ChooseDeliverySlotViewController chooseDeliverySlotViewController = new ChooseDeliverySlotViewController((int)EDeliverySlotMode.eModal);
					AppDelegate.Instance().SelectViewController(chooseDeliverySlotViewController);
				}
				else
				{
					var choseDeliveryTypeViewController = new ChoseDeliveryTypeViewController();
					AppDelegate.Instance().SelectViewController(choseDeliveryTypeViewController);
				}
			}
			else
			{
				// Signed out.
				GroceryIOC.Resolve<IUserManager>().ShowLogin();
			}
		}
		
		/// <summary>
		/// The date is stored as a culture-formatted string seven days ahead of now;
		/// ShouldShowAlert parses it back with the same current culture.
		/// </summary>
		private void SetDateToShowTheAlert()//get the date after one week to show the alert again
		{
			DateTime todayDate = System.DateTime.Now;
			todayDate = todayDate.AddDays(7);
			string dateToShowAlert = todayDate.ToString();
			NSUserDefaults.StandardUserDefaults.SetString(dateToShowAlert,"dateToShowAlert");
		}
		
		private void ShouldShowAlert()//should the alert be shown or not after one week
		{
			DateTime todayDate = System.DateTime.Now;
			string previousDateToShowAlert = NSUserDefaults.StandardUserDefaults.StringForKey("dateToShowAlert");//get the date value stored in settings app 
			if(!String.IsNullOrEmpty(previousDateToShowAlert))
			{
				DateTime newDate;
				// A missing, empty or unparseable value leaves the flag false. Example: a date
				// stored on the 1st holds the 8th, so from the 8th onward the comparison is
				// positive and the flag is set.
				if(DateTime.TryParse(previousDateToShowAlert, out newDate) && DateTime.Compare(todayDate , newDate) > 0)
				{
					alertShownAWeekBefore = true;
				}
			}
		}
		
		#endregion
    }
}
