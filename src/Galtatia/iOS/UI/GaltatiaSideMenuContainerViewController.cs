using System;
using System.Drawing;
using MonoTouch.UIKit;

namespace Galtatia.iOS.UI
{
	/// <summary>
	/// The container with a side menu: the main navigation controller, and the menu (MenuTableViewController) that slides in from the left over it.
	/// </summary>
	public class GaltatiaSideMenuContainerViewController : GaltatiaContainerViewController
	{
		protected MenuTableViewController sideMenuTableViewController;
		protected bool sideMenuOpen = false;
		float panStartOffset = 0;

		public GaltatiaSideMenuContainerViewController () : base()
		{
		}

		/// <summary>
		/// True while the side menu is open.
		/// </summary>
		public bool SideMenuVisible ()
		{
			return sideMenuOpen;
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			sideMenuTableViewController = new MenuTableViewController ();
			AddChildViewController (sideMenuTableViewController);
			sideMenuTableViewController.View.Frame = new RectangleF (-sideMenuTableViewController.MenuWidth, 0, View.Bounds.Width, View.Bounds.Height);
			View.AddSubview (sideMenuTableViewController.View);
			sideMenuTableViewController.DidMoveToParentViewController (this);
		}

		/// <summary>
		/// The view controller the user sees at the top of the navigation.
		/// </summary>
		protected virtual UIViewController TopViewController ()
		{
			return navController.TopViewController;
		}

		public void ReloadSideMenuTableViewSource ()
		{
			if (sideMenuTableViewController != null && sideMenuTableViewController.IsViewLoaded)
			{
				sideMenuTableViewController.ReloadTableViewSource ();
			}
		}

		/// <summary>
		/// Opens the side menu when it is closed, closes it when it is open.
		/// </summary>
		public void ToggleSideMenu ()
		{
			ShowSideMenu (!sideMenuOpen);
		}

		protected void ShowSideMenu (bool show)
		{
			View.EndEditing (true);
			sideMenuOpen = show;
			if (show)
			{
				sideMenuTableViewController.Refresh ();
				View.BringSubviewToFront (sideMenuTableViewController.View);
			}
			UIView.Animate (0.2, () =>
			{
				sideMenuTableViewController.View.Alpha = show ? 1f : 0f;
				sideMenuTableViewController.View.Frame = new RectangleF (show ? 0 : -sideMenuTableViewController.MenuWidth, 0, View.Bounds.Width, View.Bounds.Height);
			}, () =>
			{
				if (show)
					SideMenuOpened ();
				else
					SideMenuClosed ();
			});
		}

		protected void StartLeftNavigationPan (float offset)
		{
			panStartOffset = offset;
			sideMenuTableViewController.View.Alpha = 1f;
			View.BringSubviewToFront (sideMenuTableViewController.View);
			SideMenuPulledOpen ();
		}

		protected void ShowLeftNavigationForOffset (float offset)
		{
			float x = Math.Min (0, Math.Max (-sideMenuTableViewController.MenuWidth, offset - panStartOffset - sideMenuTableViewController.MenuWidth));
			sideMenuTableViewController.View.Frame = new RectangleF (x, 0, View.Bounds.Width, View.Bounds.Height);
		}

		protected void EndLeftNavigationPan (float offset)
		{
			ShowSideMenu (offset - panStartOffset > sideMenuTableViewController.MenuWidth / 2);
		}

		protected virtual void SideMenuPulledOpen ()
		{
		}

		protected virtual void SideMenuOpened ()
		{
		}

		protected virtual void SideMenuClosed ()
		{
		}
	}
}
