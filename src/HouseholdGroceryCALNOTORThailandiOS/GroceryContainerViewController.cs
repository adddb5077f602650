/*
 * Runs the app's root screen: the main navigation stack and side menu from the base class, a
 * basket that slides in from the right, an amend-order bar along the bottom, a progress overlay,
 * onboarding screens and an app-rating prompt. ViewDidLoad must run first, because it creates the
 * grey-out layer, the gesture recognizers and the basket navigation controller that most other
 * methods use. Amend-mode events from the grocery controller create or remove the amend bar and
 * resize the main navigation view to make room for it. Pan gestures move the basket frame and
 * alpha step by step, and ShowBasket(bool) animates it to its final place. The basketShown and
 * showingProgress flags record the latest request, so animation completions can check it before
 * they act.
 */
using System;
using System.Linq;
using Grocery.Common;

using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Galtatia.iOS.UI;
using System.Drawing;
using Galtatia.iOS.Utils;
using CCube.Core.ActionVOs;
using Grocery.Resources;

namespace Grocery.iOS
{
	/// <summary>
	/// Also serves as the delegate for the quick guide and language screens; QuickGuideViewDone and
	/// SetLanguageViewDone are the calls that bring onboarding back here.
	/// </summary>
	public class GroceryContainerViewController : GaltatiaSideMenuContainerViewController, IQuickGuideDelegate, ISetLanguageDelegate
	{
		protected IGroceryController groceryController;
		/// <summary>
		/// Where the basket's left edge rests when it is open on iPad. Together with
		/// BasketWidthiPad it spans 300 + 724 = 1024 points, the same limit HandlePan clamps to.
		/// </summary>
		protected const float BasketOffsetiPad = 300f;
		/// <summary>
		/// Width forced onto the basket on iPad, once in ViewDidLoad and once on the first layout
		/// pass.
		/// </summary>
		protected const float BasketWidthiPad = 724f;
		protected BasketBaseViewController sideBasketViewController;
		protected UINavigationController basketNavigationController;
		AmendBarViewController amendBarView;

		/// <summary>
		/// Set on the first iPad layout so that later layouts keep the basket's current width
		/// rather than forcing 724 again.
		/// </summary>
		protected bool basketSetupComplete = false;
		/// <summary>
		/// Records whether the six amend handlers are attached, so AddAmendEventHandlers never
		/// attaches or detaches them twice.
		/// </summary>
		protected bool amendEventHandlersAdded = false;
		/// <summary>
		/// True while the main navigation view fills the bounds, and false once it has been
		/// shortened above the amend bar. It starts true, so a first request for full size changes
		/// nothing.
		/// </summary>
		protected bool NormalScreenSize = true;
	    /// <summary>
	    /// Set in ViewDidLoad when neither the splash nor the language screen is shown, and cleared
	    /// the first time ViewDidAppear acts on it.
	    /// </summary>
	    bool showQuickGuideScreen = false;

		/// <summary>
		/// Drag offset from the previous basket pan step, used to work out which way the finger
		/// last moved.
		/// </summary>
		float lastBasketDragOffset = 0;


		/// <summary>
		/// True when the last basket drag moved left (offset falling). ShowBasket() opens the
		/// basket in that case and closes it otherwise.
		/// </summary>
		bool lastBasketPanOffsetLesser = true;
		protected GroceryProgressView progressView;
		public event SplashScreenCompletedHandler SplashScreenCompleted;

        public GroceryContainerViewController()
            : base()
        {
            // Resolved once here. The amend and profile events subscribed later all hang off this
            // instance.
            groceryController = GroceryIOC.Resolve<IGroceryController>();
            // The splash animation is only ever used on iPhone. On iPad the flag stays false, so
            // ViewDidLoad goes straight to the language or quick guide path.
            if (!iOSUtils.IsiPad)
            {
                splashScreenAnimation = GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.ShowSplashScreenAnimation);
            }
        }

        /// <summary>
        /// True from the moment an amend save starts until it succeeds or fails, or until amend
        /// mode changes.
        /// </summary>
        public bool WaitingForSaveAmendOrder
        {
            get
            {
                return waitingForSaveAmendOrder;
            }
        }

        /// <summary>
        /// Set at the start of ShowBasket, before the slide finishes. TopViewController, HandleDrag
        /// and the grey-out tap filter all read it.
        /// </summary>
        protected bool basketShown = false;
		protected bool showingProgress = false;
		/// <summary>
		/// Full-screen dimming layer that sits under the basket. Its alpha follows the basket's.
		/// </summary>
		protected UIView greyoutView;
		/// <summary>
		/// Created lazily by AddOverlay and released by RemoveOverlay or Dispose.
		/// </summary>
		UIView overlayForSearch;
		/// <summary>
		/// Becomes true once the app-rating check has run after the first-update option was set,
		/// which stops it from subscribing to CheckoutDone again.
		/// </summary>
		bool appRatingSetup = false;
        bool waitingForSaveAmendOrder = false;

        /// <summary>
        /// Acts only when the requested size differs from NormalScreenSize. Shortening takes the
        /// amend bar's height off the bounds; for example, bounds 480 high and a 50-high bar give a
        /// 430-high frame. With no bar, the frame stays full height but the state is still recorded
        /// as shortened.
        /// </summary>
        protected virtual void ResetApplicationFrames(bool normalSize)
		{
            if (NormalScreenSize != normalSize)
			{
				RectangleF frame = new RectangleF();

                if (normalSize)
				{
                    frame = new RectangleF(View.Bounds.X, View.Bounds.Y, View.Bounds.Width, View.Bounds.Height);
				}
				else
				{
					if (amendBarView != null)
					{
                        frame = new RectangleF(View.Bounds.X, View.Bounds.Y, View.Bounds.Width, View.Bounds.Height - amendBarView.View.Frame.Height);
					}
					else
					{
                        frame = new RectangleF(View.Bounds.X, View.Bounds.Y, View.Bounds.Width, View.Bounds.Height);
					}
				}

				// Only the main navigation view is resized; the basket and side menu keep their
				// frames.
				if (navController.View != null)
				{
					navController.View.Frame = frame;
				}
                NormalScreenSize = normalSize;
            }
		}

        /// <summary>
        /// Destroying the bar without animation clears the field at once, so CreateAmendBar's null
        /// check passes and a new bar slides in. The rebuild goes through the container AppDelegate
        /// exposes, while the message refresh uses this instance's bar.
        /// </summary>
        public void RecreateAmendBar()
        {
            if(groceryController.IsInAmendOrderMode())
            {
                AppDelegate.Instance().GroceryContainerViewController.DestroyAmendBarWithoutAnimation();
                AppDelegate.Instance().GroceryContainerViewController.CreateAmendBar();
                amendBarView.UpdateMessageOnChosenSlotUpdate();
            }
        }

        /// <summary>
        /// Does nothing if a bar already exists. The new bar is placed just below the bottom edge
        /// and animated up over 0.2 seconds until it sits flush with the bottom.
        /// </summary>
        protected virtual void CreateAmendBar()
		{
			if (amendBarView == null)
			{
				amendBarView = new AmendBarViewController();

                AddChildViewController(amendBarView);
                amendBarView.View.Frame = new RectangleF(0, View.Bounds.Bottom, amendBarView.View.Frame.Width, amendBarView.View.Frame.Height);

				View.AddSubview(amendBarView.View);

                // AddSubview put the bar on top of everything, so the side menu is raised again to
                // stay above it.
                View.BringSubviewToFront(sideMenuTableViewController.View);

                UIView.Animate(0.2, () =>
				{
                    amendBarView.View.Frame = new RectangleF(0, View.Bounds.Bottom - amendBarView.View.Frame.Height, amendBarView.View.Frame.Width, amendBarView.View.Frame.Height);
				});
			}
		}

		/// <summary>
		/// Removes the bar at once with no slide, so a following CreateAmendBar call can build a
		/// new one straight away.
		/// </summary>
		void DestroyAmendBarWithoutAnimation()
		{
			if (amendBarView != null)
			{
                amendBarView.View.RemoveFromSuperview();
				amendBarView = null;
			}
		}

        /// <summary>
        /// Slides the bar below the bottom edge and clears the field only in the completion block.
        /// Until then the field stays set, so CreateAmendBar called during the slide does nothing.
        /// </summary>
        protected virtual void DestroyAmendBar()
        {
            if (amendBarView != null)
			{
				UIView.Animate(0.2, () =>
				{
                    amendBarView.View.Frame = new RectangleF(0, View.Bounds.Bottom, amendBarView.View.Frame.Width, amendBarView.View.Frame.Height);
				}, () =>
				{
                    amendBarView.View.RemoveFromSuperview();
					amendBarView = null;
				});
			}
		}

		/// <summary>
		/// While the basket is open, its navigation stack's top controller counts as the visible
		/// one instead of the main stack's.
		/// </summary>
		protected override UIViewController TopViewController()
		{
			if (basketShown)
			{
				return basketNavigationController.TopViewController;
			}
			else
				return base.TopViewController();
		}


        /// <summary>
        /// Outside amend mode, requests to show or hide the bar are ignored.
        /// </summary>
        public virtual void ViewControllerShowAmendBar (bool show)
		{
            if (groceryController.IsInAmendOrderMode ())
			{
                ShowAmendOrderBar (show);
			}
		}

        /// <summary>
        /// Frames are set first: showing the bar shortens the main view, and hiding it restores
        /// full height. Hidden is written only when it would change.
        /// </summary>
        public virtual void ShowAmendOrderBar (bool show)
		{
            ResetApplicationFrames (!show);
			if (amendBarView != null && amendBarView.View.Hidden != !show)
			{
				amendBarView.View.Hidden = !show;
			}
		}

        /// <summary>
        /// The slot controller is resolved on each call. Idle refreshes the message from the chosen
        /// slot and Error switches the bar to its error state; any other state leaves the bar as it
        /// is.
        /// </summary>
        public virtual void UpdateAmendOrderMessage ()
		{
			if (amendBarView != null) 
			{
                switch (GroceryIOC.Resolve<ISlotController> ().ChosenSlotInfoState ()) 
				{
                case SlotState.Idle:
                    amendBarView.UpdateMessageOnChosenSlotUpdate();
					break;
                case SlotState.Error:
                    amendBarView.UpdateAmendBarWithErrorState();
					break;
				}
			}
		}

		/// <summary>
		/// Save is disabled when there is no basket, when the item count is zero or below, or when
		/// the guide price is exactly 0. It is enabled otherwise. Basket() may be called up to
		/// three times for one check.
		/// </summary>
		public virtual void SetSaveAmendState()
		{
			if (amendBarView != null) {
                if(GroceryIOC.Resolve<IBasketController>().Basket() == null || GroceryIOC.Resolve<IBasketController>().Basket().TotalItemsCount <= 0 || GroceryIOC.Resolve<IBasketController>().Basket().BasketGuidePrice == 0f) {
					amendBarView.EnableSaveButton (false);
				} else {
					amendBarView.EnableSaveButton (true);
				}
			}
		}

		/// <summary>
		/// Subscribed in ViewDidLoad and run on each amend-mode change. Entering amend mode
		/// attaches the save and cancel handlers and builds the bar. The bar stays hidden while the
		/// loading screen runs, and the main view is shortened only when the top grocery screen
		/// wants the bar and the grocery side menu item is selected; otherwise the bar is hidden at
		/// full height. Leaving amend mode detaches the handlers, restores full height and slides
		/// the bar away.
		/// </summary>
		protected virtual void HandleAmendOrderModeUpdated ()
		{
			GroceryIOC.Resolve<IAnalyticsController> ().TrackAmendRelatedOpertions ();
            // A mode change ends any pending save, so the flag is cleared whichever way the mode
            // went.
            waitingForSaveAmendOrder = false;
			AppDelegate.Instance().SideMenuContainerViewController.ReloadSideMenuTableViewSource();

			if (groceryController.IsInAmendOrderMode()) {
				AddAmendEventHandlers(true);
				CreateAmendBar();

				// While the splash loading screen is still up the bar stays hidden;
				// LoadingComplete decides whether to show it.
				if (loadingViewController != null && loadingViewController.loadingInitiated ()) 
				{
					ShowAmendOrderBar (false);
				}

				GroceryViewController groceryViewController = NavController.TopViewController as GroceryViewController;
				GrocerySideMenuTableViewSource groceryTableViewSource = AppDelegate.Instance().SideMenuSource() as GrocerySideMenuTableViewSource;
                // This branch shortens the frame but does not change the bar's Hidden flag.
                if (groceryTableViewSource != null && groceryViewController != null && groceryViewController.ShouldShowAmendBar() && groceryTableViewSource.IsGrocerySelected())
				{
					ResetApplicationFrames (false);
					groceryViewController.ResetTableFrameOnMovingToAmend ();
				} else {
					ShowAmendOrderBar (false);
					ResetApplicationFrames (true);
				}
			} 
			else
			{
                AddAmendEventHandlers(false);
				ResetApplicationFrames (true);
				DestroyAmendBar ();
			}
		}

		/// <summary>
		/// Attaches or detaches the six save and cancel amend events together. The flag makes
		/// repeated calls with the same value harmless.
		/// </summary>
		protected void AddAmendEventHandlers(bool addEventHandlers)
        {
            if (amendEventHandlersAdded != addEventHandlers)
            {
                if (addEventHandlers)
                {
                    groceryController.SaveAmendOrderUpdated += HandleSaveAmendOrderUpdated;
                    groceryController.SaveAmendOrderUpdateError += HandleSaveAmendOrderUpdateError;
                    groceryController.SaveAmendOrderUpdating += HandleSaveAmendOrderUpdating;

                    groceryController.CancelAmendOrderUpdated += HandleCancelAmendOrderUpdated;
                    groceryController.CancelAmendOrderUpdating += HandleCancelAmendOrderUpdating;
                    groceryController.CancelAmendOrderUpdateError += HandleCancelAmendOrderUpdateError;
                }
                else
                {
                    groceryController.SaveAmendOrderUpdated -= HandleSaveAmendOrderUpdated;
                    groceryController.SaveAmendOrderUpdateError -= HandleSaveAmendOrderUpdateError;
                    groceryController.SaveAmendOrderUpdating -= HandleSaveAmendOrderUpdating;

                    groceryController.CancelAmendOrderUpdated -= HandleCancelAmendOrderUpdated;
                    groceryController.CancelAmendOrderUpdating -= HandleCancelAmendOrderUpdating;
                    groceryController.CancelAmendOrderUpdateError -= HandleCancelAmendOrderUpdateError;
                }

                amendEventHandlersAdded = addEventHandlers;
            }
        }

		/// <summary>
		/// A save succeeded: clear the wait flag, hide the progress overlay and show a one-button
		/// confirmation.
		/// </summary>
		void HandleSaveAmendOrderUpdated (ActionResponse response)
		{
            waitingForSaveAmendOrder = false;
			ShowProgress(false, string.Empty, string.Empty);

            UIAlertView alert = new UIAlertView ("", GroceryResources.Amend_Done_Sucessfully, null, GroceryResources.OK, null);
			alert.Show ();
		}

		/// <summary>
		/// A save began: raise the wait flag and show the progress overlay with no title or
		/// message.
		/// </summary>
		void HandleSaveAmendOrderUpdating ()
		{
            waitingForSaveAmendOrder = true;
			ShowProgress (true, string.Empty, string.Empty);
		}

		/// <summary>
		/// Chooses the alert by status code. General, session and service errors get OK plus Retry,
		/// where Retry resends the save. Stock errors get a plain OK. A system-cancelled order
		/// first leaves amend mode and then shows OK. A wrong order status opens checkout instead
		/// of an alert. Any other code gets a plain OK with no handler.
		/// </summary>
		protected virtual void HandleSaveAmendOrderUpdateError(ActionResponse response)
        {
            waitingForSaveAmendOrder = false;
			ShowProgress(false, string.Empty, string.Empty);


			// Reads the code from response.ResponseVO, so the response is expected to carry one.
			int errorCode = response.ResponseVO.StatusCode;



			switch (errorCode)
			{
                case (int)GroceryAppErrors.AMEND_SAVE_FAILED_WITH_GENERAL_ERROR:
                case (int)GroceryAppErrors.AMEND_SAVE_FAILED_WITH_SESSION_EXPIRED_ERROR:
                case (int)GroceryAppErrors.AMEND_SAVE_FAILED_WITH_SERVICE_UNAVAILABLE_ERROR:
				{
                        AppDelegate.Instance().ShowOkRetryAlert(response, ApiErrorContext.SaveAmendOrder, ApplicationContext.AmendSaveAmend, HandleAlertButtonForSaveAmendOrder);
					break;
				}

                case (int)GroceryAppErrors.AMEND_SAVE_FAILED_WITH_STOCK_AVAILIABILITY_ERROR:
                    {
                        AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.SaveAmendOrder, ApplicationContext.AmendSaveAmend, HandleOkButtonPressedOfAlertForSaveAmendOrder);

                        break;
                    }

                     case (int)GroceryAppErrors.AMEND_SAVE_FAILED_WITH_ORDER_CANCELLED_BY_SYSTEM:
                    {
                        groceryController.SetAmendOrderModeFalse();
                        AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.SaveAmendOrder, ApplicationContext.AmendSaveAmend, HandleOkButtonPressedOfAlertForSaveAmendOrder);

                        break;
                    }
                     case (int)GroceryAppErrors.AMEND_SAVE_FAILED_WITH_WRONG_ORDER_STATUS:
                        {
                            var checkoutViewController = GroceryIOC.Resolve<ICheckoutViewController>();
                            // Checkout is shown inside the basket's navigation stack rather than
                            // in the main one.
                            checkoutViewController.ShowCheckoutInNavigationController (basketNavigationController, true);
                            break;
                        }

                        default:
                        {
                        AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.SaveAmendOrder, ApplicationContext.AmendSaveAmend, null);

						break;
					}
			}
		}

        /// <summary>
        /// Cancel errors use the same code set as save errors, but with no stock or wrong-status
        /// branch, so those codes fall to the plain OK alert. Retry calls CancelAmendOrder. The
        /// save wait flag is not touched here.
        /// </summary>
        void HandleCancelAmendOrderUpdateError(ActionResponse response)
        {
            ShowProgress(false, string.Empty, string.Empty);

            int errorCode = response.ResponseVO.StatusCode;

            switch (errorCode)
            {
                case (int)GroceryAppErrors.AMEND_SAVE_FAILED_WITH_GENERAL_ERROR:
                case (int)GroceryAppErrors.AMEND_SAVE_FAILED_WITH_SESSION_EXPIRED_ERROR:
                case (int)GroceryAppErrors.AMEND_SAVE_FAILED_WITH_SERVICE_UNAVAILABLE_ERROR:
                    {
                        AppDelegate.Instance().ShowOkRetryAlert(response, ApiErrorContext.CancelAmendOrder, ApplicationContext.CancelAmend, HandleAlertButtonForCancelAmendOrder);
                        break;
                    }

                    case (int)GroceryAppErrors.AMEND_SAVE_FAILED_WITH_ORDER_CANCELLED_BY_SYSTEM:
                    {
                        groceryController.SetAmendOrderModeFalse();
                        AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.CancelAmendOrder, ApplicationContext.CancelAmend, HandleOkButtonPressedOfAlertForCancelAmendOrder);

                        break;
                    }

                default:
                    {
                        AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.CancelAmendOrder, ApplicationContext.CancelAmend, null);

                        break;
                    }
            }
        }

        /// <summary>
        /// A finished cancel only hides the progress overlay; leaving amend mode is not handled
        /// here.
        /// </summary>
        void HandleCancelAmendOrderUpdated(ActionResponse response)
        {
            ShowProgress(false, string.Empty, string.Empty);
        }
      
        void HandleCancelAmendOrderUpdating()
        {
            ShowProgress(true, string.Empty, string.Empty);
        }

		/// <summary>
		/// Button index 1 resends the save; any other index does nothing more.
		/// </summary>
		void HandleAlertButtonForSaveAmendOrder (object sender, UIButtonEventArgs e)
        {
            int buttonIndex = e.ButtonIndex;
            if(buttonIndex == 1)
            {
                groceryController.SaveAmendOrder();    
            }
		}

		void HandleOkButtonPressedOfAlertForSaveAmendOrder(object sender, UIButtonEventArgs e)
		{

		}

        /// <summary>
        /// Button index 1 resends the cancel; any other index does nothing more.
        /// </summary>
        void HandleAlertButtonForCancelAmendOrder(object sender, UIButtonEventArgs e)
        {
            int buttonIndex = e.ButtonIndex;
            if (buttonIndex == 1)
            {
                groceryController.CancelAmendOrder();
            }
        }

        void HandleOkButtonPressedOfAlertForCancelAmendOrder(object sender, UIButtonEventArgs e)
        {

        }

        /// <summary>
        /// Runs on each appearance and on rotation. On iOS 7 and later the basket starts 20 points
        /// down. On the first iPad pass its width is forced to 724; after that its current width is
        /// kept. The grey-out layer moves down 20 points only on iPhone with iOS 7 or later. An
        /// open basket keeps its x, and a closed one is parked at the bounds width. For example, an
        /// iPhone at 320 x 480 on iOS 7 with the basket closed gets (320, 20, width, 460).
        /// </summary>
        protected virtual void LayoutBasketSideMenu()
		{
            float offset = 0;
			float width = basketNavigationController.View.Frame.Width;
			if (GaltatiaAppDelegate.Instance().IOSVersion >= 7.0f)
			{
                offset = 20;
			}

			if (iOSUtils.IsiPad)
			{
				if (!basketSetupComplete)
				{
					basketSetupComplete = true;
					width = BasketWidthiPad;
				}
			}

			RectangleF newGreyBounds = View.Bounds;
			if(AppDelegate.Instance().IOSVersion >= 7.0f && !iOSUtils.IsiPad)
			{
				newGreyBounds.Y = newGreyBounds.Y + 20;
			}
			greyoutView.Frame = newGreyBounds;
			basketNavigationController.View.Frame = new RectangleF(basketShown ? basketNavigationController.View.Frame.X : View.Bounds.Width, offset, width, View.Bounds.Height - offset);
		}
        /// <summary>
        /// Read from the app options in the constructor, and only on iPhone.
        /// </summary>
        bool splashScreenAnimation = false;
		/// <summary>
		/// Exists only while the splash loading screen is on top. It is torn down by
		/// LoadingComplete.
		/// </summary>
		LoadingViewController loadingViewController;
		/// <summary>
		/// Fades the loading screen out over 0.1 seconds and releases it in the completion block,
		/// but shows the quick guide at once without waiting for the fade. Because the field is
		/// cleared only in that completion block, it is still set when the amend check below reads
		/// it.
		/// </summary>
		public void LoadingComplete()
		{
			loadingViewController.WillMoveToParentViewController(null);		
			UIView.Animate(0.1, 0, UIViewAnimationOptions.CurveLinear, () => { loadingViewController.View.Alpha = 0f; },()=>{
				loadingViewController.View.RemoveFromSuperview();
				loadingViewController.RemoveFromParentViewController();
                loadingViewController.Dispose ();
				loadingViewController = null;
			});

			ShowQuickScreen();
            if (groceryController.IsInAmendOrderMode())
			{
				ShowAmendOrderBar (!loadingViewController.loadingInitiated());
			}
		}
        /// <summary>
        /// Holds the language picker as a child covering the whole view, until
        /// RemoveSelectLanguageScreen releases it.
        /// </summary>
        UINavigationController setLanguageNavController;

        /// <summary>
        /// Raises SplashScreenCompleted on every call. It then presents the quick guide modally,
        /// without animation, unless the onboarding user default is true; this container, which
        /// implements IQuickGuideDelegate, is passed to it.
        /// </summary>
        void ShowQuickScreen()
        {
            if(SplashScreenCompleted != null)
            {
                SplashScreenCompleted();
            }

            if (!NSUserDefaults.StandardUserDefaults.BoolForKey("ONBOARDING_APP_LAUNCH_FIRST_TIME"))
            {
                QuickGuideViewController quickGuideViewController = new QuickGuideViewController(this);
                PresentViewController(quickGuideViewController, false, null);
            }
        }


        /// <summary>
        /// Picks one onboarding path. On iPhone with the splash option, a loading child covers the
        /// view and LoadingComplete later shows the guide. When several languages exist and none
        /// has been chosen, a language picker child covers the view instead. Otherwise the guide is
        /// flagged for ViewDidAppear. After that it builds the grey-out layer, the gestures and the
        /// basket, in that order, so the basket is stacked above the dimming layer.
        /// </summary>
        public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			if (splashScreenAnimation && !iOSUtils.IsiPad)
			{
				loadingViewController = new LoadingViewController();
				AddChildViewController(loadingViewController);
				loadingViewController.View.Frame = View.Bounds;
				View.AddSubview(loadingViewController.View);
                loadingViewController.DidMoveToParentViewController(this);
			}
			else
			{
                bool selectedLanguage = NSUserDefaults.StandardUserDefaults.BoolForKey("Language_selected");
                var languageController = GroceryIOC.Resolve<ILanguageController >();
                if (languageController.MultipleLanguagesAvailable() && !selectedLanguage)
                {
                    setLanguageNavController = new UINavigationController();
                    AddChildViewController(setLanguageNavController);

                    setLanguageNavController.View.Frame = View.Bounds ;
                    View.AddSubview(setLanguageNavController.View);

                    setLanguageNavController.DidMoveToParentViewController(this);
                    setLanguageNavController.SetViewControllers(new UIViewController[] { new SetLanguageViewController(this)}, false);
                }
                else
            {
                showQuickGuideScreen = true;
                }
			}



			// Amend-mode and profile changes are subscribed once, here.
			groceryController.AmendOrderModeUpdated += HandleAmendOrderModeUpdated;
            groceryController.ProfileUpdated += HandleProfileUpdated;
		
			// used for greying over the menu
			greyoutView = new UIView(View.Bounds);
			greyoutView.BackgroundColor = UIColorExtensions.OverlayShadowColour();
			// Starts fully transparent. ShowBasket and the pan methods set its alpha to match the
			// basket.
			greyoutView.Alpha = 0f;
			View.AddSubview(greyoutView);

            AddPanGesture();
            AddBasketPanGesture();

            // Pans on the grey-out layer are accepted only in the left half of the screen (x below
            // 160 on a 320-wide view), and they drag the open basket closed through HandlePan.
            var gesture = new UIPanGestureRecognizer ();
            gesture.AddTarget (() => HandlePan (gesture));
            gesture.ShouldReceiveTouch += (r, t) =>
                                                 {
              if( t.LocationInView (View).X < View.Frame.Width / 2)
                  return true;
              else
                  return false;
          
          };
			
            greyoutView.AddGestureRecognizer(gesture);

			// A tap on the grey-out layer closes the basket, but the filter accepts touches only
			// while basketShown is true.
			UITapGestureRecognizer tapGreyout = new UITapGestureRecognizer();
			tapGreyout.ShouldReceiveTouch += ShouldReccieveTouch;
			tapGreyout.AddTarget(() => OnViewTapped(tapGreyout));
			greyoutView.AddGestureRecognizer(tapGreyout);


			basketNavigationController = new UINavigationController();
			AddChildViewController(basketNavigationController);


			sideBasketViewController = AppDelegate.Instance().BasketViewController();

            // The basket starts one screen width to the right, fully off screen. On iPad it is
            // also narrowed to 724.
            RectangleF newFrame = View.Bounds;
			newFrame.X = newFrame.Width;
			if (iOSUtils.IsiPad)
				newFrame.Width = BasketWidthiPad;

			basketNavigationController.View.Frame = newFrame;
			View.AddSubview(basketNavigationController.View);
           
			basketNavigationController.DidMoveToParentViewController(this);
			basketNavigationController.SetViewControllers(new UIViewController[] { sideBasketViewController }, false);
			// Lets the basket's subviews draw outside its frame.
			basketNavigationController.View.ClipsToBounds = false;

			CheckIfAppRatingIsAllowedFromLeanPlum();
		}

		/// <summary>
		/// Profile changes only refresh the side menu's table.
		/// </summary>
		void HandleProfileUpdated ()
		{
            sideMenuTableViewController.Refresh ();	
		}

        /// <summary>
        /// Swaps in a fresh basket controller from AppDelegate as the basket stack's only
        /// controller, after detaching and disposing the old one.
        /// </summary>
        public virtual void ReloadBasketViewController()
        {
            sideBasketViewController.RemoveFromParentViewController();
            sideBasketViewController.Dispose();
            sideBasketViewController = AppDelegate.Instance().BasketViewController();
            basketNavigationController.SetViewControllers(new UIViewController[] { sideBasketViewController }, false);

        }

        /// <summary>
        /// Pans on the main navigation bar are accepted only right of x = 290 in bar coordinates,
        /// and they go to HandleRightDrag.
        /// </summary>
        public void AddBasketPanGesture()
        {
            var basketGesture = new UIPanGestureRecognizer ();
            basketGesture.AddTarget (() => HandleRightDrag (basketGesture));
            basketGesture.ShouldReceiveTouch += (r, t) =>
                                                       {
              if(t.LocationInView(navController.NavigationBar).X > 290)
                  return true;
              return false; 
          };

            navController.NavigationBar.AddGestureRecognizer(basketGesture);
        }
			
        /// <summary>
        /// Acts only when the top screen is a grocery screen that shows the basket and allows
        /// drags. When signed in, Began records the start offset, Ended settles the basket open or
        /// closed from the last drag direction, and other states move the basket with the finger.
        /// When signed out, lifting the finger shows the login screen.
        /// </summary>
        public void HandleRightDrag (UIPanGestureRecognizer recognizer)
		{

            GroceryViewController groceryViewController = navController.TopViewController as GroceryViewController;
            if (groceryViewController != null && groceryViewController.ShowBasket && groceryViewController.ShouldAllowLHNDrag ())
            {
                if (groceryController.SignedIn())
                {
                    if (recognizer.State == UIGestureRecognizerState.Began)
                    {
                        GroceryIOC.Resolve<IAnalyticsController>().TrackSwipeOrTapOfScreenName("Basket", "Swipe", false);

                        StartBasketNavigationPan(recognizer.TranslationInView(navController.NavigationBar).X);
                    }
                    else if (recognizer.State == UIGestureRecognizerState.Ended)
                    {
                        ShowBasket();
                    }
                    else if (recognizer.State != UIGestureRecognizerState.Possible
                        || recognizer.State != UIGestureRecognizerState.Failed
                        || recognizer.State != UIGestureRecognizerState.Cancelled)
                    {
                        ShowBasketForOffset(recognizer.TranslationInView(navController.NavigationBar).X);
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
		}

        /// <summary>
        /// Default answer for this container, read by the left-edge touch filter; HandleDrag asks
        /// the top controller instead.
        /// </summary>
        protected virtual bool ShouldAllowLHNDrag()
        {
            return true;
        }

		/// <summary>
		/// Accepts pans only in the leftmost tenth of the navigation bar (x below 32 on a 320-wide
		/// bar) and only while ShouldAllowLHNDrag returns true.
		/// </summary>
		protected void AddPanGesture()
		{
            var gesture = new UIPanGestureRecognizer ();
            gesture.AddTarget (() => HandleDrag (gesture));
            gesture.ShouldReceiveTouch += (r, t) =>
            {
                if (ShouldAllowLHNDrag () == true)
                {
                    if (t.LocationInView (navController.NavigationBar).X < navController.NavigationBar.Frame.Width / 10)
                        return true;
                    return false;
                }

                return false;

            };

            navController.NavigationBar.AddGestureRecognizer(gesture);
		}

        /// <summary>
        /// Ends editing first to close any keyboard. It then passes the pan to the base class's
        /// side menu methods, but only while the basket is closed and the top controller allows it.
        /// </summary>
        protected void HandleDrag (UIPanGestureRecognizer recognizer)
		{
			View.EndEditing(true);
            GaltatiaViewController galtatiaVc = navController.TopViewController as GaltatiaViewController;

            if (galtatiaVc != null && !IsBasketShown() && galtatiaVc.ShouldAllowLHNDrag())
            {
                if (recognizer.State == UIGestureRecognizerState.Began)
                {
                    GroceryIOC.Resolve<IAnalyticsController>().TrackSwipeOrTapOfScreenName("LHN Drawer", "Swipe", false);
                    StartLeftNavigationPan(recognizer.TranslationInView(navController.NavigationBar).X);
                }
                else if (recognizer.State == UIGestureRecognizerState.Ended)
                {
                    EndLeftNavigationPan(recognizer.TranslationInView(navController.NavigationBar).X);
                }
                else if (recognizer.State != UIGestureRecognizerState.Possible
                    || recognizer.State != UIGestureRecognizerState.Failed
                    || recognizer.State != UIGestureRecognizerState.Cancelled)
                {
                    ShowLeftNavigationForOffset(recognizer.TranslationInView(navController.NavigationBar).X);
                }
            }
		}
		
		/// <summary>
		/// The horizontal translation on the grey-out layer is clamped to 0..1024, so dragging left
		/// holds the basket at its open position. Lifting the finger hands closing to AppDelegate's
		/// ShowBasket(false). For example, a drag of 80 on iPhone moves the basket's x to 80.
		/// </summary>
		void HandlePan(UIPanGestureRecognizer recognizer)
		{
			float offset = recognizer.TranslationInView(greyoutView).X;

			float lastOffset = 0.0f;

			if (recognizer.State == UIGestureRecognizerState.Began)
			{
				lastOffset = offset;
			}
			else if (recognizer.State == UIGestureRecognizerState.Ended)
			{
				AppDelegate.Instance().ShowBasket (false);
			}
			else if (recognizer.State != UIGestureRecognizerState.Possible
			    || recognizer.State != UIGestureRecognizerState.Failed
			    || recognizer.State != UIGestureRecognizerState.Cancelled)
			{

				if (offset < 0)
					offset = 0;
				if (offset > 1024)
					offset = 1024;

				if (offset >= 0 && offset <= 1024)
				{
					if (offset != lastOffset)
					{
						lastOffset = offset;
						HandleBasketPanning (offset);
					}
				}
			}
		}

		/// <summary>
		/// A tap on the grey-out layer always closes the basket.
		/// </summary>
		protected void OnViewTapped (UIGestureRecognizer sender)
		{
			ShowBasket(false);
		}

		/// <summary>
		/// Lets the grey-out tap through only while the basket is open.
		/// </summary>
		private bool ShouldReccieveTouch (UIGestureRecognizer gr, UITouch touch)
		{
			if (basketShown)
			{
				return true;
			}

			return false;
		}

		public override void ViewWillAppear(bool animated)
		{
			base.ViewWillAppear(animated);
			
		}

		/// <summary>
		/// Lays out the basket on each appearance. The flagged quick guide is presented here rather
		/// than in ViewDidLoad because presenting a controller needs this view to be in the window.
		/// The flag is cleared first so the guide appears once.
		/// </summary>
		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);

			LayoutBasketSideMenu();

            if (showQuickGuideScreen)
            {
                showQuickGuideScreen = false;
                ShowQuickScreen ();
            }	
		}

		/// <summary>
		/// Re-runs the basket layout so the parked or open position follows the new bounds.
		/// </summary>
		public override void WillAnimateRotation(UIInterfaceOrientation toInterfaceOrientation, double duration)
		{
			base.WillAnimateRotation(toInterfaceOrientation, duration);
			LayoutBasketSideMenu();
		}


        /// <summary>
        /// Opens the basket first so the checkout starts from the visible basket.
        /// </summary>
        public void InitiateCheckout()
        {
            ShowBasket(true);
            sideBasketViewController.InitiateCheckout();
        }

        /// <summary>
        /// Once the first-update option is true, it records the bundle version and listens for
        /// finished checkouts if rating is allowed and that has not been done yet. The setup flag
        /// is set either way. Before that option is true, it waits for option updates and runs this
        /// check again on each one.
        /// </summary>
        public void CheckIfAppRatingIsAllowedFromLeanPlum()
        {
            IAppOptions appOptions = GroceryIOC.Resolve<IAppOptions>();
            if(appOptions.GetApplicationOption(ApplicationOption.FirstUpdateEventOccurred))
            {
                if (!appRatingSetup && appOptions.GetApplicationOption(ApplicationOption.AllowAppRating))
                {
                    AppRatingHelper.UpdateAppRatingData(NSBundle.MainBundle.InfoDictionary["CFBundleVersion"].ToString());
                    GroceryIOC.Resolve<ICheckoutController>().CheckoutDone += HandleCheckoutSuccessful;
                }

                appRatingSetup = true;
            }
            else
            {
                appOptions.ApplicationOptionUpdated += HandleApplicationOptionUpdated;
            }
        }

        void HandleApplicationOptionUpdated(ApplicationOption applicationOption)
        {
            CheckIfAppRatingIsAllowedFromLeanPlum();
        }

        /// <summary>
        /// Reads the checkout threshold, counts this checkout and lets the helper decide whether
        /// the rating prompt is due.
        /// </summary>
        public void HandleCheckoutSuccessful()
        {
            int numberOfOrdersForAppRatings = GroceryIOC.Resolve<IAppOptions>().GetApplicationNumber(ApplicationNumber.CheckoutsForAppRating);
            AppRatingHelper.IncrementCheckOutsCountByOne();
            if (AppRatingHelper.ValidateToDisplayAppRatingPopup(numberOfOrdersForAppRatings))
            {
                ShowRateThisAppPopup();            
            }
        }

        /// <summary>
        /// Pops the main stack to its root (a null target resets it to the main view controller),
        /// then opens or closes the basket according to the pending ResetToBasket request, clears
        /// that request and closes the side menu if it is open.
        /// </summary>
        public virtual void ResetToHomeScreen()
        {
            PopToViewControllerInNavgiationController(navController, null);
            AppDelegate.Instance().ShowBasket(shouldResetToBasket);
            shouldResetToBasket = false;
            if (this.SideMenuVisible())
            {
                ToggleSideMenu();
            }
        }

        /// <summary>
        /// Set by ResetToBasket and used once by ResetToHomeScreen.
        /// </summary>
        bool shouldResetToBasket;

        /// <summary>
        /// The OK title is passed as the cancel button, so it has index 0; Later has index 1 and No
        /// has index 2.
        /// </summary>
        private void ShowRateThisAppPopup()
        {
            UIAlertView rateThisAppAlert = new UIAlertView(
                GroceryResources.RateTheAppTitle,
                GroceryResources.RateTheAppMessage,
                null,
                GroceryResources.RateTheAppOkButtonTitle,
                GroceryResources.RateTheAppLaterButtonTitle,
                GroceryResources.RateTheAppNoButtonTitle
            );
            rateThisAppAlert.Clicked += this.HandleRateAppAlertOptionClicked;
            rateThisAppAlert.Show();
        }

        /// <summary>
        /// No (2) records that the user declined and stores the current bundle version. OK (0)
        /// records the same and then opens the store page for the device type. Later (1) resets the
        /// checkout count so the prompt waits for the full threshold again.
        /// </summary>
        private void HandleRateAppAlertOptionClicked(object sender, UIButtonEventArgs e)
        {

            if (e.ButtonIndex == 2)
            {
                AppRatingHelper.SetNoThanksTapped(true);
                AppRatingHelper.SetReviewedAppVersionString(NSBundle.MainBundle.InfoDictionary["CFBundleVersion"].ToString());
            }
            else if (e.ButtonIndex == 0)
            {
                AppRatingHelper.SetReviewedAppVersionString(NSBundle.MainBundle.InfoDictionary["CFBundleVersion"].ToString()); 
                AppRatingHelper.SetNoThanksTapped(true);
                // Ok Take me to app store has been tapped
                if (iOSUtils.IsiPad)
                {
                    UIApplication.SharedApplication.OpenUrl(NSUrl.FromString("itms-apps://itunes.apple.com/app/idYOUR_IPAD_APP_ID"));
                }
                else
                {
                    UIApplication.SharedApplication.OpenUrl(NSUrl.FromString("itms-apps://itunes.apple.com/app/idYOUR_IPHONE_APP_ID"));
                }
            }
            else if (e.ButtonIndex == 1)
            {
                AppRatingHelper.ResetCheckOutsCountToZero();
            }
        }

        public void ResetToBasket(bool shouldResetToBasket)
        {
            this.shouldResetToBasket = shouldResetToBasket;
        }

        /// <summary>
        /// Searches from the top of the stack down and matches on the simple type name, so the
        /// match nearest the top wins and the namespace is ignored. With no match the target is
        /// null, which resets the stack to the main view controller. A null stack or type does
        /// nothing.
        /// </summary>
        public void PopToViewControllerOfTypeInNavgiationController(UINavigationController theNavigationController, Type viewControllerType)
        {
            if (theNavigationController != null)
            {
                if (viewControllerType != null)
                {
                    UIViewController theViewController = null;
                    string theControllerTypeString = viewControllerType.Name;
                    for (int index = theNavigationController.ChildViewControllers.Count() - 1; index >= 0; index--)
                    {
                        if (theNavigationController.ChildViewControllers[index].GetType().Name.Equals (theControllerTypeString))
                        {
                            theViewController = theNavigationController.ChildViewControllers[index];
                            break;
                        }
                    }

                    PopToViewControllerInNavgiationController(theNavigationController, theViewController);
                }
            }
        }

        /// <summary>
        /// Walks from just below the top controller down to the root, disposing each controller it
        /// passes that is not the target. A target found in the stack is popped to, with animation,
        /// unless it is already on top. A target not found replaces the whole stack: a null target
        /// becomes the main view controller without animation, and any other target is set with
        /// animation. For example, stack [A, B, C] with target A disposes B, finds A and pops to
        /// it.
        /// </summary>
        public void PopToViewControllerInNavgiationController(UINavigationController theNavigationController, UIViewController theViewController = null)
        {
            if (theNavigationController != null)
            {
                bool viewControllerInStack = false;
                if (theNavigationController.ChildViewControllers.Count() > 1)
                {
                    for (int index = theNavigationController.ChildViewControllers.Count() - 2; index >= 0; index--)
                    {
                        UIViewController childViewController = theNavigationController.ChildViewControllers[index];
                        if (childViewController == theViewController)
                        {
                            viewControllerInStack = true;
                            break;
                        }
                        childViewController.Dispose();
                    }
                }
                else if (theNavigationController.ChildViewControllers[0] == theViewController)
                {
                    viewControllerInStack = true;
                }

                if (!viewControllerInStack)
                {
                    if (theViewController == null)
                    {
                        theNavigationController.SetViewControllers(new[] { AppDelegate.Instance().MainViewController() }, false);
                    }
                    else
                    {
                        theNavigationController.SetViewControllers(new[] { theViewController }, true);
                    }
                }
                else
                {
                    if (theNavigationController.TopViewController != theViewController)
                    {
                        theNavigationController.PopToViewController(theViewController, true);
                    }
                }
            }
        }

        /// <summary>
        /// Showing loads a fresh overlay from the nib, after removing any overlay still fading out,
        /// and fades it in over 0.3 seconds. Hiding fades it out, and the completion block destroys
        /// it only if no new show request came in meanwhile. Repeated requests of the same kind do
        /// nothing.
        /// </summary>
        public void ShowProgress(bool show, string title, string message)
        {
            if (show)
            {
                if (!showingProgress)
                {
                    DestroyProgress();
                    progressView = (GroceryProgressView)UIViewExtensions.LoadViewFromNib("GroceryProgressView", null);
                    progressView.SetAccessibilityId ("progress_view");
                    progressView.Alpha = 0f;
                    progressView.Frame = View.Bounds;
                    View.AddSubview(progressView);
                    progressView.Initialise(title, message, false);
                    progressView.ShowProgress(true);
                    UIView.Animate(0.3, () => { 
                        progressView.Alpha = 1f;
                    });
                }
            }
            else
            {
                if (showingProgress)
                {
                    UIView.Animate(0.3, () => 
                    { 
                        progressView.Alpha = 0f; 
                    }, 
                    () => 
                    { 
                        // Added check if  the progess view is again show before DestroyProgress method is called
                        if (!showingProgress)
                        {
                            DestroyProgress(); 
                        }
                    });
                }
            }

            // The flag is updated right away so a pending fade-out completion sees the latest
            // request.
            showingProgress = show;
        }

        /// <summary>
        /// Safe to call with no overlay; it stops the overlay's progress, removes it and clears the
        /// field.
        /// </summary>
        void DestroyProgress ()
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
		/// Hook run on every ShowBasket call; it does nothing here.
		/// </summary>
		protected virtual void CheckAmendBarBasket()
		{

		}
        /// <summary>
        /// Records the request and picks the target x. Closing uses the bounds width, off screen.
        /// Opening uses 300 on iPad and 0 on iPhone, where the basket stack is first popped to any
        /// controller named BasketViewController. After a 0.3-second slide and fade, a close also
        /// stops the basket's progress and pops its stack back to the root basket controller.
        /// </summary>
        public void ShowBasket(bool show)
        {
            basketShown = show;
			CheckAmendBarBasket();

            float newX = 0;
            if (!show)
            {
                newX = View.Bounds.Width;

                GroceryIOC.Resolve<IAnalyticsController>().TrackBasketPreviousPageName();
            }
            else
            {
                if (iOSUtils.IsiPad)
                {
                    newX = BasketOffsetiPad;
                }
                else
                {
                    foreach(UIViewController viewController in basketNavigationController.ViewControllers)
                    {
                        if (viewController.GetType().Name.Equals (typeof(BasketViewController).Name))
                        {
                            basketNavigationController.PopToViewController(viewController, true);
                        }
                    }
                }

                sideBasketViewController.ShowBasketPrerequisites();
            }

            UIView.Animate(0.3, 0.0, UIViewAnimationOptions.CurveEaseInOut, () =>
            {
                basketNavigationController.View.Frame = new RectangleF(newX, basketNavigationController.View.Frame.Y, basketNavigationController.View.Frame.Width, basketNavigationController.View.Frame.Height);
                basketNavigationController.View.Alpha = !show ? 0f : 1f;
                greyoutView.Alpha = !show ? 0f : 1f;
            }, () =>
            {
                if (!show)
                {
                    sideBasketViewController.ShowProgress(false);
                    PopToViewControllerInNavgiationController(basketNavigationController, sideBasketViewController);
                }
            });
		}

		public bool IsBasketShown()
		{
			return	basketShown;
		}

        /// <summary>
        /// Settles a basket drag: the basket opens if the last movement was leftward and closes
        /// otherwise.
        /// </summary>
        public void ShowBasket()
		{
			ShowBasket(lastBasketPanOffsetLesser);
		}

		/// <summary>
		/// Seeds the previous offset with the starting one, so the direction comes from the moves
		/// that follow.
		/// </summary>
		public void StartBasketNavigationPan(float basketNavigationPanOffset)
		{
			
			lastBasketDragOffset = basketNavigationPanOffset;
			ShowBasketForOffset(basketNavigationPanOffset);
		}

		/// <summary>
		/// The offset is negative while the finger drags left, and newX = width + offset; on iPad
		/// it is held at no less than 300. Alpha reaches 1 once the drag covers a seventh of the
		/// slide width. For example, iPhone width 320 gives a divisor of -45.7, so offset -45.7
		/// gives alpha 1. The direction flag is updated only when the offset actually changed.
		/// </summary>
		public void ShowBasketForOffset(float offset)
		{
			float newX = View.Bounds.Width + offset;

			float widthToSlideOver = 0;
			if (iOSUtils.IsiPad)
			{
				widthToSlideOver = BasketOffsetiPad;
				if (newX < BasketOffsetiPad)
				{
					newX = BasketOffsetiPad;
				}
			}
			

			float alpha = (offset / ((-(View.Bounds.Width - widthToSlideOver)) / 7f));
			basketNavigationController.View.Frame = new RectangleF(newX, basketNavigationController.View.Frame.Y, basketNavigationController.View.Frame.Width, basketNavigationController.View.Frame.Height);
			basketNavigationController.View.Alpha = alpha;
			greyoutView.Alpha = alpha;

			if (lastBasketDragOffset != offset)
			{
				lastBasketPanOffsetLesser = offset < lastBasketDragOffset;
				lastBasketDragOffset = offset;
			}
		}

		
		/// <summary>
		/// Takes an offset of 0..1024 from HandlePan and places the basket at offset plus the iPad
		/// rest position. Alpha only drops below 1 in the last seventh of the slide. For example,
		/// at width 320 an offset of 0 gives 7, 274 gives about 1 and 320 gives 0.
		/// </summary>
		public void HandleBasketPanning(float offset)
		{
			float widthToSlideOver = 0;
			if (iOSUtils.IsiPad)
			{
				widthToSlideOver = BasketOffsetiPad;
			}


			float alpha = ((View.Bounds.Width - widthToSlideOver - offset) / ((View.Bounds.Width - widthToSlideOver) / 7));
			basketNavigationController.View.Frame = new RectangleF(offset + widthToSlideOver, basketNavigationController.View.Frame.Y, basketNavigationController.View.Frame.Width, basketNavigationController.View.Frame.Height);
			greyoutView.Alpha = alpha;
			basketNavigationController.View.Alpha = alpha;
		}


        /// <summary>
        /// Places the view over the whole bounds, on top of all current subviews.
        /// </summary>
        public void ShowViewFullScreen(UIView view)
        {
            view.Frame = View.Bounds;
            View.AddSubview(view);
        }

        /// <summary>
        /// A swipe that opens the side menu is recorded as an analytics event.
        /// </summary>
        protected override void SideMenuPulledOpen ()
        {
            GroceryIOC.Resolve<IAnalyticsController>().TrackSwipeOrTapOfScreenName("LHN Drawer", "Swipe", false);
        }

        /// <summary>
        /// A side menu tap from the home page is tracked only on iPad.
        /// </summary>
        protected override void SideMenuOpened()
        {
            if (iOSUtils.IsiPad)
            {
                GroceryIOC.Resolve<IAnalyticsController>().TrackTapLHNFromHomePage();
            }
        }

        protected override void SideMenuClosed()
        {

        }

        /// <summary>
        /// Dismisses the quick guide, then starts a timer whose event runs the automatic sign-in
        /// for a returning user.
        /// </summary>
        public void QuickGuideViewDone()
        {
            DismissViewController (true, null);

			TaskTimer signInTimer = new TaskTimer (1000);
			signInTimer.TimerEvent += LaunchSignIn;
			signInTimer.Start ();
        }

		public void LaunchSignIn(object sender , EventArgs e)
		{
            AppDelegate.Instance().DoAutoLoginForOldUser();
		}

        #region ISetLanguageDelegate 

        /// <summary>
        /// Stores the language flag after removing the picker and showing the quick guide, so later
        /// launches skip the picker in ViewDidLoad.
        /// </summary>
        public void SetLanguageViewDone()
        {
            RemoveSelectLanguageScreen();
            ShowQuickScreen();

            NSUserDefaults.StandardUserDefaults.SetBool(true, "Language_selected");
            NSUserDefaults.StandardUserDefaults.Synchronize();
        }

        /// <summary>
        /// Fades the picker out over 0.1 seconds and releases it in the completion block. The reset
        /// to the home screen happens at once when several languages are available.
        /// </summary>
        public void RemoveSelectLanguageScreen()
        {
            setLanguageNavController.WillMoveToParentViewController(null);        
            UIView.Animate(0.1, 0, UIViewAnimationOptions.CurveLinear, () => { setLanguageNavController.View.Alpha = 0f; },()=>{
                setLanguageNavController.View.RemoveFromSuperview();
                setLanguageNavController.RemoveFromParentViewController();
                setLanguageNavController.Dispose ();
                setLanguageNavController = null;
            });

            var  languageController = GroceryIOC.Resolve<ILanguageController>();
            if (languageController.MultipleLanguagesAvailable())
            {
                ResetToHomeScreen();
            }
                
        }
        #endregion
        /// <summary>
        /// Safe to call with no overlay present; Dispose relies on this.
        /// </summary>
        public void RemoveOverlay()
        {
            if (overlayForSearch != null)
            {
                overlayForSearch.RemoveFromSuperview();
                overlayForSearch.Dispose();
                overlayForSearch = null;
            }
        }

        /// <summary>
        /// Adds a 10%-black layer over the whole view. It is created only once, however often this
        /// is called.
        /// </summary>
        public void AddOverlay()
        {
            if (overlayForSearch == null)
            {
                overlayForSearch = new UIView(View.Bounds);
                overlayForSearch.Alpha = 0.1f;
                overlayForSearch.BackgroundColor = UIColor.Black;
                View.AddSubview(overlayForSearch);
            }
        }

        /// <summary>
        /// The search overlay is released only on an explicit dispose, before the base class cleans
        /// up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                RemoveOverlay();
            }
            base.Dispose(disposing);
        }
    }
}
