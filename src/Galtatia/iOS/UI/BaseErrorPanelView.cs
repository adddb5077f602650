using System;
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace Galtatia.iOS.UI
{
	/// <summary>
	/// A red panel showing an error message: at the top of a screen when the network is unavailable,
	/// or under a form field whose entry is not valid. The panel's height follows its message.
	/// </summary>
	public class BaseErrorPanelView : UIView
	{
		/// <summary>
		/// The label is inset by this on every side; for example, a 320-wide panel gives a 308-wide
		/// label.
		/// </summary>
		protected const float TextPadding = 6f;
		protected const float MinimumHeight = 30f;

		#region Private Member Variables
		protected UILabel messageLabel;
		#endregion

		public BaseErrorPanelView (IntPtr handle) : base (handle)
		{
		}

		public BaseErrorPanelView (RectangleF frame) : base (frame)
		{
		}

		#region Properties
		/// <summary>
		/// The message the panel shows.
		/// </summary>
		public string Message { get; private set; }
		#endregion

		#region Public Methods
		/// <summary>
		/// Sets up the panel's look and shows <paramref name="message"/>.
		/// </summary>
		public virtual void Initialise (string message)
		{
			// The look and the label are set up once; later calls only change the message.
			if (messageLabel == null)
			{
				BackgroundColor = UIColorExtensions.ErrorRed ();
				ClipsToBounds = true;

				// Math.Max keeps the label's size from going negative when the frame is smaller
				// than twice the padding.
				messageLabel = new UILabel (new RectangleF (TextPadding, TextPadding, Math.Max (0, Frame.Width - 2 * TextPadding), Math.Max (0, Frame.Height - 2 * TextPadding)));
				messageLabel.BackgroundColor = UIColor.Clear;
				messageLabel.TextColor = UIColorExtensions.TextWhiteColor ();
				messageLabel.Font = UIFontExtensions.HelveticaNeueMediumFont (13);
				messageLabel.TextAlignment = UITextAlignment.Center;
				messageLabel.LineBreakMode = UILineBreakMode.WordWrap;
				// Lines = 0 lets the label wrap onto as many lines as the message needs.
				messageLabel.Lines = 0;
				AddSubview (messageLabel);
			}
			UpdateMessage (message);
		}

		/// <summary>
		/// Shows <paramref name="message"/> instead of the message shown.
		/// </summary>
		public virtual void UpdateMessage (string message)
		{
			// Before Initialise has run, this sets the panel up first; Initialise calls back here
			// with messageLabel set, so the recursion stops after one round.
			if (messageLabel == null)
			{
				Initialise (message);
				return;
			}
			// A null message becomes an empty string, so StringSize and ToString never get null.
			Message = message ?? string.Empty;
			messageLabel.Text = Message;
			LayoutString (false);
		}

		/// <summary>
		/// Lays the message out across the panel's width and makes the panel as high as the message needs.
		/// </summary>
		/// <param name="animated">Whether the panel changes its height in an animation.</param>
		public virtual void LayoutString (bool animated)
		{
			// Nothing to lay out before Initialise has made the label.
			if (messageLabel == null)
			{
				return;
			}
			float textWidth = Math.Max (0, Frame.Width - 2 * TextPadding);
			SizeF textSize = StringSize (Message, messageLabel.Font, new SizeF (textWidth, float.MaxValue), UILineBreakMode.WordWrap);
			// Text 16 high gives 16 + 12 = 28, raised to MinimumHeight 30; text 40 high gives 52.
			float height = Math.Max (MinimumHeight, textSize.Height + 2 * TextPadding);

			// Both frames are set in one block so that the panel and the label change height
			// together, whether or not this is animated.
			NSAction layout = delegate
			{
				Frame = new RectangleF (Frame.X, Frame.Y, Frame.Width, height);
				messageLabel.Frame = new RectangleF (TextPadding, TextPadding, textWidth, height - 2 * TextPadding);
			};
			if (animated)
			{
				// Same 0.3 second duration as the panel's slide in and out in
				// GaltatiaBaseViewController.
				UIView.Animate (0.3, layout);
			}
			else
			{
				layout ();
			}
		}
		#endregion

		public override string ToString ()
		{
			return "ErrorPanel " + Message;
		}

		protected override void Dispose (bool disposing)
		{
			// The label is released only on explicit disposal; during finalisation other managed
			// objects must not be touched.
			if (disposing && messageLabel != null)
			{
				messageLabel.RemoveFromSuperview ();
				messageLabel.Dispose ();
				messageLabel = null;
			}
			base.Dispose (disposing);
		}
	}
}
