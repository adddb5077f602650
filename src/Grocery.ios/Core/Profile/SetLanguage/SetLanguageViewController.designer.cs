using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace Grocery.iOS
{
	partial class SetLanguageViewController
	{
		[Outlet]
		UILabel englishDescription { get; set; }

		[Outlet]
		UILabel otherDescription { get; set; }

		[Outlet]
		UITableView tableView { get; set; }

		[Outlet]
		UILabel titleLabel { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (englishDescription != null) {
				englishDescription.Dispose ();
				englishDescription = null;
			}

			if (otherDescription != null) {
				otherDescription.Dispose ();
				otherDescription = null;
			}

			if (tableView != null) {
				tableView.Dispose ();
				tableView = null;
			}

			if (titleLabel != null) {
				titleLabel.Dispose ();
				titleLabel = null;
			}
		}
	}
}
