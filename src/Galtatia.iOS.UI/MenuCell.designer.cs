using MonoTouch.Foundation;

namespace Galtatia.iOS.UI
{
	[Register ("MenuCell")]
	partial class MenuCell
	{
		[Outlet]
		MonoTouch.UIKit.UILabel countLabel { get; set; }

		[Outlet]
		MonoTouch.UIKit.UIImageView externalAppLinkImageView { get; set; }

		[Outlet]
		MonoTouch.UIKit.UIImageView iconImageView { get; set; }

		[Outlet]
		MonoTouch.UIKit.UILabel titleLabel { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (titleLabel != null) {
				titleLabel.Dispose ();
				titleLabel = null;
			}

			if (iconImageView != null) {
				iconImageView.Dispose ();
				iconImageView = null;
			}

			if (countLabel != null) {
				countLabel.Dispose ();
				countLabel = null;
			}

			if (externalAppLinkImageView != null) {
				externalAppLinkImageView.Dispose ();
				externalAppLinkImageView = null;
			}
		}
	}
}
