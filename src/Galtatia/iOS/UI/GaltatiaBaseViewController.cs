/*
 * Provides the shared base for app screens. On load it sets the logo title view, styles the
 * navigation bar per iOS version, subscribes to network availability changes and shows an error
 * panel at once if offline. A single errorPanelView is created lazily by
 * ShowErrorPanelWithMessage, kept at full width by the appearance and layout callbacks, and
 * removed by HideErrorPanel or Dispose. A flag tracks the network handler, so the subscribe in
 * ViewDidLoad and the unsubscribe in Dispose each take effect at most once.
 */
using System;
using System.Drawing;
using MonoTouch.UIKit;
using MonoTouch.Foundation;
using CCube.Core.ActionVOs;
using CCube.Core.Logger;
using CCube.IOS.Core;
using CCube.Core.Common;
using Galtatia.Common.PlatformServices;
using Galtatia.iOS.Utils;
using Galtatia.Common.Resources;

namespace Galtatia.iOS.UI
{
    public class GaltatiaBaseViewController : IOSViewController
	{	
		protected UIButton leftNavigationButton;
		/// <summary>
		/// Holds the one panel this controller shows; null means no panel is on screen, and every
		/// show, hide and layout path checks it.
		/// </summary>
		protected BaseErrorPanelView errorPanelView;
		
		//Default Colours
		
		protected UIColor DefaultNavigationTextColour = UIColorExtensions.GaltatiaBlue ();
        protected UIColor DefaultNavigationTextSelectedColour = UIColorExtensions.GaltatiaGrey();
		protected UIColor DefaultNavigationBackgroundColour = UIColorExtensions.NavBarColour ();
		//Default Images
		
		protected string DefaultNavigationBackgroundImage = "Galtatia.UI/TitleBar/header_background.png";
		protected string DefaultNavigationLogoImage = "Galtatia.UI/TitleBar/header_galtatia_logo.png";
		protected string DefaultNavigationLogoiPadImage = "Galtatia.UI/TitleBar/galtatia_logo_ipad.png";
		protected string DefaultNavigationMenuButtonImage = "Galtatia.UI/TitleBar/header_btn_menu.png";
		protected string DefaultNavigationBackButtonImage = "Galtatia.UI/TitleBar/header_btn_back.png";
		protected string DefaultNavigationCloseButtonImage = "Galtatia.UI/TitleBar/navbar_button_x.png";
		
		/// <summary>
		/// A subclass can set this false before ViewDidLoad to skip setting the logo title view.
		/// </summary>
		protected bool ShowLogo = true;
		
		public GaltatiaBaseViewController (string nibName, NSBundle bundle) : base (nibName, bundle)
		{
		}
		
		public GaltatiaBaseViewController (ActionResponse response, string nibName, NSBundle bundle) : base (response, nibName, bundle)
		{
		}
		#region IDisposable

		protected override void Dispose(bool disposing)
		{
			// The base is disposed first; afterwards, when disposing, the network handler is
			// detached and any panel is removed and disposed.
			base.Dispose(disposing);


				
			if (disposing)
			{
				// Does nothing if ViewDidLoad never ran, because the flag check skips removal when
				// no handler was added.
				AddNetworkEventHandlers (false);

				if (errorPanelView != null) 
				{
					errorPanelView.RemoveFromSuperview ();
					errorPanelView.Dispose ();
					errorPanelView = null;
				}

			}
		}
		#endregion

        #region Notification
        protected void SetPreferedPopoverSize(SizeF size)
        {
            // iOS 7 and later use PreferredContentSize; earlier versions use
            // ContentSizeForViewInPopover.
            if(GaltatiaAppDelegate.Instance().IOSVersion >= 7f)
                PreferredContentSize = size;
            else
                ContentSizeForViewInPopover = size;
        }
        #endregion
		#region Initialise
		
		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			string imageName;
			if(ShowLogo)
			{
				imageName	= DefaultNavigationLogoImage;
				// iPad replaces the phone logo with its own image.
				if(iOSUtils.IsiPad)
				{
					imageName = DefaultNavigationLogoiPadImage;
				}

				NavigationItem.TitleView = new UIImageView (UIImage.FromBundle (imageName));
			}
			
			
			// On iOS 7 and later the view is laid out below the bars rather than extending
			// underneath them.
			if(GaltatiaAppDelegate.Instance().IOSVersion >= 7f)
			    EdgesForExtendedLayout = UIRectEdge.None;
			
			#region Add Network Reachability Event handlers

			AddNetworkEventHandlers (true);

			#endregion

			// iOS 7 and later get an opaque bar tinted with the default colour; older versions get
			// the background image instead. Both branches skip styling when the controller has no
			// navigation controller.
			if(GaltatiaAppDelegate.Instance().IOSVersion >= 7f)
			{
				
				if (NavigationController != null) {
					NavigationController.NavigationBar.Translucent = false;
					NavigationController.NavigationBar.BarTintColor =DefaultNavigationBackgroundColour;
				}
				
			}
			else
			{
				
				if (NavigationController != null) {
					NavigationController.NavigationBar.SetBackgroundImage (UIImage.FromBundle (DefaultNavigationBackgroundImage), UIBarMetrics.Default);
				}
			}
			


			// Check whether the app is online.
			if (!NetworkServiceManager.Instance.NetworkAvailable)
			{
				// Not animated on load, so the panel is placed at y 0 instead of sliding in.
				ShowNetworkUnavailableErrorPanel (false);
			}
			
			
			// A subclass adds a right bar item by overriding RightButton; the default null adds
			// nothing.
			UIButton rightButton = RightButton ();
			if(rightButton != null)
			{
				SetRightButton (rightButton);
			}
		}

		protected void SetRightButton(UIView rightView)
		{
			// The fixed space is placed before the custom view and, on iOS 7 and later, given a
			// negative width (-6 on iPad, -11 otherwise) that shifts the custom view toward the
			// bar edge; before iOS 7 its width stays at the default.
			UIBarButtonItem negativeBarButtonItem = new UIBarButtonItem(UIBarButtonSystemItem.FixedSpace);
			
			if(GaltatiaAppDelegate.Instance().IOSVersion >= 7f)
    		{
				if(iOSUtils.IsiPad)
				negativeBarButtonItem.Width = -6;
				else
				negativeBarButtonItem.Width = -11;
    		}
			
			
			NavigationItem.SetRightBarButtonItems (new UIBarButtonItem[] {negativeBarButtonItem, new UIBarButtonItem (rightView)}, true);
		}


		protected void SetLeftButton(UIView leftView)
		{
			// Same spacing rule as SetRightButton, applied to the left items.
			UIBarButtonItem negativeBarButtonItem = new UIBarButtonItem(UIBarButtonSystemItem.FixedSpace);
			
			if(GaltatiaAppDelegate.Instance().IOSVersion >= 7f)
    		{
				if(iOSUtils.IsiPad)
					negativeBarButtonItem.Width = -6;
				else
					negativeBarButtonItem.Width = -11;
    		}
			
			
			NavigationItem.SetLeftBarButtonItems (new UIBarButtonItem[] {negativeBarButtonItem, new UIBarButtonItem (leftView)}, true);
		}

		public virtual UIButton RightButton()
		{
			return null;
		}
        #endregion
        

        
		
		public override void ViewDidUnload ()
		{
			base.ViewDidUnload ();

		}
		
		public override bool ShouldAutorotateToInterfaceOrientation (UIInterfaceOrientation toInterfaceOrientation)
		{
			// iPad allows only the two landscape orientations and other devices only portrait;
			// GetSupportedInterfaceOrientations below repeats this rule for the mask-based API.
			if (iOSUtils.IsiPad)
				return 	toInterfaceOrientation == UIInterfaceOrientation.LandscapeLeft || 
					   	toInterfaceOrientation == UIInterfaceOrientation.LandscapeRight;
		       else
				return 	toInterfaceOrientation == UIInterfaceOrientation.Portrait;
		}
		        public override UIInterfaceOrientationMask GetSupportedInterfaceOrientations ()
        {
              if (iOSUtils.IsiPad)
				  return UIInterfaceOrientationMask.Landscape;
			  else
				return UIInterfaceOrientationMask.Portrait;
        }
     

		#region UI Events

		/*
		This method will ensure that the error message view will always be on top (Z-Order) of the views.
		*/
		protected void CheckNetworkPanel()
		{
			if (errorPanelView != null) 
			{
				this.View.BringSubviewToFront (errorPanelView);
			}
		}		
		
		#endregion
		
		
		/// <summary>
		/// Whether the network unavailable error panel should be shown.
		/// </summary>
		protected virtual bool ShouldShowNetworkErrorPanel ()
		{
			// Returning false from an override stops ShowNetworkUnavailableErrorPanel from showing
			// the offline panel, including the one from ViewDidLoad; HideErrorPanel is not
			// affected.
			return true;
		}
		
		public override void ViewWillAppear(bool animated)
		{
			base.ViewWillAppear(animated);
			
			if (errorPanelView != null) 
			{
				// Keeps the panel's current X but pins it to the top and stretches it to the
				// view's width, then lays out its text again.
				RectangleF newFrame = new RectangleF (errorPanelView.Frame.X ,0, this.View.Bounds.Width, errorPanelView.Frame.Height);
				errorPanelView.Frame = newFrame;
				
				errorPanelView.LayoutString(false);
			}

		}
		
		public override void ViewWillLayoutSubviews()
		{
			base.ViewWillLayoutSubviews();

			// This can be called before ViewWillAppear if we are moving from split to single view.
			if (errorPanelView != null)
			{
				// Unlike ViewWillAppear, this also resets X to 0.
				errorPanelView.Frame = new RectangleF (0, 0, this.View.Bounds.Width, errorPanelView.Frame.Height);
				errorPanelView.LayoutString(false);
			}			
		}
		#region Error Panel Code
		public void ShowNetworkUnavailableErrorPanel(bool animated = true)
		{
			if(ShouldShowNetworkErrorPanel())
			{
				ShowErrorPanelWithMessage(CommonResources.GALTATIA_UI_NETWORK_UNAVAILABLE, animated);
			}
		}
		
		public virtual void ShowErrorPanelWithMessage (string message, bool animated = true)
		{
			// Only one panel exists per controller: a later call just changes the message of the
			// existing panel, without animation.
			if(errorPanelView == null)
			{
				float panelYOffset = 0;
				// The factory receives this controller's view; the panel it returns supplies the
				// height used below.
				errorPanelView = ErrorPanelManager.Instance().ErrorPanelFactory.CreateErrorPanel(this.View);
				
				if (animated)
				{
					// An animated panel starts fully above the view, for example a 44-point-high
					// panel at y -44, then slides to y 0 over 0.3 seconds.
					panelYOffset = -errorPanelView.Frame.Height;
				}

				// Configure collection errorPanelView properties.
				errorPanelView.Frame = new RectangleF (0, panelYOffset, this.View.Bounds.Width, errorPanelView.Frame.Height);
				errorPanelView.Initialise(message);
				// Add errorPanelView.
				this.View.AddSubview(errorPanelView);
			
				if(animated)
				{
					UIView.Animate(0.3, delegate{errorPanelView.Frame = new RectangleF(0, 0, errorPanelView.Frame.Width, errorPanelView.Frame.Height);});
				}
			}
			else
			{
				errorPanelView.UpdateMessage(message);
			}
		}

		public void HideErrorPanel(bool animated)
		{
			if(errorPanelView != null)
			{
				// An animated hide slides the panel up by its own height over 0.3 seconds and
				// removes it in the completion block, so errorPanelView stays set until the slide
				// ends.
				if (animated) 
				{
					UIView.Animate (0.3, 
					               delegate 
					               {
									errorPanelView.Frame = new RectangleF (0, -errorPanelView.Frame.Height, errorPanelView.Frame.Width, errorPanelView.Frame.Height);
								}, 
					               delegate 
					               {
									RemoveErrorPanelView ();
								});
				} 
				else 
				{
					RemoveErrorPanelView ();
				}
			}
		}
		
		private void RemoveErrorPanelView ()
		{
			// Null-checked so that a repeated hide, or a completion that runs after the panel is
			// gone, does nothing.
			if (errorPanelView != null) 
			{
				errorPanelView.RemoveFromSuperview ();
				errorPanelView.Dispose ();
				errorPanelView = null;
			}
		}
		#endregion



		#region Network event handling

		// Tells us whether we have currently attached network event handlers.
		private bool networkEventsAdded = false;

		/*
		 * Allows us to attach and remove network event handlers.
		 * */
		private void AddNetworkEventHandlers(bool addHandlers)
		{
			// Acts only when the requested state differs from the current one, so repeated adds
			// cannot subscribe twice and a remove with nothing added leaves the event alone.
			if (networkEventsAdded != addHandlers) 
			{
				if (addHandlers)
				{
					NetworkServiceManager.Instance.NetworkAvailabilityUpdated += HandleNetworkAvailabilityUpdated;
				}
				else
				{
					NetworkServiceManager.Instance.NetworkAvailabilityUpdated -= HandleNetworkAvailabilityUpdated;
				}

				networkEventsAdded = addHandlers;
			}
		}

		/*
		 * Called when network availability changes.
		 * */
		protected virtual void HandleNetworkAvailabilityUpdated(bool available)
		{
			// Check whether the app is online.
			if (!available) 
			{
				// Going offline shows the panel with the default animation; coming back online
				// slides it away.
				ShowNetworkUnavailableErrorPanel ();
			} else {
				HideErrorPanel(true);
			}
		}

		#endregion



	}
}
