using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace Grocery.iOS
{
	partial class CALNOTORShelfViewController
	{
		[Outlet]
		UILabel shelfDescriptionLabel { get; set; }

		[Outlet]
		UITableView shelfView { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (shelfDescriptionLabel != null) {
				shelfDescriptionLabel.Dispose ();
				shelfDescriptionLabel = null;
			}

			if (shelfView != null) {
				shelfView.Dispose ();
				shelfView = null;
			}
		}
	}
}
