using MonoTouch.Foundation;

namespace Grocery.iOS
{
	[Register ("StoreLocatorViewController")]
	partial class StoreLocatorViewController
	{
		[Outlet]
		MonoTouch.UIKit.UIWebView webView { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (webView != null) {
				webView.Dispose ();
				webView = null;
			}
		}
	}
}
