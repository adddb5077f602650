using MonoTouch.Foundation;

namespace Grocery.iOS
{
	partial class ClubcardBarView
	{
		[Outlet]
		MonoTouch.UIKit.UILabel pointsLabel { get; set; }

		[Outlet]
		MonoTouch.UIKit.UILabel pointsValueLabel { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (pointsLabel != null) {
				pointsLabel.Dispose ();
				pointsLabel = null;
			}

			if (pointsValueLabel != null) {
				pointsValueLabel.Dispose ();
				pointsValueLabel = null;
			}
		}
	}
}
