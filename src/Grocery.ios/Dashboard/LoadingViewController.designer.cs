using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace Grocery.iOS
{
	partial class LoadingViewController
	{
		[Outlet]
		UIImageView splashImageView { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (splashImageView != null) {
				splashImageView.Dispose ();
				splashImageView = null;
			}
		}
	}
}
