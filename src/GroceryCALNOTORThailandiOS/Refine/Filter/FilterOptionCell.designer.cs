namespace Grocery.iOS
{
	[MonoTouch.Foundation.Register("FilterOptionCell")]
	partial class FilterOptionCell
	{
		[MonoTouch.Foundation.Outlet]
		MonoTouch.UIKit.UIImageView backgroundImageView { get; set; }


		[MonoTouch.Foundation.Outlet]
		MonoTouch.UIKit.UIImageView onImageView { get; set; }


		[MonoTouch.Foundation.Outlet]
		MonoTouch.UIKit.UILabel titleLabel { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (titleLabel != null) {
				titleLabel.Dispose ();
				titleLabel = null;
			}
			if (backgroundImageView != null) {
				backgroundImageView.Dispose ();
				backgroundImageView = null;
			}
			if (onImageView != null) {
				onImageView.Dispose ();
				onImageView = null;
			}
		}
	}
}
