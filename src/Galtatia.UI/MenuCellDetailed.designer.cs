using MonoTouch.Foundation;

namespace Galtatia.iOS.UI
{
	[Register ("MenuCellDetailed")]
	partial class MenuCellDetailed
	{
		[Outlet]
		MonoTouch.UIKit.UIImageView iconImageView { get; set; }

		[Outlet]
		MonoTouch.UIKit.UILabel titleLabel { get; set; }

		[Outlet]
		MonoTouch.UIKit.UILabel detailLabel { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (iconImageView != null) {
				iconImageView.Dispose ();
				iconImageView = null;
			}

			if (titleLabel != null) {
				titleLabel.Dispose ();
				titleLabel = null;
			}

			if (detailLabel != null) {
				detailLabel.Dispose ();
				detailLabel = null;
			}
		}
	}
}
