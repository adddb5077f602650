using MonoTouch.Foundation;

namespace Galtatia.iOS.UI
{
	[Register ("MenuCellHeader")]
	partial class MenuCellHeader
	{
		[Outlet]
		MonoTouch.UIKit.UIImageView backgroundView { get; set; }

		[Outlet]
		MonoTouch.UIKit.UILabel titleLabel { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (titleLabel != null) {
				titleLabel.Dispose ();
				titleLabel = null;
			}

			if (backgroundView != null) {
				backgroundView.Dispose ();
				backgroundView = null;
			}
		}
	}
}
