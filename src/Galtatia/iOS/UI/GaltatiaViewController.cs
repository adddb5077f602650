using System;
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using CCube.Core.ActionVOs;

namespace Galtatia.iOS.UI
{
	/// <summary>
	/// A screen of the app: its left navigation button opens the side menu at the root of the navigation,
	/// goes back when the screen was pushed, and closes the screen when it is shown modally.
	/// </summary>
	public class GaltatiaViewController : GaltatiaBaseViewController
	{
		protected UIButton menuButton;
		protected UIButton _LeftButton;
		protected UIButton leftButton;
		protected UIButton close;
		protected UIButton modalCloseButton;
		protected UIButton closeButton;
		protected UIView VanityBar;
		protected bool modalBehaviour = false;

		public GaltatiaViewController (string nibName, NSBundle bundle) : base (nibName, bundle)
		{
		}

		public GaltatiaViewController (ActionResponse response, string nibName, NSBundle bundle) : base (response, nibName, bundle)
		{
		}

		#region Initialise
		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			// Pushed means there is a navigation controller, it holds more than one screen, and
			// this screen is not its root.
			bool pushed = NavigationController != null && NavigationController.ViewControllers.Length > 1 && NavigationController.ViewControllers[0] != this;
			// Icon priority: the close icon when modal, then the back icon when pushed, then the
			// menu icon.
			string imageName = modalBehaviour ? DefaultNavigationCloseButtonImage : (pushed ? DefaultNavigationBackButtonImage : DefaultNavigationMenuButtonImage);
			UIImage image = UIImage.FromBundle (imageName);

			menuButton = new UIButton (UIButtonType.Custom);
			// Falls back to 44 by 44 points when the image cannot be loaded.
			menuButton.Frame = new RectangleF (0, 0, image != null ? image.Size.Width : 44f, image != null ? image.Size.Height : 44f);
			menuButton.SetImage (image, UIControlState.Normal);
			menuButton.AccessibilityLabel = modalBehaviour ? Galtatia.Common.Resources.CommonResources.TESCOUI_ACCESSIBILITY_CLOSE_VIEW : (pushed ? "Back" : "Menu");
			menuButton.TouchUpInside += HandleLeftBarButtonPressed;
			SetLeftButton (menuButton);
			leftNavigationButton = menuButton;
			if (modalBehaviour)
			{
				closeButton = menuButton;
			}
		}

		/// <summary>
		/// The screen is shown modally: its left button closes it.
		/// </summary>
		protected void SetModalBehaviour ()
		{
			// Must be called before ViewDidLoad, because that picks the icon and accessibility
			// label from this flag. GaltatiaModalViewController calls it from its constructors.
			modalBehaviour = true;
		}
		#endregion

		#region Navigation
		protected virtual void HandleLeftBarButtonPressed (object sender, EventArgs e)
		{
			if (modalBehaviour)
			{
				// The subclass hook runs before the container removes the modal.
				ModalClosed ();
				GaltatiaAppDelegate.Instance ().CloseModalViewController ();
			}
			else if (NavigationController != null && NavigationController.ViewControllers.Length > 1 && NavigationController.ViewControllers[0] != this)
			{
				NavigationController.PopViewControllerAnimated (true);
			}
			else
			{
				OpenSideMenu ();
			}
		}

		/// <summary>
		/// Called as the modal screen is closed by its close button.
		/// </summary>
		public virtual void ModalClosed ()
		{
		}

		public virtual void OpenSideMenu ()
		{
			GaltatiaAppDelegate.Instance ().SideMenuContainerViewController.ToggleSideMenu ();
		}

		/// <summary>
		/// Whether the side menu may be dragged open over this screen.
		/// </summary>
		public virtual bool ShouldAllowLHNDrag ()
		{
			return !modalBehaviour;
		}

		/// <summary>
		/// A drag from the left edge: the side menu opens when the drag ends.
		/// </summary>
		protected void HandleDrag (UIPanGestureRecognizer recognizer)
		{
			// Only a finished drag opens the menu, and never on a modal screen.
			if (recognizer.State == UIGestureRecognizerState.Ended && ShouldAllowLHNDrag ())
			{
				OpenSideMenu ();
			}
		}
		#endregion
	}
}
