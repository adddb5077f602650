using System.CodeDom.Compiler;

using MonoTouch.Foundation;

namespace Grocery.iOS
{
	[Register ("SortFilterView")]
	partial class SortFilterView
	{
		[Outlet]
		MonoTouch.UIKit.UIButton filterButton { get; set; }

		[Outlet]
		MonoTouch.UIKit.UIButton sortButton { get; set; }

		[Outlet]
		MonoTouch.UIKit.UILabel titleLabel { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (titleLabel != null) {
				titleLabel.Dispose ();
				titleLabel = null;
			}
			if (sortButton != null) {
				sortButton.Dispose ();
				sortButton = null;
			}
			if (filterButton != null) {
				filterButton.Dispose ();
				filterButton = null;
			}
		}
	}
}
