using MonoTouch.Foundation;

namespace Galtatia.iOS.UI
{
	[Register ("MenuTableViewController")]
	partial class MenuTableViewController
	{
		[Outlet]
		MonoTouch.UIKit.UIButton closeMenuButton { get; set; }

		[Outlet]
		MonoTouch.UIKit.UIView closePanel { get; set; }

		[Outlet]
		MonoTouch.UIKit.UIView menuView { get; set; }

		[Outlet]
		MonoTouch.UIKit.UIView shadowPanel { get; set; }

		[Outlet]
		MonoTouch.UIKit.UITableView tableView { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (closeMenuButton != null) {
				closeMenuButton.Dispose ();
				closeMenuButton = null;
			}

			if (closePanel != null) {
				closePanel.Dispose ();
				closePanel = null;
			}

			if (menuView != null) {
				menuView.Dispose ();
				menuView = null;
			}

			if (shadowPanel != null) {
				shadowPanel.Dispose ();
				shadowPanel = null;
			}

			if (tableView != null) {
				tableView.Dispose ();
				tableView = null;
			}
		}
	}
}
