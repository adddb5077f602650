using System;
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace Galtatia.iOS.UI
{
	/// <summary>
	/// A shaded layer over the whole screen with a large Galtatia spinner in its middle, which keeps the customer's
	/// touches off the screen while something is done.
	/// </summary>
	[Register("GaltatiaFullScreenProgressView")]
	public class GaltatiaFullScreenProgressView : UIView
	{
		#region Private Member Variables
		private GaltatiaActivityView activityView;
		#endregion

		public GaltatiaFullScreenProgressView (IntPtr handle) : base (handle)
		{
			Initialise ();
		}

		public GaltatiaFullScreenProgressView () : base (UIScreen.MainScreen.Bounds)
		{
			Initialise ();
		}

		/// <summary>
		/// Stops the spinner and takes the layer off the screen.
		/// </summary>
		public void HideProgress ()
		{
			activityView.StopAnimating ();
			Hidden = true;
			RemoveFromSuperview ();
		}

		private void Initialise ()
		{
			BackgroundColor = UIColorExtensions.OverlayShadowColour ();
			AutoresizingMask = UIViewAutoresizing.FlexibleWidth | UIViewAutoresizing.FlexibleHeight;

			activityView = new GaltatiaActivityView (GaltatiaActivityView.GaltatiaActivitySize.large);
			activityView.Center = new PointF (Frame.Width / 2, Frame.Height / 2);
			activityView.AutoresizingMask = UIViewAutoresizing.FlexibleMargins;
			AddSubview (activityView);
		}

		protected override void Dispose (bool disposing)
		{
			if (disposing && activityView != null)
			{
				activityView.RemoveFromSuperview ();
				activityView.Dispose ();
				activityView = null;
			}
			base.Dispose (disposing);
		}
	}
}
