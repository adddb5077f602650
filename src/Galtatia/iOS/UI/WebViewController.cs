/*
 * Shows the page at the given URL in a web view that fills the screen, with a small spinner as the
 * navigation bar's right button. ViewDidLoad builds the web view and the spinner, subscribes to
 * the load events and then starts the request. The events start and stop the spinner, and any
 * failure other than a cancellation goes to the app delegate's error display. The
 * webEventHandlersAdded flag keeps subscribing and unsubscribing balanced, so Dispose can detach
 * the handlers before it stops and releases the web view.
 */
using System;
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace Galtatia.iOS.UI
{
	/// <summary>
	/// A screen showing a web page (terms and conditions, privacy policy...) under a title, with a spinner in the
	/// navigation bar while the page loads. Pushed, its left button goes back; shown on its own, it closes the screen.
	/// </summary>
	public class WebViewController : GaltatiaViewController
	{
		#region Private Member Variables
		private readonly string url;
		private UIWebView webView;
		private GaltatiaActivityView activityView;
		private bool webEventHandlersAdded = false;
		#endregion

		public WebViewController (string url, string title) : base (null, null)
		{
			this.url = url;
			Title = title;
			ShowLogo = false;
		}

		#region UIViewController Lifecycle
		public override void ViewDidLoad ()
		{
			// With no navigation controller, or as the only screen in its stack, the screen takes
			// modal behaviour; this is set before the base setup runs.
			if (NavigationController == null || NavigationController.ViewControllers.Length <= 1)
			{
				SetModalBehaviour ();
			}
			base.ViewDidLoad ();

			View.BackgroundColor = UIColor.White;
			webView = new UIWebView (View.Bounds);
			webView.AutoresizingMask = UIViewAutoresizing.FlexibleWidth | UIViewAutoresizing.FlexibleHeight;
			webView.ScalesPageToFit = true;
			View.AddSubview (webView);

			UIView spinnerHolder = new UIView (new RectangleF (0, 0, 30, 44));
			activityView = new GaltatiaActivityView (GaltatiaActivityView.GaltatiaActivitySize.small);
			// The holder's frame starts at 0,0, so its Center is 15,22, which is the middle of its
			// own 30 by 44 bounds.
			activityView.Center = spinnerHolder.Center;
			spinnerHolder.AddSubview (activityView);
			SetRightButton (spinnerHolder);

			// Subscribing before LoadRequest means the first load's start event is not missed.
			AddWebEventHandlers (true);
			webView.LoadRequest (new NSUrlRequest (new NSUrl (url)));
		}

		public override bool ShouldAllowLHNDrag ()
		{
			return false;
		}
		#endregion

		#region Web view events
		private void AddWebEventHandlers (bool addHandlers)
		{
			// Nothing changes when the state already matches or there is no web view, so handlers
			// are never added twice.
			if (webView != null && webEventHandlersAdded != addHandlers)
			{
				if (addHandlers)
				{
					webView.LoadStarted += WebViewDidStartLoad;
					webView.LoadFinished += WebViewDidFinishLoad;
					webView.LoadError += WebViewDidFailLoad;
				}
				else
				{
					webView.LoadStarted -= WebViewDidStartLoad;
					webView.LoadFinished -= WebViewDidFinishLoad;
					webView.LoadError -= WebViewDidFailLoad;
				}
				webEventHandlersAdded = addHandlers;
			}
		}

		private void WebViewDidStartLoad (object sender, EventArgs e)
		{
			activityView.StartAnimating ();
		}

		private void WebViewDidFinishLoad (object sender, EventArgs e)
		{
			activityView.StopAnimating ();
		}

		private void WebViewDidFailLoad (object sender, UIWebErrorArgs e)
		{
			activityView.StopAnimating ();

			// Cancelled: the load was cancelled (the screen closed, or another page was asked for).
			if (e.Error.Code != (int)NSUrlError.Cancelled)
			{
				GaltatiaAppDelegate.Instance ().ShowError (string.Empty, e.Error.LocalizedDescription);
			}
		}
		#endregion

		protected override void Dispose (bool disposing)
		{
			if (disposing)
			{
				// The handlers are removed first, so the load that StopLoading cancels triggers no
				// callback here.
				AddWebEventHandlers (false);
				if (webView != null)
				{
					webView.StopLoading ();
					webView.RemoveFromSuperview ();
					webView.Dispose ();
					webView = null;
				}
			}
			base.Dispose (disposing);
		}
	}
}
