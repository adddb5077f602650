/*
 * Hosts the app's main navigation stack as a child controller and layers modal screens over it,
 * keeping them in a last-in-first-out list. ShowModalViewController wraps the given screen in a
 * new GaltatiaNavigationController and pushes it onto that list. On iPad it either centers the
 * modal at a given size over a dimming mask or fills the view; on other devices it presents the
 * modal from the deepest presented controller. CloseModalViewController pops the newest entry,
 * fades it out or dismisses it, restores the main title style and raises ModalClosed. ViewDidLoad
 * must run first, because it creates the main navigation controller and the iPad mask that both
 * methods use.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

using MonoTouch.UIKit;
using MonoTouch.Foundation;

using Galtatia.iOS.Utils;

namespace Galtatia.iOS.UI
{
	public class GaltatiaContainerViewController : UIViewController
	{
		/// <summary>
		/// Starts with an empty handler so CloseModalViewController can raise it with no
		/// subscribers; it fires on every close call, even when no modal was open.
		/// </summary>
		public EventHandler ModalClosed = delegate{};
		protected UINavigationController navController;
		/// <summary>
		/// Open modals, oldest first; the last entry is the visible one, read by ModalNavController
		/// and removed by CloseModalViewController.
		/// </summary>
		protected List<GaltatiaNavigationController> modalNavControllersStack;
		private static int iPadModalYCoord = 84;
		protected UIPopoverController popover;
		public UIView popoverMask;
		public UITextAttributes defaultTitleTextAttribute;
		/// <summary>
		/// When false, taps on the iPad mask no longer close the top modal.
		/// </summary>
		public bool canDismissModal;
		/// <summary>
		/// Lets ViewWillLayoutSubviews size the mask only on the first layout pass.
		/// </summary>
		private bool setPopoverMaskFrame;

		public GaltatiaContainerViewController () : base()
		{
			canDismissModal = true;
			setPopoverMaskFrame = true;
			modalNavControllersStack = new List<GaltatiaNavigationController>();
		}
		
		public GaltatiaContainerViewController (String nibName, NSBundle bundle) : base(nibName, bundle)
		{
			canDismissModal = true;
			setPopoverMaskFrame = true;
			modalNavControllersStack = new List<GaltatiaNavigationController>();
		}
		
		
		// Common view controller an app will inherit from
		public virtual UINavigationController NavController
		{
			get { return navController; }
		}

		// Modal view controller an app will inherit from	
		public UINavigationController ModalNavController
		{
			// Null when no modal is open, so callers must check before use.
			get { if (modalNavControllersStack.Count > 0) return modalNavControllersStack[modalNavControllersStack.Count - 1]; else return null; }
		}
		
		public UIPopoverController Popover
		{
			get { return popover; }
		}

		protected override void Dispose (bool disposing)
		{
			CCube.Core.Common.CoreContext.CoreContextManager.Logger.LogTrace("GaltatiaViewController::Dispose");
			base.Dispose (disposing);
			CCube.Core.Common.CoreContext.CoreContextManager.Logger.LogTrace("GaltatiaViewController::Dispose");
		}
		
		/// <summary>
		/// Vertical position of centered iPad modals: the base value on iOS 7 and later, 20 points
		/// less on earlier versions.
		/// </summary>
		public static int iPadModalY()
		{
			if (GaltatiaAppDelegate.Instance().IOSVersion >= 7f)
				return iPadModalYCoord;//84;
			else
				return iPadModalYCoord-20;//64;
		}
		
		public override void ViewDidLoad ()
		{			
			base.ViewDidLoad ();
			
			navController = new UINavigationController();
			
			// Captured before ApplyCustomNavigation overwrites the shared appearance, so
			// RemoveCustomNavigation can restore the system title style.
			defaultTitleTextAttribute = UINavigationBar.Appearance.GetTitleTextAttributes();
			
			ApplyCustomNavigation();
			
			// Child containment order: add as child, insert its view, then notify it with
			// DidMoveToParentViewController.
			AddChildViewController(navController);
			
			View.AddSubview(navController.View);
			navController.DidMoveToParentViewController(this);
			
			
			// The app delegate's main screen becomes the single root of the main stack.
			SelectViewController(GaltatiaAppDelegate.Instance().MainViewController());

			if (GaltatiaAppDelegate.Instance().IOSVersion >= 6f)
			{
				UINavigationBar.Appearance.ShadowImage = new UIImage();
			}
			
			if (iOSUtils.IsiPad)
			{	
				// The first ViewWillLayoutSubviews pass resets this frame to the view's bounds;
				// the mask stays hidden until a sized iPad modal is shown.
				popoverMask = new UIView(new RectangleF(0, 0, View.Bounds.Height, View.Bounds.Width));
				popoverMask.BackgroundColor = UIColorExtensions.OverlayShadowColour();
				View.AddSubview(popoverMask);
				popoverMask.Hidden = true;
				
				var singleFingerTap = new UITapGestureRecognizer();
				// A tap on the mask closes the top modal only when dismissal is allowed and that
				// modal has not pushed further screens. If the top screen's base type is exactly
				// GaltatiaModalViewController, that screen's ModalClosed runs first.
				singleFingerTap.AddTarget(() => 
				{
					if (canDismissModal)
					{
						if (ModalNavController.ViewControllers.Length == 1)
						{
							if (ModalNavController.TopViewController.GetType().BaseType == typeof(GaltatiaModalViewController))
							{
								(ModalNavController.TopViewController as GaltatiaModalViewController).ModalClosed();
							}

							CloseModalViewController();
						}
					}
				});
				
				popoverMask.AddGestureRecognizer(singleFingerTap);
			}
		}
		
		public override void ViewWillLayoutSubviews ()
		{			
			base.ViewWillLayoutSubviews ();
			
			// Runs once: the flag is cleared here, so later layout passes leave the mask frame
			// untouched.
			if (iOSUtils.IsiPad && setPopoverMaskFrame)
			{
				setPopoverMaskFrame = false;
				popoverMask.Frame = new RectangleF(0, 0, View.Bounds.Width, View.Bounds.Height);
			}
		}
		
		public override void ViewDidAppear (bool animated)
		{			
			base.ViewDidAppear (animated);
			
			if (iOSUtils.IsiPad)
			{
				// Need this to get the scanner to work
				navController.View.Frame = View.Bounds;
			}
		}
		
		public virtual void ApplyCustomNavigation()
		{
			// Title style shared by every navigation bar through the appearance proxy: custom
			// colour, bold 23-point font and a zero-offset white shadow.
			UITextAttributes title = new UITextAttributes();
			title.TextColor = UIColorExtensions.GaltatiaTitleTextColour();
			title.TextShadowOffset = new UIOffset(0, 0);
			title.TextShadowColor = UIColor.White;
			title.Font = UIFontExtensions.GaltatiaBoldFont(23f);
			UINavigationBar.Appearance.SetTitleTextAttributes(title);			
		}
		
		/// <summary>
		/// Sets the same title style as ApplyCustomNavigation; it is called when a modal opens, so
		/// overriding it changes only the style used for modals.
		/// </summary>
		public virtual void ApplyModalCustomNavigation()
		{
			UITextAttributes title = new UITextAttributes();
			title.TextColor = UIColorExtensions.GaltatiaTitleTextColour();
			title.TextShadowOffset = new UIOffset(0, 0);
			title.TextShadowColor = UIColor.White;
			title.Font = UIFontExtensions.GaltatiaBoldFont(23f);
			UINavigationBar.Appearance.SetTitleTextAttributes(title);			
		}
		
		public virtual void RemoveCustomNavigation()
		{
			// Restores the title style captured by the app delegate's container controller in its
			// ViewDidLoad, which need not be this instance.
			UINavigationBar.Appearance.SetTitleTextAttributes(GaltatiaAppDelegate.Instance().ContainerViewController.defaultTitleTextAttribute);
		}
		
		public virtual void SelectViewController(UIViewController vc)
		{
			// Replaces the whole main stack with vc, without animation; navController exists only
			// after ViewDidLoad.
			navController.SetViewControllers(new UIViewController[]{ vc }, false);
		}

		public virtual void ShowModalViewController (UIViewController vc, bool animated = false, bool iPhoneAppiniPad = false)
		{
			// SizeF.Empty selects the full-screen iPad branch or, off iPad, plain presentation.
			ShowModalViewController(vc, animated, SizeF.Empty, iPhoneAppiniPad);
		}

		public virtual void ShowModalViewController (UIViewController vc, bool animated, SizeF popoverSize, bool iPhoneAppiniPad = false)
		{
            CCube.Core.Common.CoreContext.CoreContextManager.Logger.LogMessage(CCube.Core.Logger.LogTypes.eUIActivity, CCube.Core.Logger.LogLevels.eVerbose, "ShowModalViewController");
			ApplyModalCustomNavigation();
			
			// Each modal gets its own navigation controller so it can push screens. It joins the
			// stack before display, so ModalNavController already returns it.
			GaltatiaNavigationController modalNavController = new GaltatiaNavigationController();
			modalNavController.SetViewControllers(new UIViewController[]{ vc }, false);
			modalNavControllersStack.Add(modalNavController);
			
			// Sized iPad modal: a card centered horizontally at iPadModalY over the dimming mask.
			if (iOSUtils.IsiPad && popoverSize != SizeF.Empty) 
			{
				// AddSubview moves the existing mask above every other subview, including earlier
				// modals.
				View.AddSubview(popoverMask);
				popoverMask.Hidden = false;
				popoverMask.Alpha = 0; 
				modalNavController.View.Layer.CornerRadius = 3f;
				modalNavController.View.ClipsToBounds = true;
				// For example, bounds width 1024 and popover width 540 give x = 512 - 270 = 242.
				RectangleF finalRect = new RectangleF(View.Bounds.Width/2 - popoverSize.Width/2, iPadModalY(), popoverSize.Width, popoverSize.Height);
				
				AddChildViewController(modalNavController);
				if(animated)
				{
					RectangleF startRect = finalRect;
					// Animated entry starts just below the bottom edge and slides up to finalRect
					// while the mask fades in.
					startRect.Y = View.Bounds.Height;
					modalNavController.View.Frame = startRect;
					                                  
					View.AddSubview(modalNavController.View);
					UIView.Animate(0.5, 0, UIViewAnimationOptions.CurveEaseInOut, () => 
                       { 
							// Animate view appearing
							modalNavController.View.Frame = finalRect;
							popoverMask.Alpha = 1; 
						}, () => 
						{
							// Set background shadow
							modalNavController.View.BackgroundColor = UIColorExtensions.OverlayShadowColour();
							modalNavController.DidMoveToParentViewController(this);
							// MonitorKeyboard records the current frame as the one to restore
							// after the keyboard, so it runs only once the view sits at finalRect.
							modalNavController.MonitorKeyboard();
						}
					);
				}
				else
				{
					popoverMask.Alpha = 1; 
					View.AddSubview(modalNavController.View);
					modalNavController.View.Frame = finalRect;
					modalNavController.View.BackgroundColor = UIColorExtensions.OverlayShadowColour();
					modalNavController.DidMoveToParentViewController(this);

					modalNavController.MonitorKeyboard();
				}					
			}
			else if (iOSUtils.IsiPad || iPhoneAppiniPad)
			{
				// Set modal view controller to be full screen
				modalNavController.View.Frame = new RectangleF(View.Bounds.X, 0, View.Bounds.Width, View.Bounds.Height);
				modalNavController.View.BackgroundColor = UIColorExtensions.OverlayShadowColour();
				
				AddChildViewController(modalNavController);
				// Slides up from below only when stacked on another modal and animated; the first
				// full-screen modal appears at once.
				if (modalNavControllersStack.Count > 1 && animated == true)
				{
					modalNavController.View.Frame = new RectangleF(0, modalNavController.View.Frame.Height, modalNavController.View.Frame.Width, modalNavController.View.Frame.Height);
					
					View.AddSubview(modalNavController.View);
					UIView.Animate(0.5, 0, UIViewAnimationOptions.CurveEaseInOut, () => { modalNavController.View.Frame = new RectangleF(0, 0, modalNavController.View.Frame.Width, modalNavController.View.Frame.Height); }, () => {});
				}
				else
					View.AddSubview(modalNavController.View);
				
				modalNavController.DidMoveToParentViewController(this);
			}
			else
			{
				// Presents from the deepest controller already presented above the main stack, so
				// nested modals stack up. Presentation here is always animated, whatever the
				// animated argument.
				UIViewController presenter = NavController;
				while (presenter.PresentedViewController != null)
					presenter = presenter.PresentedViewController;
				presenter.PresentViewController(modalNavController, true, null);
			}
		}

		public virtual void CloseModalViewController (bool iPhoneAppiniPad = false)
		{
            CCube.Core.Common.CoreContext.CoreContextManager.Logger.LogMessage(CCube.Core.Logger.LogTypes.eUIActivity, CCube.Core.Logger.LogLevels.eVerbose, "CloseModalViewController");
			// Restores the main title style before anything else, even when no modal is open.
			ApplyCustomNavigation();
			
			if (modalNavControllersStack.Count > 0)
			{
				// The newest modal is popped first, so the stack already ends at its successor
				// when the completion below runs.
				GaltatiaNavigationController modalNavController = modalNavControllersStack[modalNavControllersStack.Count - 1];
				modalNavControllersStack.RemoveAt(modalNavControllersStack.Count - 1);

                // Child controllers are disposed right away, while the view is still fading out.
                foreach(UIViewController tvc in modalNavController.ChildViewControllers)
                {
                    tvc.Dispose();
                }
                
				if (iOSUtils.IsiPad || iPhoneAppiniPad)
				{
					bool allModalsRemoved = false;
					// Animate modal view controller closing
					modalNavController.WillMoveToParentViewController(null);
					
					// The controller that becomes visible: the next modal down, or the main
					// stack's top screen when this was the last modal.
					UIViewController top = null;
					if (modalNavControllersStack.Count > 0)
					{
						top = modalNavControllersStack[modalNavControllersStack.Count - 1];	
					}
					else 
					{
						allModalsRemoved = true;
						top = TopViewController();
					}
					
					UIView.Animate(0.2, 0, UIViewAnimationOptions.CurveEaseInOut, () => 
						               { 
										// The mask fades only when the last modal closes, and not
										// for iPhone apps on iPad.
										if (allModalsRemoved && !iPhoneAppiniPad)
											popoverMask.Alpha = 0;
											
										modalNavController.View.Alpha = 0; 
									}, 
						() => 
						{
							// Read at completion time, so a modal opened during the 0.2 second
							// fade keeps the mask shown.
							bool cleanupMask = modalNavControllersStack.Count <= 0;
							
							modalNavController.View.RemoveFromSuperview();
							modalNavController.RemoveFromParentViewController();
							                     
							if (cleanupMask && !iPhoneAppiniPad)
							{
								popoverMask.Hidden = true;							
							}
							else if (!cleanupMask)
							{
								// NOTE: not always new top top in view hierarchy think of nested modals!
								View.BringSubviewToFront(modalNavControllersStack[modalNavControllersStack.Count - 1].View);
							}
							
							
						});
					
					// Tells the revealed controller it has appeared immediately, before the fade
					// finishes.
					top.BeginAppearanceTransition(true, false);
					top.EndAppearanceTransition();					
				}
				else
					modalNavController.DismissViewController(true, null);
			}
			
			ModalClosed(this, null);

			// Garbage collect to release any UIView items
			System.GC.Collect();
		}
		
		/// <summary>
		/// Screen that receives appearance callbacks when the last modal closes; subclasses may
		/// override it.
		/// </summary>
		protected virtual UIViewController TopViewController()
		{
			return navController.TopViewController;	
		}
		
		// iPhone / iPad / iPhone app on iPad 
		public override void WillAnimateRotation (UIInterfaceOrientation toInterfaceOrientation, double duration)
		{
			base.WillAnimateRotation (toInterfaceOrientation, duration);
		}
		
		// iPhone / iPad / iPhone app on iPad
		public override void DidRotate (UIInterfaceOrientation fromInterfaceOrientation)
		{
			base.DidRotate (fromInterfaceOrientation);
		}
		
		// iPhone
		public override UIInterfaceOrientationMask GetSupportedInterfaceOrientations ()
		{
			// iPad keeps this container in landscape and other devices in portrait.
			if (iOSUtils.IsiPad)
				return UIInterfaceOrientationMask.Landscape;
			else
				return UIInterfaceOrientationMask.Portrait;
		}
	}
}
