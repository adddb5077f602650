using MonoTouch.Foundation;

namespace Grocery.iOS
{
	partial class DashboardiPhoneContainerViewController
	{
		[Outlet]
		MonoTouch.UIKit.UIScrollView dashboardScrollView { get; set; }

		[Outlet]
		MonoTouch.UIKit.UIButton scanButton { get; set; }

		[Outlet]
		MonoTouch.UIKit.UIImageView scanDividerImageView { get; set; }

		[Outlet]
		MonoTouch.UIKit.UIView searchFieldContainerView { get; set; }

		[Outlet]
		MonoTouch.UIKit.UIImageView searchFieldImageView { get; set; }

		[Outlet]
		MonoTouch.UIKit.UILabel searchFieldLabel { get; set; }
		
		void ReleaseDesignerOutlets ()
		{
			if (searchFieldContainerView != null) {
				searchFieldContainerView.Dispose ();
				searchFieldContainerView = null;
			}

			if (dashboardScrollView != null) {
				dashboardScrollView.Dispose ();
				dashboardScrollView = null;
			}

			if (scanButton != null) {
				scanButton.Dispose ();
				scanButton = null;
			}

			if (searchFieldImageView != null) {
				searchFieldImageView.Dispose ();
				searchFieldImageView = null;
			}

			if (searchFieldLabel != null) {
				searchFieldLabel.Dispose ();
				searchFieldLabel = null;
			}

			if (scanDividerImageView != null) {
				scanDividerImageView.Dispose ();
				scanDividerImageView = null;
			}
		}
	}
}
