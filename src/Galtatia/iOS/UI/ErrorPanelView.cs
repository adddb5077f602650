using System;
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace Galtatia.iOS.UI
{
	/// <summary>
	/// The error panel of the Galtatia screens: the network panel at a screen's top (made by the default
	/// error panel factory) and the message shown under a form field whose entry is not valid.
	/// </summary>
	[Register("ErrorPanelView")]
	public class ErrorPanelView : BaseErrorPanelView
	{
		public ErrorPanelView (IntPtr handle) : base (handle)
		{
		}

		public ErrorPanelView (RectangleF frame) : base (frame)
		{
		}

		/// <summary>
		/// A panel <paramref name="width"/> points wide showing <paramref name="message"/>, as high as the message needs.
		/// </summary>
		public ErrorPanelView (string message, int width) : base (new RectangleF (0, 0, width, MinimumHeight))
		{
			Initialise (message);
		}
	}
}
