/*
 * Shows a loading overlay loaded from a nib, with an optional banner holding a title, a message
 * and a spinner. Initialise must run before ShowProgress can drive the GaltatiaActivityView.
 * Initialise hides the nib's own indicator, picks a clear or shaded background, and places the
 * spinner either in the banner or in the centre of the whole view. ShowProgress then starts or
 * stops both indicators together.
 */
using System;
using MonoTouch.UIKit;
using MonoTouch.Foundation;
using Galtatia.iOS.UI;
using System.Drawing;

namespace Grocery.iOS
{
	[Register("GroceryProgressView")]
	public class GroceryProgressView: UIView
	{
		GaltatiaActivityView groceryActivityView;

		/// <summary>
		/// Used when the view is created from the nib registered under this class name.
		/// </summary>
		public GroceryProgressView (IntPtr handle) : base (handle)
		{
		}

		public void Initialise( string title, string message, bool hideBackground = false)
		{
			this.activityView.Hidden = true;

			this.groceryActivityView = new GaltatiaActivityView (GaltatiaActivityView.GaltatiaActivitySize.large);

			if (hideBackground)
			{
				this.BackgroundColor = UIColor.Clear;
			}
			else
			{
				this.BackgroundColor = UIColorExtensions.OverlayShadowColour ();
			}



			// The banner is shown when either text is non-empty; otherwise the spinner sits alone
			// in the middle of the view.
			if (!string.IsNullOrEmpty (title) || !string.IsNullOrEmpty (message)) {
				
				this.messageBannerView.Hidden = false;
				
				this.titleLabel.Text = title;
				this.titleLabel.Font = UIFontExtensions.HelveticaNeueBoldFont (16);
				this.titleLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey ();

				this.messageLabel.Text = message;
				this.messageLabel.Font = UIFontExtensions.HelveticaNeueMediumFont (14);
				this.messageLabel.TextColor = UIColorExtensions.GaltatiaTimeGrey ();

				this.messageBannerView.AddSubview (this.groceryActivityView);
				// Centred across the banner and half the spinner's height below the banner's
				// middle: a 300x80 banner and a 40-high spinner give a centre of (150, 60).
				this.groceryActivityView.Center = new PointF (messageBannerView.Frame.Width / 2, messageBannerView.Frame.Height/2 + this.groceryActivityView.Frame.Height/2);
			} else {
				
				this.messageBannerView.Hidden = true;

				this.AddSubview (this.groceryActivityView);
				this.groceryActivityView.Frame = new RectangleF (new PointF (Frame.Width / 2 - groceryActivityView.Frame.Size.Width / 2, Frame.Height / 2 - groceryActivityView.Frame.Size.Height / 2), this.groceryActivityView.Frame.Size);
				// Flexible margins keep the spinner centred when the view is resized after this
				// frame is set.
				this.groceryActivityView.AutoresizingMask = UIViewAutoresizing.FlexibleMargins;
			}

		}

		public void ShowProgress(bool show)
		{
			if (show)
			{
				this.activityView.StartAnimating();

				// groceryActivityView is null until Initialise has run, so this check lets
				// ShowProgress be called before it.
				if (this.groceryActivityView != null)
				{
					this.groceryActivityView.StartAnimating();
				}
			}
			else
			{
				this.activityView.StopAnimating();

				if (this.groceryActivityView != null)
				{
					this.groceryActivityView.StopAnimating();
				}
			}
		}

		[Outlet]
		UIActivityIndicatorView activityView { get; set; }

		[Outlet]
		UIView messageBannerView { get; set; }

		[Outlet]
		UILabel titleLabel { get; set; }

		[Outlet]
		UILabel messageLabel { get; set; }

		/// <summary>
		/// Disposes each nib outlet that is set and clears its reference.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (activityView != null) {
				activityView.Dispose ();
				activityView = null;
			}

			if (messageBannerView != null) {
				messageBannerView.Dispose ();
				messageBannerView = null;
			}

			if (titleLabel != null) {
				titleLabel.Dispose ();
				titleLabel = null;
			}

			if (messageLabel != null) {
				messageLabel.Dispose ();
				messageLabel = null;
			}
		}
	}
}
