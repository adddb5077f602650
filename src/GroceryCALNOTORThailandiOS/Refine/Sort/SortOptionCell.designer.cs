using MonoTouch.Foundation;

namespace Grocery.iOS
{
	partial class SortOptionCell
	{
		[Outlet]
		MonoTouch.UIKit.UIImageView backgroundImageView { get; set; }

		[Outlet]
		MonoTouch.UIKit.UIImageView offImageView { get; set; }

		[Outlet]
		MonoTouch.UIKit.UIImageView onImageView { get; set; }

		[Outlet]
		MonoTouch.UIKit.UILabel titleLabel { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (backgroundImageView != null) {
				backgroundImageView.Dispose ();
				backgroundImageView = null;
			}
			if (titleLabel != null) {
				titleLabel.Dispose ();
				titleLabel = null;
			}
			if (offImageView != null) {
				offImageView.Dispose ();
				offImageView = null;
			}
			if (onImageView != null) {
				onImageView.Dispose ();
				onImageView = null;
			}
		}
	}
}
