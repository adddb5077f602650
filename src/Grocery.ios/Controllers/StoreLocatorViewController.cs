/*
 * Shows a web page, whose URL and title are given by the caller, in a UIWebView and keeps the
 * navigation bar's left button in step with the web view's history. Each load start shows a
 * progress indicator. A finished load hides it, and a failed load hides it and shows the error
 * text. After every finished load the left button becomes a back button if the page can go back,
 * and otherwise a menu button that toggles the side menu.
 */
using System;
using System.Linq;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using CCube.Grocery.Entity.Tactical;
using System.Drawing;

using Grocery.Common;

using CCube.IOS.Core.Extensions;
using Galtatia.iOS.UI;

using Grocery.Resources;

namespace Grocery.iOS
{
	public partial class StoreLocatorViewController : GroceryViewController
	{
		private string webViewURL;
		private string webViewTitle;

		public StoreLocatorViewController (string webURL, string webTitle) : base ("StoreLocatorViewController", null)
		{
			this.webViewURL = webURL;
			this.webViewTitle = webTitle;
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			// Perform any additional setup after loading the view, typically from a nib.
			this.View.SetAccessibilityId ("storefinder_home_accessibility_id");
			this.Title = webViewTitle;
			this.webView.LoadStarted += WebViewDidStarLoad;
			this.webView.LoadFinished += WebViewDidFinishLoading;
			this.webView.LoadError += WebViewDidFailLoadWithError;
			// The handlers are attached before LoadRequest, so the first load's start and finish
			// are both caught.
			this.webView.LoadRequest(new NSUrlRequest(new NSUrl(this.webViewURL)));
		}

		private void StoreLocatorWebViewLoadError(object sender, UIWebErrorArgs e)
		{
			AppDelegate.Instance().ShowError ("Error", e.Error.ToString());
		}

		private void WebViewDidFailLoadWithError (object sender, UIWebErrorArgs e)
		{
			this.ShowProgress (false, false);
			// Shows the error's description with an empty title.
			Galtatia.iOS.UI.GaltatiaAppDelegate.Instance().ShowError ("", e.Error.ToString());
		}

		public void WebViewDidFinishLoading (object sender, EventArgs e)
		{
			this.ShowProgress (false, false);

			// Re-decided after each finished load, so returning to the first page brings the menu
			// button back.
			if (this.webView.CanGoBack) {
				var backbutton = new UIButton (UIButtonType.Custom);
				UIImage backButtonImage = UIImage.FromBundle("Galtatia.UI/TitleBar/header_btn_back.png");
				backbutton.SetImage(backButtonImage, UIControlState.Normal);
				backbutton.Frame = new RectangleF(0,0,backButtonImage.Size.Width,backButtonImage.Size.Height);
				backbutton.BackgroundColor = UIColor.Clear;
				backbutton.TouchUpInside += delegate(object sender1, EventArgs args) {
					this.webView.GoBack ();
				};
				this.SetLeftButton (backbutton);
			} else {
				var leftMenuButton = new UIButton (UIButtonType.Custom);
				UIImage menuButtonImage = UIImage.FromBundle("Galtatia.UI/TitleBar/header_btn_menu.png");
				leftMenuButton.SetImage(menuButtonImage, UIControlState.Normal);
				leftMenuButton.Frame = new RectangleF(0,0,menuButtonImage.Size.Width,menuButtonImage.Size.Height);
				leftMenuButton.BackgroundColor = UIColor.Clear;
				leftMenuButton.TouchUpInside += delegate(object sender1, EventArgs args) {
					AppDelegate.Instance().ToggleSideMenu();
				};
				this.SetLeftButton (leftMenuButton);
			}
		}

		public void WebViewDidStarLoad (object sender, EventArgs e)
		{
			this.ShowProgress (true, false);
		}
	}
}
