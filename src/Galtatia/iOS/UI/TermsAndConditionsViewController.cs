using System.Linq;
using MonoTouch.UIKit;
using MonoTouch.Foundation;
using Galtatia.Common.Resources;

namespace Galtatia.iOS.UI
{
	/// <summary>
	/// The registered name matches the nib name passed to the base constructor, and that nib
	/// supplies the webView outlet.
	/// </summary>
	[Register ("TermsAndConditionsViewController")]
	public class TermsAndConditionsViewController : GaltatiaModalViewController
	{
		private string _url;

		public TermsAndConditionsViewController (string urlString) : base ("TermsAndConditionsViewController",null)
		{
			_url = urlString;
			
			Title = CommonResources.Galtatia_Title;
			SetPreferedPopoverSize(new System.Drawing.SizeF(442, 480));
			ShowLogo = true;
			
        }
		
        public override void ViewDidLoad ()
        {		
            base.ViewDidLoad ();					
            webView.LoadError += WebViewDidFailLoadWithError;
            webView.LoadRequest (new NSUrlRequest (new NSUrl (_url)));
		}
		
		void WebViewDidFailLoadWithError (object sender, UIWebErrorArgs e)
		{
			// this error is raised on a request for a second web page before the first has loaded
			// however it doesn't seem to stop the second request from loading so we can safely ignore it
			if (e.Error.Code != (int)NSUrlError.Cancelled)
			{
				// Other errors are shown with an empty title and the error's full description.
				GaltatiaAppDelegate.Instance().ShowError ("", e.Error.ToString());
			}
		}

		#region Outlets

		[Outlet]
		UIWebView webView { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (webView != null) {
				webView.Dispose ();
				webView = null;
			}
		}

		#endregion
    }
}
