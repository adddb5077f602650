using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace Grocery.iOS
{
	partial class CALNOTORWelcomeController
	{
		[Outlet]
		UILabel alreadyCustomerLabel { get; set; }

		[Outlet]
		UIImageView backgroundImageView { get; set; }

		[Outlet]
		UILabel newToGaltatiaLabel { get; set; }

		[Outlet]
		UIView shadowHolderView { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (alreadyCustomerLabel != null) {
				alreadyCustomerLabel.Dispose ();
				alreadyCustomerLabel = null;
			}

			if (backgroundImageView != null) {
				backgroundImageView.Dispose ();
				backgroundImageView = null;
			}

			if (newToGaltatiaLabel != null) {
				newToGaltatiaLabel.Dispose ();
				newToGaltatiaLabel = null;
			}

			if (shadowHolderView != null) {
				shadowHolderView.Dispose ();
				shadowHolderView = null;
			}
		}
	}
}
