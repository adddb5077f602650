/*
 * Shows a web page from a URL passed to a constructor inside a controller that keeps its title,
 * navigation buttons and spinner in step with the page. ViewDidLoad builds the spinner bar item,
 * attaches the four web view handlers through RegisterEvents and starts the request. Those
 * handlers then drive the spinner and title and rebuild the left button after every finished load.
 * When external URL restrictions are on, flagged navigations are blocked and an alert offers to
 * open them outside the app, with the URL held in currentExternalUrl until the alert is answered.
 * An iPad help-and-about mode insets the web view, scales the page and toggles progress.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Grocery.Common;
using Grocery.Resources;
using Galtatia.iOS.UI;

namespace Grocery.iOS
{
    [Register("GroceryWebViewController")]
    public class GroceryWebViewController : GroceryViewController
    {

        #region Constants

        const string ShopIngredientRelativePath = "/mt/www.shop.example/groceries/recipe/default.aspx";

        #endregion

        #region Fields

        private string webViewURL;
        private string webViewTitle;
        private GaltatiaActivityView groceryActivityView;
        private Dictionary<string, string> queryInfo;
        /// <summary>
        /// Defaults to true; only the six-argument constructor can clear it. While true, every
        /// finished load replaces Title with the page's document.title.
        /// </summary>
        private Boolean dynamicTitle = true;
        /// <summary>
        /// Selects HandleLeftBarButtonPressed instead of web-history back for the back button shown
        /// when the page can go back.
        /// </summary>
        private bool isForFeedBack=false;
        /// <summary>
        /// Records whether the four handlers are attached, so repeated RegisterEvents(true) calls
        /// never subscribe twice.
        /// </summary>
        private bool isEventsRegistered = false;
        private bool checkExternalUrls=false;
        /// <summary>
        /// Set in WebViewShouldStartLoad and read and cleared in ExternalLinkAlertHandler.
        /// </summary>
        private string currentExternalUrl=string.Empty;

        private bool isiPadHelpAndAbout;
		/// <summary>
		/// Inset in points used by ViewWillLayoutSubviews on each side except the bottom.
		/// </summary>
		private const float WebViewOffsetForIpadHelpAndAbout = 14f;
		#endregion

		#region Outlets

		[Outlet]
		UIWebView webView { get; set; }

		#endregion

		#region Constructors

		public GroceryWebViewController() : base("GroceryWebViewController", null)
        {
        }
		
		/// <summary>
		/// Leaves dynamicTitle true and external URL checks off.
		/// </summary>
		public GroceryWebViewController(string webURL, string webTitle, bool isForFeedBack=false)
			: base("GroceryWebViewController", null, false, false, false, false, false)
        {
            webViewURL = webURL;
            webViewTitle = webTitle;
            this.isForFeedBack = isForFeedBack;
        }

		public GroceryWebViewController(string webURL, string webTitle, bool dynamicTitle, bool isForFeedBack=false, bool isiPadHelpAndAbout=false, bool useExternalUrlRestrictions=false)
			: base("GroceryWebViewController", null, false, false, false, false, false)
		{
			webViewURL = webURL;
			webViewTitle = webTitle;
			this.dynamicTitle = dynamicTitle;
			this.isForFeedBack = isForFeedBack;
			this.isiPadHelpAndAbout = isiPadHelpAndAbout;
			this.checkExternalUrls=useExternalUrlRestrictions;
		}
		#endregion

		#region Overridden Methods

		public override void DidReceiveMemoryWarning()
        {
            base.DidReceiveMemoryWarning();
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            
            this.Title = webViewTitle;

            SetRightBarButton();
			RegisterEvents(true);

            webView.LoadRequest(new NSUrlRequest(new NSUrl(webViewURL)));

			// Sets the scroll content width to the web view's frame width before the page arrives,
			// keeping the content height.
			SizeF svSize = webView.ScrollView.ContentSize;
			svSize.Width = webView.Frame.Width;
			webView.ScrollView.ContentSize = svSize;
		}

        public override bool ShouldShowAmendBar()
        {
            return false;
        }

        public override void ViewDidAppear (bool animated)
        {
            base.ViewDidAppear (animated);
            // Exact, case-sensitive comparison, so only a controller created with the title "Real
            // Food" reports this page name.
            if(webViewTitle == "Real Food")
				Grocery.Common.GroceryIOC.Resolve<IAnalyticsController> ().TrackPageName("Real Food");

			// The state guard makes this a no-op after ViewDidLoad. ViewDidDisappear never
			// detaches, so handlers stay attached until Dispose.
			RegisterEvents(true);         
        }

		public override void ViewDidDisappear (bool animated)
		{
			base.ViewDidDisappear (animated);
		}

		public void RegisterEvents(bool registerEvents)
		{
			// Acts only when the requested state differs from the current one, so attach and
			// detach calls can be repeated safely.
			if(registerEvents != isEventsRegistered)
			{
				if (registerEvents)
				{
					this.webView.LoadStarted += WebViewDidStarLoad;
					this.webView.LoadFinished += WebViewDidFinishLoading;
					this.webView.LoadError += WebViewDidFailLoadWithError;
					this.webView.ShouldStartLoad += WebViewShouldStartLoad;
				}
				else
				{
					this.webView.LoadStarted -= WebViewDidStarLoad;
					this.webView.LoadFinished -= WebViewDidFinishLoading;
					this.webView.LoadError -= WebViewDidFailLoadWithError;
					this.webView.ShouldStartLoad -= WebViewShouldStartLoad;
				}
				isEventsRegistered = registerEvents;
			}
		}

		public void WebViewDidFailLoadWithError(object sender, UIWebErrorArgs e)
		{
			StopAnimating();

			// Cancelled loads end silently; every other error is shown to the user.
			if(e.Error.Code != (int)NSUrlError.Cancelled)
			{
				GaltatiaAppDelegate.Instance().ShowError(string.Empty, e.Error.ToString());
			}

			if(isiPadHelpAndAbout)
			{
				ShowProgress(false);
			}
        }

		public void WebViewDidFinishLoading(object sender, EventArgs e)
		{
			StopAnimating();

			// Resets only the horizontal offset, so the vertical scroll position is kept.
			PointF svContentOffset = webView.ScrollView.ContentOffset;
			svContentOffset.X = 0;
			webView.ScrollView.ContentOffset = svContentOffset;

			if (dynamicTitle)
			{
                Title = webView.EvaluateJavascript("document.title");
			}

			// Picks one of three left buttons: back through web history, a menu toggle when the
			// parent has one child or none, or back to the previous controller.
			if (webView.CanGoBack)
			{
				_LeftButton = new UIButton (UIButtonType.Custom);
				UIImage aButtonImage;
                aButtonImage = UIImage.FromBundle ("Galtatia.UI/TitleBar/header_btn_back.png");
                _LeftButton.SetImage (aButtonImage, UIControlState.Normal);
				_LeftButton.Frame = new RectangleF (0, 0, aButtonImage.Size.Width, aButtonImage.Size.Height);
				_LeftButton.BackgroundColor = UIColor.Clear;
				if (isForFeedBack) 
				{
					_LeftButton.TouchUpInside += HandleLeftBarButtonPressed;
				} 
				else
				{
					// Each finished load creates a new button, so this handler belongs only to the
					// button built for this load.
					_LeftButton.TouchUpInside += (btn, args) => {webView.GoBack();};
				}
			
			}
			else
			{
				// With no parent controller, _LeftButton keeps whatever value it already had and
				// that value is passed to SetLeftButton.
				if(this.ParentViewController!=null)
				{
					if (this.ParentViewController.ChildViewControllers.Length <= 1)
					{
						_LeftButton = new UIButton (UIButtonType.Custom);
                        UIImage aButtonImage = UIImage.FromBundle ("Galtatia.UI/TitleBar/header_btn_menu.png");
						_LeftButton.SetImage (aButtonImage, UIControlState.Normal);
						_LeftButton.Frame = new RectangleF (0, 0, aButtonImage.Size.Width, aButtonImage.Size.Height);
						_LeftButton.BackgroundColor = UIColor.Clear;
                        _LeftButton.TouchUpInside += (btn, args) =>
						{
                            this.View.EndEditing(true);
                            AppDelegate.Instance().ToggleSideMenu();
                        };
                    }
                    else
                    {
                        _LeftButton = new UIButton(UIButtonType.Custom);
                        UIImage aButtonImage = UIImage.FromBundle("Galtatia.UI/TitleBar/header_btn_back.png");
                        _LeftButton.SetImage(aButtonImage, UIControlState.Normal);
                        _LeftButton.Frame = new RectangleF(0, 0, aButtonImage.Size.Width, aButtonImage.Size.Height);
                        _LeftButton.BackgroundColor = UIColor.Clear;
                        _LeftButton.TouchUpInside += HandleLeftBarButtonPressed;
                    }
                  
				}
            }

            this.SetLeftButton(_LeftButton);

			if(isiPadHelpAndAbout)
			{
				// Zoom is view width over content width. For example, a 740-point view showing
				// 1024-point content zooms to about 0.72.
				webView.ScrollView.SetZoomScale (webView.Bounds.Size.Width / webView.ScrollView.ContentSize.Width, true);
				webView.ScalesPageToFit = true;
				ShowProgress(false);
			}
		}

        public void SetRightBarButton()
        {
			// A 30 by 44 container centres the small spinner in the bar button item.
			UIView animatedView = new UIView(new RectangleF(0, 0, 30, 44));

			//For creating Center spinner
			groceryActivityView = new GaltatiaActivityView(GaltatiaActivityView.GaltatiaActivitySize.small);
			groceryActivityView.Center = animatedView.Center;
			// Stays hidden until StartAnimating runs.
			groceryActivityView.Hidden = true;

			animatedView.AddSubview(groceryActivityView);

			UIBarButtonItem animatedSpinner = new UIBarButtonItem(animatedView);

			NavigationItem.SetRightBarButtonItem(animatedSpinner, true);
        }

        /// <summary>
        /// Needs SetRightBarButton to have run first, because groceryActivityView is created there.
        /// </summary>
        public void StartAnimating()
        {
			groceryActivityView.Hidden = false;
			groceryActivityView.StartAnimating();
        }
		
		public void StopAnimating()
        {
			groceryActivityView.Hidden = true;
			groceryActivityView.StopAnimating();
        }

		public void WebViewDidStarLoad(object sender, EventArgs e)
		{
			StartAnimating();
			if(isiPadHelpAndAbout)
			{
				webView.ScalesPageToFit = true;
				ShowProgress(true);
			}
		}

        /// <summary>
        /// Returns false only when restrictions are on and ExternalUrlManager flags the URL; every
        /// other navigation proceeds.
        /// </summary>
        public bool WebViewShouldStartLoad(UIWebView webView, NSUrlRequest request, UIWebViewNavigationType navigationType)
        {
            var shouldStart = true;

            var url = request.Url.AbsoluteString;

            if (checkExternalUrls)
            {
                if (ExternalUrlManager.ShouldShowUrlExternally(url))
                {
                    shouldStart = false;
                    // A second flagged navigation before the alert is answered overwrites this
                    // stored URL.
                    currentExternalUrl = url;

                    // Cancel becomes button index 0 and OK becomes index 1, which
                    // ExternalLinkAlertHandler checks.
                    var alert = new UIAlertView("", GroceryResources.LHN_Alert_Message_leaving_the_App,
                           null, GroceryResources.Cancel, GroceryResources.OK);

                    alert.Show();

                    alert.Clicked += ExternalLinkAlertHandler;
                }
            }
            return shouldStart;
        }


        protected virtual void ExternalLinkAlertHandler(object alertView, UIButtonEventArgs b)
        {
            //handle ok button press
            if (b.ButtonIndex == 1)
            {
                UIApplication.SharedApplication.OpenUrl(new NSUrl(currentExternalUrl));
            }

            // Cleared whichever button was pressed.
            currentExternalUrl = string.Empty;
        }

        /// <summary>
        /// Runs once per subscription: it removes itself from UserSignedIn, subscribes to
        /// UserSignedOut, then refreshes both the basket and its items.
        /// </summary>
        private void HandleUserSignedIn()
        {
            groceryController.UserSignedIn -= HandleUserSignedIn;

            groceryController.UserSignedOut += HandleUserSignedOut;

            GroceryIOC.Resolve<IBasketController>().RefreshBasket();
            GroceryIOC.Resolve<IBasketController>().RefreshBasketItems();
        }

        public Boolean LoggedIn()
        {
            return groceryController.SignedIn();
        }

        public void ShowLogin()
        {
            GroceryIOC.Resolve<IUserManager>().ShowLogin();
        }

        /// <summary>
        /// Splits on '&amp;' and then on '=', keeping only the first two pieces, so "a=b=c" stores
        /// a→b. Tokens with an empty key or value are dropped, and a repeated key keeps its last
        /// value. For example, "a=1&amp;b=&amp;c=3&amp;a=2" yields {a:2, c:3}. Values are not
        /// URL-decoded, and a null query throws.
        /// </summary>
        public Dictionary<string, string> ParseQueryString(string query)
        {
            Dictionary<string, string> queryParts = new Dictionary<string, string>();

            var tokens = query.Split('&');

            foreach (var t in tokens)
            {
                var param = String.Empty;
                var value = String.Empty;
                var paramsValid = false;

                var parts = t.Split('=');

                if (parts.Length > 1)
                {
                    param = parts[0];
                    value = parts[1];

                    if (param.Length > 0 && value.Length > 0)
                    {
                        paramsValid = true;
                    }
                }

                if (paramsValid)
                {

                    queryParts[param] = value;
                }
            }

            return queryParts;
        }

        public override void ViewWillLayoutSubviews()
        {

            base.ViewWillLayoutSubviews();

            if (isiPadHelpAndAbout)
			{
				// For example, with view bounds 0,0,768,1024, the frame becomes 14,14,740,1010:
				// inset on the left, top and right, and flush at the bottom.
				webView.Frame = new RectangleF(View.Bounds.X + WebViewOffsetForIpadHelpAndAbout, View.Bounds.Y + WebViewOffsetForIpadHelpAndAbout, View.Bounds.Width - (2 * WebViewOffsetForIpadHelpAndAbout), View.Bounds.Height - WebViewOffsetForIpadHelpAndAbout);
			}
		}

		protected override void Dispose(bool disposing)
		{
			// Detaches the handlers only on explicit disposal, before base cleanup runs.
			if(disposing)
				RegisterEvents(false);
			base.Dispose(disposing);
		}
		#endregion

		#region Designer

		/// <summary>
		/// Disposes the web view outlet and nulls it, so a second call does nothing.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (webView != null)
			{
				webView.Dispose();
				webView = null;
			}
		}

		#endregion
	}
}
