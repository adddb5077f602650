using MonoTouch.Foundation;

namespace Grocery.iOS
{
	partial class FilterViewController
	{
		[Outlet]
		MonoTouch.UIKit.UIButton clearAllButton { get; set; }

		[Outlet]
		MonoTouch.UIKit.UITableView filterOptionTableView { get; set; }

		[Outlet]
		MonoTouch.UIKit.UILabel headerLabel { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (clearAllButton != null) {
				clearAllButton.Dispose ();
				clearAllButton = null;
			}
			if (filterOptionTableView != null) {
				filterOptionTableView.Dispose ();
				filterOptionTableView = null;
			}
			if (headerLabel != null) {
				headerLabel.Dispose ();
				headerLabel = null;
			}
		}
	}
}
