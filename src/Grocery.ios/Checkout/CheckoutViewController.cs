/*
 * Runs the web checkout in a web view and watches its navigation to drive native behaviour.
 * ViewDidLoad puts a session cookie in the shared cookie store, then loads either the checkout or
 * the amend start page. Every load toggles the progress indicator. Each finished load is
 * classified by path: it may make back ask for confirmation, prefill the login form, report an
 * error, or mark checkout complete and slide in a bottom banner. Navigation to delivery or home
 * pages is treated as the end of checkout and clears cookies.
 */
using System;
using System.Drawing;
using System.Linq;
using CCube.Core.Common;
using CCube.Core.Logger;
using Common = Grocery.Common;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Galtatia.iOS.UI;
using Grocery.Resources;

namespace Grocery.iOS
{
    public class CheckoutViewController : GroceryViewController
    {
        /// <summary>
        /// Start page loaded instead of CheckoutURL when the controller is built with amendCoupons.
        /// </summary>
        private const string CheckoutAmendURL = "https://checkout-proxy.example/mt/secure.shop.example/register/default.aspx?from=https%3a%2f%2fsecure.shop.example%2fgroceries%2fcheckout%2fpayment%2fdefault.aspx%3freviewed%3dno&un_jtt_application_platform=iphone";

        public string CheckoutURL = "https://checkout-proxy.example/mt/secure.shop.example/register/default.aspx?from=https%3a%2f%2fsecure.shop.example%2fgroceries%2fcheckout%2fdefault.aspx%3freviewed%3dno&un_jtt_application_platform=iphone";
        private const float webviewOffset = 40.0f;
        /// <summary>
        /// Set once a confirmation page loads, and never reset; from then on the left button
        /// finishes checkout instead of navigating.
        /// </summary>
        bool checkoutComplete = false;
        /// <summary>
        /// Recomputed on every finished load, and true only while a register or checkout default
        /// page is shown, where leaving needs confirmation.
        /// </summary>
        bool showCancelPrompt = false;

        BottomBannerView bottomBannerView;

        private const bool UNWorkAroundFixHappened = false;

        private UIWebView CheckoutWebView;

        /// <summary>
        /// Load errors with either of these codes are not shown to the user.
        /// </summary>
        const int SSLHandShakeError = 102;   
        const int RequestCancelled = -999; 
        /// <summary>
        /// Domain, cookie name and path of the cookie that SetUVIToCookieStorage writes and ShowUVI
        /// looks for.
        /// </summary>
        public const string GaltatiaBelveNexAvocadoDomainName = "checkout-proxy.example";
        public const string GaltatiaBelveNexAvocadoCookieName = "OneAppUVI+.galtatia.com+%252F";
        public const string GaltatiaBelveNexAvocadoPath = "/";

        bool amendCoupons;

        /// <summary>
        /// amendCoupons chooses which start page ViewDidLoad loads.
        /// </summary>
        public CheckoutViewController(bool amendCoupons = false)
            : base(null, null)
        {
            this.amendCoupons = amendCoupons;
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            this.Title = GroceryResources.CHECKOUT;
            this.View.BackgroundColor = UIColor.White;

            CheckoutWebView = new UIWebView();
            // Height is the navigation controller's view height minus the navigation bar height;
            // CreateBottomBannerView later places the banner at this frame's bottom edge.
            CheckoutWebView.Frame = new RectangleF(0, 0, this.View.Frame.Width, NavigationController.View.Bounds.Height - NavigationController.NavigationBar.Frame.Height);
            View.AddSubview(CheckoutWebView);

            // The cookie has to be in the shared store before the first request so that request
            // carries it.
            SetUVIToCookieStorage();
           
            string loadPath = CheckoutURL;
            if (amendCoupons)
            {
                loadPath = CheckoutAmendURL;
            }
            CheckoutWebView.LoadRequest(new NSUrlRequest(new NSUrl(loadPath)));
            CheckoutWebView.LoadStarted += WebViewDidStarLoad;
            CheckoutWebView.ShouldStartLoad += WebViewShouldLoad;
            CheckoutWebView.LoadFinished += WebViewDidFinishLoading;
            CheckoutWebView.LoadError += WebViewDidFailLoadWithError;
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            // Reports the page view every time the view appears, not only on the first load.
            Common.GroceryIOC.Resolve<IAnalyticsController>().TrackPageName("Checkout", false);
        }

        public override bool ShouldShowAmendBar()
        {
            return false;
        }

        public void WebViewDidFailLoadWithError(object sender, UIWebErrorArgs e)
        {
            AppDelegate.Instance().ShowProgress(false);
            // Other errors are shown with the error's description; the progress indicator is
            // hidden in every case.
            if (e.Error.Code != SSLHandShakeError && e.Error.Code != RequestCancelled)
            {            
                GaltatiaAppDelegate.Instance().ShowError(string.Empty, e.Error.ToString());
            }
        }

        /// <summary>
        /// Checked in order: a pending confirmation prompt comes before completion, completion
        /// comes before web history, and the base navigation runs only when the web view has no
        /// page to go back to.
        /// </summary>
        protected override void HandleLeftBarButtonPressed(object sender, EventArgs e)
        {
            if (showCancelPrompt)
            {
                // NO is the cancel button at index 0 and YES the other button at index 1, which
                // CancelConfirmation checks.
                UIAlertView alert = new UIAlertView(string.Empty, GroceryResources.AVOCADO_CHECKOUT_CANCEL_CONFIRMATION, null as UIAlertViewDelegate, GroceryResources.NO, GroceryResources.YES);
                alert.Clicked += CancelConfirmation;
                alert.Show();  
            }
            else if (checkoutComplete)
            {
                CheckoutCompletePressed(sender, e);
            }
            else if (CheckoutWebView.CanGoBack)
            {
                CheckoutWebView.GoBack();
            }
            else
            {
                base.HandleLeftBarButtonPressed(sender, e);
            }
        }

        public override bool ShouldAllowLHNDrag()
        {
            return false;
        }

        void CancelConfirmation(object sender, UIButtonEventArgs e)
        {
            // Only YES leaves, returning to the basket; NO just dismisses the alert.
            if (e.ButtonIndex == 1)
            {
                AppDelegate.Instance().PopToViewControllerOfTypeInNavgiationController(NavigationController, typeof(BasketViewController));
            }
        }

        /// <summary>
        /// The query string is cut off before matching, so parameters never cause or hide a match;
        /// for example ".../groceries/?a=1" becomes ".../groceries/" and passes the EndsWith test.
        /// The load is always allowed. A match only clears cookies, shows the done-or-slot-expired
        /// alert and reports completion.
        /// </summary>
        private bool WebViewShouldLoad(UIWebView webView, NSUrlRequest request, UIWebViewNavigationType navigationType)
        {            
            var urlString = request.Url.AbsoluteString;
            var queryCharIndex = urlString.IndexOf('?');

            if (queryCharIndex != -1)
            {
                urlString = urlString.Substring(0, queryCharIndex);
            }

            if (urlString.Contains("/groceries/delivery") || 
                urlString.Contains("/groceries/collectiondelivery") ||
                urlString.EndsWith("/groceries/"))
            {
                AppDelegate.Instance().ClearCookies();
                UIAlertView alert = new UIAlertView(string.Empty, GroceryResources.AVOCADO_CHECKOUT_DONE_OR_SLOT_EXIRED, null as UIAlertViewDelegate, GroceryResources.OK);
                alert.Show();

                Common.GroceryIOC.Resolve<Common.ICheckoutController>().CheckoutComplete();
            }
            return true;
        }

        public void WebViewDidFinishLoading(object sender, EventArgs e)
        {
            AppDelegate.Instance().ShowProgress(false);
            var loadedUrlPageString = CheckoutWebView.Request.Url.AbsoluteString;
            var queryCharIndex = loadedUrlPageString.IndexOf('?');

            if (queryCharIndex != -1)
            {
                loadedUrlPageString = loadedUrlPageString.Substring(0, queryCharIndex);
            }

            // Reset first, so a page that matches none of the cases below leaves the left button
            // without a prompt.
            showCancelPrompt = false;

            if (loadedUrlPageString.Contains("/checkout/confirmation/"))
            {                
                CheckoutCompleteDetected();
            }
            else if (loadedUrlPageString.Contains("/register/"))
            {
                showCancelPrompt = true;
                // Backslashes are doubled before quotes are escaped, so the backslashes added for
                // quotes are not doubled again: O'Neil becomes O\'Neil inside the single-quoted
                // script string. A null email becomes empty.
                var userEmail = (groceryController.CurrentUser().UserEmail ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
                CheckoutWebView.EvaluateJavascript(string.Format("document.getElementById(\"loginID\").value = '{0}'", userEmail));
                // After the email is filled in, the login field is made read-only and focus moves
                // to the password field.
                CheckoutWebView.EvaluateJavascript("document.getElementById(\"loginID\").readOnly=true");
                CheckoutWebView.EvaluateJavascript("document.getElementById(\"password\").focus()");
            }
            else if (loadedUrlPageString.Contains("/checkout/default"))
            {
                showCancelPrompt = true;
            }
            else
            {
                // Other pages are checked only through the cached response, and with no cache
                // entry nothing happens. A status below 100 or from 400 up, such as 404 or 500,
                // shows an error and resets to the home screen.
                var cachedResponse = NSUrlCache.SharedCache.CachedResponseForRequest(CheckoutWebView.Request);

                if (cachedResponse != null)
                {
                    var statusCode = ((NSHttpUrlResponse)cachedResponse.Response).StatusCode;

                    if (statusCode < 100 || statusCode >= 400)
                    {
                        UIAlertView alert = new UIAlertView(string.Empty, GroceryResources.AVOCADO_CHECKOUT_ERROR, null as UIAlertViewDelegate, GroceryResources.OK);
                        alert.Show();

                        groceryController.GroceryControlDelegate().ResetToHomeScreen();
                    }
                }
            }
        }

        public void WebViewDidStarLoad(object sender, EventArgs e)
        {
            // Logs the session cookie at every load start, then shows progress; the finish and
            // fail handlers hide it again.
            ShowUVI();
            AppDelegate.Instance().ShowProgress(true);
        }

        private void CreateBottomBannerView()
        {
            // Built once and reused; it starts at the web view's bottom edge so the animation in
            // CheckoutCompleteDetected slides it up into view.
            if (bottomBannerView == null)
            {
                bottomBannerView = UIViewExtensions.LoadViewFromNib("BottomBannerView", this.View) as BottomBannerView;
                bottomBannerView.Initialise(GroceryResources.OK, CheckoutCompletePressed, false);
                bottomBannerView.Frame = new RectangleF(0, CheckoutWebView.Frame.Bottom, bottomBannerView.Frame.Width, bottomBannerView.Frame.Height);
            }
        }

        private void DestroyBottomBannerView()
        {
            // Removes, disposes and clears the banner, so a later CreateBottomBannerView builds a
            // new one.
            if (bottomBannerView != null)
            {
                bottomBannerView.RemoveFromSuperview();                
                bottomBannerView.Dispose();
                bottomBannerView = null;
            }
        }

        void CheckoutCompleteDetected()
        {
            // The checkoutComplete guard makes this run once per controller even if confirmation
            // pages load again. The web view shrinks by the banner height and the banner moves
            // into the freed space: with a 504-point web view and a 60-point banner, the web view
            // becomes 444 high and the banner moves to y 444.
            if (!checkoutComplete)
            {
                checkoutComplete = true;

                CreateBottomBannerView();
                this.View.AddSubview(bottomBannerView);

                float position = CheckoutWebView.Frame.Height - bottomBannerView.Frame.Height;
                UIView.Animate(0.3, delegate()
                {
                    CheckoutWebView.Frame = new RectangleF(0, 0, this.View.Frame.Width, position);
                    bottomBannerView.Frame = new RectangleF(0, position, bottomBannerView.Frame.Width, bottomBannerView.Frame.Height);
                });

                // The vanity bar, left button and back button are removed once checkout is
                // complete.
                if (VanityBar != null)
                {
                    VanityBar.RemoveFromSuperview();
                    VanityBar = null;
                }

                if (NavigationItem != null)
                {
                    NavigationItem.LeftBarButtonItem = null;
                    NavigationItem.HidesBackButton = true;
                }
            }
        }

        /// <summary>
        /// Reached from the banner's OK button and from the left button after completion.
        /// </summary>
        void CheckoutCompletePressed(object sender, EventArgs args)
        {
            Common.GroceryIOC.Resolve<Common.ICheckoutController>().CheckoutComplete();
        }

        void ShowUVI()
        {            
            // Only logs the name and domain of each stored cookie with the session cookie's name,
            // at debug level; nothing is changed.
            NSHttpCookieStorage storage = NSHttpCookieStorage.SharedStorage;
            NSHttpCookie[] cookies = storage.Cookies;
            foreach (NSHttpCookie cookie in cookies)
            {
                if (cookie.Name == GaltatiaBelveNexAvocadoCookieName)
                {
                    CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.Service, LogLevels.Debug, string.Format("Cookie name -> {0} ,Domain name -> {1}", cookie.Name, cookie.Domain));
                }
            }
        }

        void SetUVIToCookieStorage()
        {            
            NSHttpCookieStorage storage = NSHttpCookieStorage.SharedStorage;
            // The store is set to accept all cookies, then the cookie's value is taken from
            // VerifyExpiryAndSendUVI.
            storage.AcceptPolicy = NSHttpCookieAcceptPolicy.Always;

            storage.SetCookie(new NSHttpCookie(GaltatiaBelveNexAvocadoCookieName, AppDelegate.Instance().VerifyExpiryAndSendUVI(), GaltatiaBelveNexAvocadoPath, GaltatiaBelveNexAvocadoDomainName));
        }

        void ClearCookieStorage()
        {
            NSHttpCookieStorage storage = NSHttpCookieStorage.SharedStorage;
            // Deletes from the last index down, reading the shared store's list again on each
            // pass; an empty store gives max -1, so the loop body never runs.
            var max = storage.Cookies.Count() - 1;

            for (int j = max; j >= 0; j--)
            {
                storage.DeleteCookie(NSHttpCookieStorage.SharedStorage.Cookies[j]);
            }
        }
    }
}
