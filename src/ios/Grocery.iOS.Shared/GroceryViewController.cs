/*
 * Base view controller for grocery screens. It resolves the grocery and slot controllers from
 * GroceryIOC, passes the search, title, logo, basket and shop-button flags to the navigation bar
 * view, and sends later flag changes back to that bar. ViewDidLoad subscribes to sign-in and
 * sign-out events and may add a right-edge pan that drags the basket in. CleanUp undoes those
 * subscriptions and tears down the progress and bar views when the controller is disposed, which
 * it does itself once it disappears without a navigation controller. It also supplies a fading
 * progress overlay, a contextual error view with a retry hook, and overridable search, scan and
 * basket handlers.
 */
using System;
using System.Drawing;
using MonoTouch.CoreGraphics;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Grocery.Common;
using Grocery.Resources;
using CCube.Core.ActionVOs;
using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;

namespace Grocery.iOS
{
	public class GroceryViewController : GaltatiaViewController, IGroceryViewController
	{
		protected IGroceryController groceryController;
		protected GroceryProgressView progressView;
		protected IGroceryNavBarView groceryNavBarView;
		protected ContextualErrorView errorView;
		protected ISlotController slotManager;
		/// <summary>
		/// Flags for which navigation bar items appear; the constructors set them and the
		/// properties below keep the bar in step.
		/// </summary>
		protected bool showSearch = false;
		protected bool showBasket = false;
		protected bool showShopButton = false;
		protected bool showTitle = false;
		/// <summary>
		/// True from a show request until the next hide request; ShowProgress uses it to ignore
		/// repeated requests and, in the fade-out callback, to decide whether to destroy the
		/// overlay.
		/// </summary>
		protected bool showingProgress = false;

		/// <summary>
		/// Horizontal translation recorded when a basket pan begins and passed to the app delegate.
		/// </summary>
		protected float startNavigationDraggingX = 0;
        protected float HeaderBarButtonSpacing = 10f;
		/// <summary>
		/// Guard for UpdateGroceryManagerHandlers, so the sign-in events are subscribed or
		/// unsubscribed only when the requested state changes.
		/// </summary>
		protected bool groceryHandlersAdded = false;
		protected bool basketHandlersAdded = false;

        public GroceryViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
			// Resolves the controllers so they are usable before the view loads.
			SetupGroceryController();
		}

        public GroceryViewController(CCube.Core.ActionVOs.ActionResponse response, string nibName, NSBundle bundle)
			: base(response, nibName, bundle)
		{
			SetupGroceryController();
		}

        /// <summary>
        /// Every flag constructor chains to a two- or three-argument one, so SetupGroceryController
        /// has run before the flags are set; ShowLogo is the logo flag from the base class.
        /// </summary>
        public GroceryViewController(string nibName, NSBundle bundle, bool showSearch, bool showBasket, bool showTitleLogo = false, bool showTitle = false, bool showShopButton = false) : this(nibName, bundle)
		{
			this.showBasket = showBasket;
			this.showSearch = showSearch;
			this.ShowLogo = showTitleLogo;
			this.showTitle = showTitle;
			this.showShopButton = showShopButton;
		}

        public GroceryViewController(string nibName, NSBundle bundle, IGroceryNavBarView groceryNavBarView, bool showSearch, bool showBasket, bool showTitleLogo = false, bool showTitle = false, bool showShopButton = false)
			: this(nibName, bundle)
		{
			this.groceryNavBarView = groceryNavBarView;
			this.showBasket = showBasket;
			this.showSearch = showSearch;
			this.ShowLogo = showTitleLogo;
			this.showTitle = showTitle;
			this.showShopButton = showShopButton;
		}

		/// <summary>
		/// This response-based form leaves showShopButton false.
		/// </summary>
		public GroceryViewController(CCube.Core.ActionVOs.ActionResponse response, string nibName, NSBundle bundle, bool showSearch, bool showBasket, bool showTitleLogo = false, bool showTitle = false) : this(response, nibName, bundle)
		{
			this.showBasket = showBasket;
			this.showSearch = showSearch;
			this.ShowLogo = showTitleLogo;
			this.showTitle = showTitle;
		}

		private void SetupGroceryController()
		{
			groceryController = GroceryIOC.Resolve<IGroceryController>();
			slotManager = GroceryIOC.Resolve<ISlotController>();
		}

		public virtual bool SearchRequired()
		{
			return true;
		}

		public virtual bool ShowTitle()
		{
			return false;
		}

		public virtual string TitleText()
		{
			return string.Empty;
		}

		public void ShowSearchOption(bool show)
		{
			this.showSearch = show;
		}

		/// <summary>
		/// Each of these setters does nothing when the value is unchanged; otherwise it stores the
		/// value and, if a bar view exists, redraws the bar buttons with all four current flags.
		/// </summary>
		public bool ShowBasket
		{
			get { return showBasket; }
			set
			{
				if (showBasket != value)
				{
					showBasket = value;
					
					if (groceryNavBarView != null)
					{
						groceryNavBarView.UpdateNavigationBarButtons(showSearch, showTitle, ShowLogo, showBasket);
					}
				}
			}
		}

		/// <summary>
		/// These three forward to the bar view and need one to have been supplied; the constructors
		/// without a bar view leave it null.
		/// </summary>
		public float ChangedGuidePriceLabel()
		{
			return groceryNavBarView.ChangedGuidePriceLabelWidth();
		}

		public BasketBarView GetBasketBarView()
		{
			return groceryNavBarView.GetBasketBarView();
					
		}

		public void UpdateBasketGuidePrice()
		{
			groceryNavBarView.UpdateBasketGuidePrice();

		}

		public bool ShowNavTitle
		{
			get { return this.showTitle; }
			set
			{
				if (this.showTitle != value)
				{
					this.showTitle = value;

					// Title and logo are kept opposite: showing the title hides the logo, and
					// hiding the title shows the logo.
					this.ShowLogo = !this.showTitle;

					if (groceryNavBarView != null)
					{
						groceryNavBarView.UpdateNavigationBarButtons(showSearch, showTitle, ShowLogo, showBasket);
					}
				}
			}
		}

		public bool ShowSearch
		{
			get { return showSearch; }
			set
			{
				if (showSearch != value)
				{
					showSearch = value;

					if (groceryNavBarView != null)
					{
						groceryNavBarView.UpdateNavigationBarButtons(showSearch, showTitle, ShowLogo, showBasket);
					}
				}
			}
		}

		public override void ViewDidDisappear(bool animated)
		{
			base.ViewDidDisappear(animated);
			// A controller no longer held by a navigation controller disposes itself here, which
			// runs CleanUp.
			if (NavigationController == null)
			{
				Dispose();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// CleanUp runs before the bar view and the base class are disposed, while
				// groceryController is still set, so the sign-in handlers can be removed.
				CleanUp();
				if (groceryNavBarView != null)
					groceryNavBarView.Dispose();
				groceryNavBarView = null;
			}
			base.Dispose(disposing);
		}

		protected virtual void CleanUp()
		{
			UpdateGroceryManagerHandlers(false);
			DestroyProgress();
			DestroyNavigationBarViews();
			// Cleared only after the handlers are removed, since UpdateGroceryManagerHandlers
			// needs groceryController.
			groceryController = null;
			slotManager = null;
		}

		protected virtual void DestroyNavigationBarViews()
		{
			if (groceryNavBarView != null)
			{
				groceryNavBarView.DestroyNavBarViews();
			}
		}

		public virtual bool ShouldShowAmendBar()
		{
			return true;
		}

		protected virtual void UpdateAmendBarStyle()
		{
            if (groceryNavBarView != null)
            {
                groceryNavBarView.UpdateAmendBarStyle();
            }
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			// Resolved again here because CleanUp clears both fields.
			SetupGroceryController();
            if (groceryNavBarView != null)
            {
                // The bar view receives this controller, its navigation controller and navigation
                // item, and the current flags.
                groceryNavBarView.InitialiseNavigationBar(this, this.NavigationController, this.NavigationItem, this.ShowSearch, this.ShowLogo, showTitle, showShopButton, this.showBasket);
            }
			// When the logo is hidden, the navigation bar title is styled instead: theme title
			// colour, zero shadow offset and a bold 23-point font.
			if (!ShowLogo)
			{
				var navtitle = new UITextAttributes();
				navtitle.TextColor = UIColorExtensions.GaltatiaTitleTextColour();
				navtitle.TextShadowOffset = new UIOffset(0, 0);
				navtitle.TextShadowColor = UIColor.White;
				navtitle.Font = UIFontExtensions.GaltatiaBoldFont(23f);

				if (this.NavigationController != null) this.NavigationController.NavigationBar.SetTitleTextAttributes(navtitle);
			}

			UpdateGroceryManagerHandlers(true);
			// The right-edge basket pan is added only on screens that show the basket, and only
			// while the basket is not already open.
			if (showBasket && !AppDelegate.Instance().IsBasketShown())
			{
				AddBasketPanGesture();
			}
		}

		public virtual void ResetTableFrameOnMovingToAmend()
		{
		}

		public override void ViewWillAppear(bool animated)
		{
			base.ViewWillAppear(animated);
			this.CheckNetworkPanel();
			if (groceryNavBarView != null)
			{
				groceryNavBarView.ShowSearchHeader();
			}
            
			// Each controller tells the container whether the amend bar should show; subclasses
			// opt out by overriding ShouldShowAmendBar.
			AppDelegate.Instance().GroceryContainerViewController.ViewControllerShowAmendBar(this.ShouldShowAmendBar());
            
			// In amend-order mode on iPad, the bar style is refreshed on every appearance.
			if (GroceryIOC.Resolve<IGroceryController>().IsInAmendOrderMode() && iOSUtils.IsiPad)
			{
				this.UpdateAmendBarStyle();
			}
		}

		/// <summary>
		/// Side-menu drags reach the base class only while the basket is closed, and the drawer
		/// swipe is tracked once, when the gesture begins.
		/// </summary>
		protected void HandleDrag(UIPanGestureRecognizer recognizer)
		{
			if (!AppDelegate.Instance().IsBasketShown())
			{
				if (recognizer.State == UIGestureRecognizerState.Began)
				{
					GroceryIOC.Resolve<IAnalyticsController>().TrackSwipeOrTapOfScreenName("LHN Drawer", "Swipe", false);
				}
				base.HandleDrag(recognizer);
			}
		}

		public void AddBasketPanGesture()
		{
			var basketGesture = new UIPanGestureRecognizer();
			basketGesture.AddTarget(() => HandleRightDrag(basketGesture));
            basketGesture.ShouldReceiveTouch = delegate(UIGestureRecognizer r, UITouch t)
			{
				// Touches are accepted only in the rightmost tenth of the view: for a width of
				// 320, the touch X must exceed 288.
				return (t.LocationInView(this.View).X > (this.View.Bounds.Width - (this.View.Bounds.Width/10)));
			};
			View.AddGestureRecognizer(basketGesture);
		}

		/// <summary>
		/// For signed-in users with the basket enabled, the gesture drives the basket panel. Began
		/// records the start translation and starts the pan, Ended shows the basket fully, and any
		/// other active state moves the panel to the current X translation. For signed-out users,
		/// the sign-in screen is shown when the gesture ends and earlier states are ignored.
		/// </summary>
		public void HandleRightDrag(UIPanGestureRecognizer recognizer)
		{
			if (groceryController.SignedIn())
			{
				if (this.showBasket)
				{
					if (recognizer.State == UIGestureRecognizerState.Began)
					{
						GroceryIOC.Resolve<IAnalyticsController>().TrackSwipeOrTapOfScreenName("Basket", "Swipe", false);			
						this.startNavigationDraggingX = recognizer.TranslationInView(this.View).X;
						AppDelegate.Instance().StartBasketNavigationPan(this.startNavigationDraggingX);
					}
                    else if (recognizer.State == UIGestureRecognizerState.Ended)
					{
						AppDelegate.Instance().ShowBasket();
					}
					else if (recognizer.State != UIGestureRecognizerState.Possible
							&& recognizer.State != UIGestureRecognizerState.Failed
							&& recognizer.State != UIGestureRecognizerState.Cancelled)
					{
						AppDelegate.Instance().ShowBasketForOffset(recognizer.TranslationInView(this.View).X);
					}
				}
			}
			else
			{
                if (recognizer.State == UIGestureRecognizerState.Ended)
				{
					GroceryIOC.Resolve<IUserManager>().ShowLogin();
				}
			}
		}

		protected virtual void HandleUserSignedIn()
		{
		}

		protected virtual void HandleUserSignedOut()
		{
		}

		/// <summary>
		/// ViewDidLoad calls this with true and CleanUp calls it with false; the flag check makes
		/// repeated calls with the same value do nothing.
		/// </summary>
		protected void UpdateGroceryManagerHandlers(bool add)
		{
			if (groceryHandlersAdded != add)
            {
				if (add)
				{
					groceryController.UserSignedIn += HandleUserSignedIn;
					groceryController.UserSignedOut += HandleUserSignedOut;
				}
				else
				{
					groceryController.UserSignedIn -= HandleUserSignedIn;
					groceryController.UserSignedOut -= HandleUserSignedOut;
				}
				groceryHandlersAdded = add;
			}
		}

		/// <summary>
		/// Searches the navigation stack from the bottom for the first controller whose type name
		/// matches SearchViewController, takes its last search term, and pushes a new search screen
		/// with that term. This handler passes true as the third argument, while SearchPressed
		/// passes false.
		/// </summary>
		public virtual void HandleScanPressed(object sender, EventArgs e)
		{
			bool searchViewFound = false;
			String lastTerm = String.Empty;
			foreach (UIViewController controller in this.NavigationController.ViewControllers)
			{
				if (controller.GetType().Name.Equals(typeof(SearchViewController).Name))
				{
					lastTerm = (controller as SearchViewController).LastSearchTerm();
					searchViewFound = true;
					break;
				}
			}
			this.NavigationController.PushViewController(new SearchViewController(searchViewFound, lastTerm, true), false);
		}


		protected virtual void SearchPressed(object sender, EventArgs e)
		{
			bool searchViewFound = false;
            string lastTerm = string.Empty;
			foreach (UIViewController controller in this.NavigationController.ViewControllers)
			{
                if (controller.GetType().Name.Equals(typeof(SearchViewController).Name))
                {
					lastTerm = (controller as SearchViewController).LastSearchTerm();
					searchViewFound = true;
					break;
				}
			}
			this.NavigationController.PushViewController(new SearchViewController(searchViewFound, lastTerm, false), false);
		}

        /// <summary>
        /// All the progress overloads end in the six-argument version. Without an explicit frame
        /// the overlay covers View.Bounds, and the full-screen form adds it over the whole screen
        /// through the app delegate.
        /// </summary>
        protected virtual void ShowProgress(bool show, bool hideBackground = false)
		{
            this.ShowProgress(show, false, string.Empty, string.Empty , hideBackground);
		}

        protected virtual void ShowProgress(bool show, RectangleF progressFrame, bool hideBackground = false)
        {
            this.ShowProgress(show, false, string.Empty, string.Empty, progressFrame,hideBackground);
        }

		protected void ShowFullScreenProgress(bool show, string title, string message)
		{
            this.ShowProgress(show, true, title, message , false);
		}

        protected void ShowProgress(bool show, bool fullscreen, string title, string message, bool hideBackground = false)
		{
            ShowProgress(show, fullscreen, title, message, this.View.Bounds , hideBackground);
		}

        protected void ShowProgress(bool show, bool fullscreen, string title, string message, RectangleF progressFrame, bool hideBackground = false)
        {
			if (show)
			{
				// A show request while already showing is ignored. Otherwise any leftover overlay,
				// such as one still fading out, is destroyed before a new one is loaded from its
				// nib.
				if (!showingProgress)
				{
					DestroyProgress();

					progressView = (GroceryProgressView)CCube.IOS.Core.Extensions.ViewExtensions.LoadViewFromNib("GroceryProgressView", null);
					progressView.SetAccessibilityId("progress_view");
					// Starts transparent and fades to opaque over 0.3 seconds.
					progressView.Alpha = 0;
					if (fullscreen)
					{
						progressView.Frame = UIScreen.MainScreen.Bounds;
						AppDelegate.Instance().ShowViewFullScreen(progressView);
					}
					else
					{
                        progressView.Frame = progressFrame;                        
                        this.View.AddSubview(progressView);
					}
                    progressView.Initialise(title, message , hideBackground);
					progressView.ShowProgress(true);
					UIView.Animate(0.3, () =>
					{
						progressView.Alpha = 1;
                    });
				}
			}
			else
			{
				if (showingProgress)
				{
					if (progressView != null)
					{
						UIView.Animate(0.3, () =>
                      	{
                          	progressView.Alpha = 0;
                      	}, () =>
                      	{
                          	// If a show request arrived during the 0.3-second fade, the flag is
                          	// true again and the new overlay is left alone; destroying here would
                          	// remove that new overlay, since DestroyProgress acts on the current
                          	// field.
                          	if (!showingProgress)
                          	{
                              DestroyProgress();
                          	}
                      	});
					}
				}
			}
			// Set last, so the checks above see the previous state.
			showingProgress = show;
		}

        protected void DestroyProgress()
		{
			if (progressView != null)
			{
				progressView.ShowProgress(false);
				progressView.RemoveFromSuperview();
				progressView.Dispose();
				progressView = null;
			}
		}

		/// <summary>
		/// Signed-in users get the basket opened with animation; others are sent to sign-in.
		/// </summary>
		public virtual void BasketButtonPressed(object sender, EventArgs e)
		{
			if (groceryController.SignedIn())
			{
				GroceryIOC.Resolve<IAnalyticsController>().TrackSwipeOrTapOfScreenName("Basket", "Tap", true);	
				AppDelegate.Instance().ShowBasket(true);
			}
			else
			{
				GroceryIOC.Resolve<IUserManager>().ShowLogin();
			}
		}

		public override void OpenSideMenu()
		{
			GroceryIOC.Resolve<IAnalyticsController>().TrackSwipeOrTapOfScreenName("LHN Drawer", "Tap", false);	
			base.OpenSideMenu();
		}

		protected virtual void ShowErrorView(bool show, ErrorIconSize iconSize = ErrorIconSize.Large)
		{
			if (show)
			{
				// Only one error view is created; later show calls leave it in place. Its retry
				// action is routed to the overridable HandleErrorRetry.
				if (errorView == null)
				{
                    errorView = CCube.IOS.Core.Extensions.ViewExtensions.LoadViewFromNib("ContextualErrorView", View) as ContextualErrorView;
					errorView.Initialise(iconSize, HandleErrorRetry, null, null);
					errorView.Frame = this.View.Bounds;
					this.View.AddSubview(errorView);
                    CheckNetworkPanel();
				}
			}
			else
			{
				if (errorView != null)
				{
					errorView.RemoveFromSuperview();
					errorView.Dispose();
					errorView = null;
				}
			}
		}

		protected virtual void HandleErrorRetry(object sender, EventArgs e)
		{
		}

		public void SetTitle(string title)
		{
			this.Title = title;
			if (groceryNavBarView != null)
			{
				groceryNavBarView.SetTitle(title);
			}
		}

		public virtual string HeaderTitle()
		{
			return Title;
		}

		public void LeftButtonView(UIView view)
		{
			// Centres the menu button vertically in the supplied view: a 44-point view and a
			// 30-point button give Y = 7.
			menuButton.Frame = new System.Drawing.RectangleF(0, ((view.Frame.Height - menuButton.Frame.Height) / 2), menuButton.Frame.Width, menuButton.Frame.Height);
			view.AddSubview(menuButton);
			SetLeftButton(view);
		}

		public void RightButtonView(UIView view)
		{
			// The right view is installed only when the basket is shown.
			if (showBasket)
			{
				SetRightButton(view);
			}
		}

        public override void ViewWillDisappear(bool animated)
        {
			base.ViewWillDisappear(animated);
			// The bar is reset only on screens that show search.
			if (groceryNavBarView != null && showSearch)
			{
				groceryNavBarView.ResetNavBar();
			}
		}
        
	}
}
