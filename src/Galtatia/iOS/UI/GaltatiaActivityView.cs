using System;
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace Galtatia.iOS.UI
{
	/// <summary>
	/// The Galtatia spinner shown while something loads: a small, medium or large wheel that is hidden while it is stopped.
	/// </summary>
	[Register("GaltatiaActivityView")]
	public class GaltatiaActivityView : UIView
	{
		/// <summary>
		/// The sizes of the spinner.
		/// </summary>
		public enum GaltatiaActivitySize
		{
			small,
			medium,
			large
		}

		#region Private Member Variables
		private UIActivityIndicatorView indicator;
		#endregion

		public GaltatiaActivityView (IntPtr handle) : base (handle)
		{
			Initialise (GaltatiaActivitySize.small);
		}

		public GaltatiaActivityView (GaltatiaActivitySize size) : base (new RectangleF (0, 0, SideForSize (size), SideForSize (size)))
		{
			Initialise (size);
		}

		#region Properties
		/// <summary>
		/// The size the spinner was made with.
		/// </summary>
		public GaltatiaActivitySize ActivitySize { get; private set; }

		/// <summary>
		/// Whether the spinner is turning.
		/// </summary>
		public bool IsAnimating
		{
			get { return indicator.IsAnimating; }
		}
		#endregion

		#region Animation
		/// <summary>
		/// Shows the spinner and starts it turning.
		/// </summary>
		public void StartAnimating ()
		{
			indicator.StartAnimating ();
			Hidden = false;
		}

		/// <summary>
		/// Stops the spinner and hides it.
		/// </summary>
		public void StopAnimating ()
		{
			indicator.StopAnimating ();
			Hidden = true;
		}
		#endregion

		public override void LayoutSubviews ()
		{
			base.LayoutSubviews ();
			indicator.Frame = Bounds;
		}

		private void Initialise (GaltatiaActivitySize size)
		{
			ActivitySize = size;
			BackgroundColor = UIColor.Clear;
			UserInteractionEnabled = false;
			indicator = new UIActivityIndicatorView (new RectangleF (0, 0, Frame.Width, Frame.Height));
			indicator.Color = UIColorExtensions.GaltatiaBlue ();
			indicator.StopAnimating ();
			AddSubview (indicator);
			Hidden = true;
		}

		private static float SideForSize (GaltatiaActivitySize size)
		{
			switch (size)
			{
			case GaltatiaActivitySize.large:
				return 37f;
			case GaltatiaActivitySize.medium:
				return 28f;
			default:
				return 20f;
			}
		}

		protected override void Dispose (bool disposing)
		{
			if (disposing && indicator != null)
			{
				indicator.StopAnimating ();
				indicator.RemoveFromSuperview ();
				indicator = null;
			}
			base.Dispose (disposing);
		}
	}
}
