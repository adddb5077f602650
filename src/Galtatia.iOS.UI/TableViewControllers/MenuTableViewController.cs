/*
 * Runs the side menu: a table whose source comes from the app delegate, with a user cell laid over
 * its top. Taps on the close and shadow panels, pans that end, and the close button all call the
 * container controller's ToggleSideMenu. During a pan the whole view first follows the finger to
 * the left. The user cell is created in ViewDidLoad, so Refresh, tapView and ViewDidLayoutSubviews
 * depend on that having run.
 */
using System;
using MonoTouch.Foundation;
using CCube.IOS.Core.Extensions;
using MonoTouch.UIKit;
using System.Drawing;
using CCube.Core.Logger;
using CCube.Core.Common.CoreContext;
using Galtatia.iOS.Utils;

namespace Galtatia.iOS.UI
{
	public partial class MenuTableViewController : UIViewController
	{
		UserCell userCell;

        /// <summary>
        /// Menu width per device; the menu view is this width plus KRightPanelWidth, and the close
        /// panel starts at it.
        /// </summary>
        readonly float KiPhoneWidth = 276f;
        readonly float KiPadWidth = 300f;
		readonly float KRightPanelWidth = 44f;
		
		public MenuTableViewController () : base ("MenuTableViewController", null)
		{
		}

		~MenuTableViewController ()
		{
		}

	    public float MenuWidth
	    {
	        get
	        {
	            if (iOSUtils.IsiPad)
	                return KiPadWidth;
	            else
	                return KiPhoneWidth;
	        }
	    }

		/// <summary>
		/// Takes a fresh source from the app delegate, then refreshes both the user cell and the
		/// rows.
		/// </summary>
		public void ReloadTableViewSource()
		{
			tableView.Source = GaltatiaAppDelegate.Instance ().SideMenuSource();
			Refresh ();
		}

		public void Refresh()
		{
			userCell.UpdateCell ();
			tableView.ReloadData ();
		}

		public void RefreshSideMenu(System.Object sender, EventArgs e)
		{
			Refresh ();
		}

		/// <summary>
		/// Reloads only the rows and leaves the user cell as it is.
		/// </summary>
		public void RefreshProductList(System.Object sender, EventArgs e)
		{
			tableView.ReloadData ();
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

		    shadowPanel.BackgroundColor = UIColorExtensions.OverlayShadowColour();
            tableView.BackgroundColor = UIColorExtensions.SideMenuBackground();

			tableView.Source = GaltatiaAppDelegate.Instance ().SideMenuSource();

			var closePan = new UIPanGestureRecognizer ();
			// Each lambda captures its own recognizer and passes it as sender, so one handler
			// serves both panels.
			closePan.AddTarget (() => panView (closePan));
			closePanel.AddGestureRecognizer (closePan);
			
			var shadowPan = new UIPanGestureRecognizer ();
			shadowPan.AddTarget (() => panView (shadowPan));
			shadowPanel.AddGestureRecognizer (shadowPan);

			var closeTap = new UITapGestureRecognizer ();
			closeTap.AddTarget (() => tapView (closeTap));
			closePanel.AddGestureRecognizer (closeTap);
			
			var shadowTap = new UITapGestureRecognizer ();
			shadowTap.AddTarget (() => tapView (shadowTap));
			shadowPanel.AddGestureRecognizer (shadowTap);
			
			View.Alpha = 0.0f;

		    closeMenuButton.AccessibilityLabel = Galtatia.Common.Resources.CommonResources.TESCOUI_ACCESSIBILITY_CLOSE_MAIN_MENU;

		    closeMenuButton.TouchUpInside += HandleCloseMenuButtonPressed;

			// The user cell is added to the controller's view rather than into the table, so it
			// overlays the table's top.
			userCell = ViewExtensions.LoadViewFromNib ("UserCell", tableView) as UserCell;
			userCell.InitCell (GaltatiaAppDelegate.Instance ().UserManager ());
			userCell.UpdateCell ();
			View.AddSubview (userCell);
			
		    // iPhone gives 276 + 44 = 320 points wide; iPad gives 300 + 44 = 344.
		    menuView.Frame = new RectangleF(0, 0, MenuWidth + KRightPanelWidth, View.Bounds.Height);
		}

        private void HandleCloseMenuButtonPressed(object sender, EventArgs e)
        {
	        GaltatiaAppDelegate.Instance ().SideMenuContainerViewController.ToggleSideMenu ();
        }

		public override void ViewDidLayoutSubviews ()
		{
			// Keeps the user cell as wide as the table after each layout pass.
			userCell.Frame = new RectangleF (0, 0, tableView.Frame.Width, UserCell.CellHeight);
		}

		public void tapView (UITapGestureRecognizer sender)
		{
			userCell.UpdateCell ();
			GaltatiaAppDelegate.Instance ().SideMenuContainerViewController.ToggleSideMenu ();
		}

		public void panView (UIPanGestureRecognizer sender)
		{
			if(sender.State == UIGestureRecognizerState.Began)
			{
				CoreContextManager.Logger.LogMessage(LogTypes.Info, LogLevels.Verbose, "Dragging Sidepanel Started");
			}
			else if(sender.State == UIGestureRecognizerState.Changed)
			{
				var translatedPoint = sender.TranslationInView (View);
				
				// The X follows the drag only while it is strictly between -MenuWidth and 0. On
				// iPhone a drag of -100 moves the view to x = -100, while a rightward drag or one
				// beyond -276 leaves the frame where it was.
				if (translatedPoint.X > -MenuWidth && translatedPoint.X < 0.0f)
					View.Frame = new RectangleF (translatedPoint.X, View.Frame.Y, View.Frame.Width, View.Frame.Height);	
			}
			else if(sender.State == UIGestureRecognizerState.Ended)
			{
                CoreContextManager.Logger.LogMessage(LogTypes.Info, LogLevels.Verbose, "Dragging Sidepanel Ended");

				// The menu toggles however far it was dragged; other states such as Cancelled do
				// nothing.
				GaltatiaAppDelegate.Instance ().SideMenuContainerViewController.ToggleSideMenu ();
			}
		}

        /// <summary>
        /// iPad allows only the two landscape orientations; iPhone allows only portrait.
        /// </summary>
        public override UIInterfaceOrientationMask GetSupportedInterfaceOrientations()
	    {
			if(iOSUtils.IsiPad)
				return UIInterfaceOrientationMask.LandscapeLeft | UIInterfaceOrientationMask.LandscapeRight;
			else
				return UIInterfaceOrientationMask.Portrait;
	    }
		
		public override void ViewWillLayoutSubviews ()
		{
			base.ViewWillLayoutSubviews ();

			
			// The close panel starts where the menu ends and reaches past the view's right edge by
			// KRightPanelWidth.
			closePanel.Frame = new RectangleF (MenuWidth, 0, View.Bounds.Width + KRightPanelWidth, View.Bounds.Height);
			
			// It starts 20 points above the view, except on iPhone with iOS 7 or later, where it
			// starts at 0.
			var shadowPanelYPosition = -20f;
            if (GaltatiaAppDelegate.Instance().IOSVersion >= 7.0f && !iOSUtils.IsiPad )
			{
				shadowPanelYPosition += 20f;
			}
			// On an iPhone with a 320-point view this gives x = -276 and width 320 + 552 + 44 =
			// 916, with height 20 more than the view.
			shadowPanel.Frame =new RectangleF (-MenuWidth, shadowPanelYPosition, View.Bounds.Width + MenuWidth+MenuWidth + KRightPanelWidth, View.Bounds.Height+20);
			
		}
	}
}
